/*
 * Treats child object names as conditions. Awake deactivates every child. After the game start
 * plus _DelayInFrames further updates, each name is checked exactly once. Names starting with //
 * are skipped, while "true" in any case, "1", or a name CScriptEvaluator accepts all pass. Only
 * the passing children are reactivated.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Headliner
{
	public class CMChildrenScriptEvaluator : CMBaseBehaviour
	{
		public int _DelayInFrames = 0;
		public bool _DebugLog = false;

		protected bool _HasDoneItsThing = false;

		public override void Awake ()
		{
			base.Awake ();
		
			//disable all script children first!
			
			for(int i=0, c=transform.childCount; i<c; i++)
			{
				GameObject scriptChild = transform.GetChild(i).gameObject;
				
				scriptChild.SetActive(false);
			}
		}
		
		public override void OnGameUpdate ()
		{
			if(_HasDoneItsThing)
			{
				return;
			}
			
			// Example: with a delay of 2 the evaluation runs on the third OnGameUpdate call.
			if(_DelayInFrames>0)
			{
				_DelayInFrames--;
				return;
			}
			
			// Set before the checks so later frames return at once.
			_HasDoneItsThing = true;

			List<GameObject> goodScripts = new List<GameObject>();

			for(int i=0, c=transform.childCount; i<c; i++)
			{
				GameObject scriptChild = transform.GetChild(i).gameObject;
				
				scriptChild.SetActive(false);
				
				string scriptName = scriptChild.name;
				
				if(scriptName.StartsWith("//"))
				{
					if(_DebugLog)
					{
						Log("Script Child Ignored: "+scriptName);
					}
				}
				else if(scriptName.ToLower() == "true"
				     || scriptName == "1"
				     || CScriptEvaluator.Get().Check(scriptName))
				{
					if(_DebugLog)
					{
						Log("Script Child Enabled: "+scriptName);
					}

					goodScripts.Add(scriptChild);
				}
				else
				{
					if(_DebugLog)
					{
						Log("Script Child Disabled: "+scriptName);
					}
				}
			}

			for(int i=0, c=goodScripts.Count; i<c; i++)
			{
				GameObject scriptChild = goodScripts[i];

				scriptChild.SetActive(true);
			}
		}
	}
}

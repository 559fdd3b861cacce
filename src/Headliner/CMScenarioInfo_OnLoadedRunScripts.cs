/*
 * Runs a text block through the script evaluator, one line per newline after trimming. Lines
 * starting with "//" are skipped, blank lines are still passed on, and every executed line is
 * logged in a single message.
 */
using UnityEngine;
using System;

namespace Headliner
{
	public class CMScenarioInfo_OnLoadedRunScripts : MonoBehaviour
	{
		[TextArea(10, 20)]
		public string _Scripts = null;

		public void ExecuteScripts()
		{
			if (string.IsNullOrEmpty(_Scripts))
				return;

			string sLog = "CMScenarioInfo_OnLoadedRunScripts:";
			string[] lines = _Scripts.Split('\n');
			foreach (string line in lines)
			{
				string lineTrim = line.Trim();

				// comments
				if ( lineTrim.StartsWith("//") )
					continue;

				sLog += "\n> " + lineTrim;
				CScriptEvaluator.Get().Effect(lineTrim);
			}

			K.Log.Msg(sLog);
		}
	}
}

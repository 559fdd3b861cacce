/*
 * Gates a behaviour's game-level callbacks on scene state. While CMSceneLogic reports the game
 * paused, Update does nothing. Otherwise it waits until CMSceneLogic.IsReady() is true, fires
 * OnGameStart once, and from then on calls OnGameUpdate each unpaused frame. Destroy and trigger
 * messages reach their OnGame* hooks only after that start, so subclasses override those hooks
 * rather than Unity's own. The log helpers append the component type and the object's hierarchical
 * name, plus the entity GUID when DEBUG.LogBehaviorGUID is on.
 */
using UnityEngine;
using K;

namespace Headliner
{
	public class CMBaseBehaviour : MonoBehaviour {

		/// <summary>
		/// Flips to true once, on the first unpaused frame where the scene is ready, and never
		/// resets, so OnGameStart runs at most once per instance.
		/// </summary>
		protected bool _HasStarted = false;

		// Use this for initialization
		public virtual void Awake () {
		
		}
	
		// Use this for initialization
		public virtual void Start () {
		
		}
	
		// Update is called once per frame
		public virtual void Update () {
			if(CMSceneLogic.IsGamePaused)
			{
				return;
			}
			
			if(!_HasStarted)
			{
				if(CMSceneLogic.IsReady ())
				{
					_HasStarted = true;
					OnGameStart ();
				}
			}
			else
			{
				OnGameUpdate ();
			}
		}
		
		public virtual void OnDestroy()
		{
			if(_HasStarted)
			{
				OnGameDestroy();
			}
		}
		
		public void OnTriggerEnter( Collider inCol )
		{
			if(_HasStarted)
			{
				OnGameTriggerEnter(inCol);
			}
		}
		
		public void OnTriggerExit( Collider inCol )
		{
			if(_HasStarted)
			{
				OnGameTriggerExit(inCol);
			}
		}
		
		public void OnTriggerStay( Collider inCol )
		{
			if(_HasStarted)
			{
				OnGameTriggerStay(inCol);
			}
		}

		public virtual void OnEnable()
		{
		}

		public virtual void OnDisable()
		{
		}
		
		public virtual void OnGameStart()
		{
		}
		
		public virtual void OnGameUpdate()
		{
		}
		
		public virtual void OnGameDestroy()
		{
		}
		
		public virtual void OnGameTriggerEnter( Collider inCol )
		{
		}

		public virtual void OnGameTriggerExit( Collider inCol )
		{
		}

		public virtual void OnGameTriggerStay( Collider inCol )
		{
		}
		
		//////////////////////////////////////////
		// Helpers
		/////////////////////////////////////////

		protected void Log(string inMsg)
		{
			K.Log.Msg(inMsg+GetLogIdentifier());
		}
		
		protected void LogWarn(string inMsg)
		{
			K.Log.Warn(inMsg+GetLogIdentifier());
		}
		
		protected void LogWarnOnce(string inMsg)
		{
			K.Log.WarnOnce(inMsg+GetLogIdentifier());
		}
		
		protected void LogError(string inMsg)
		{
			K.Log.Error (inMsg+GetLogIdentifier());
		}

		protected void LogErrorOnce(string inMsg)
		{
			K.Log.ErrorOnce(inMsg+GetLogIdentifier());
		}
		
		private string GetLogIdentifier()
		{
			string guid = null;
			if(Globals.sCfg.GetBool("DEBUG.LogBehaviorGUID",false))
			{
				CMStreetEntityBase ent = GetComponent<CMStreetEntityBase>();
				
				if(ent)
				{
					guid = ent._GUID;
				}
			}
			
			// Example: with GUID logging on and an entity GUID abc, the suffix reads " IN {abc}
			// [TypeName] path". With no GUID the braces part is dropped.
			return " IN "+ (guid == null ? string.Empty : "{"+guid+"} ")
				+ "["+GetType()+"] "+K.Unity.GetHierarchicalName (gameObject);
		}
	}
}

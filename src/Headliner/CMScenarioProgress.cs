/*
 * Holds scenario progress in a singleton that persists across scene loads; Awake keeps the first
 * instance and destroys later copies. It caches the CMScenarioVars on its GameObject for the
 * current day and variables. It also collects state log strings from every CMScenarioDataStateBase
 * component on that object. CMScenarioInfo.DestroyScenarioInfoAndProgress destroys it.
 */
using UnityEngine;

namespace Headliner
{
	public class CMScenarioProgress : MonoBehaviour
	{
		// Statics, Members -----------------------------------------------
		public static CMScenarioProgress sInstance = null;
		protected CMScenarioVars _Vars = null;


		// MonoBehaviour --------------------------------------------------
		public virtual void Awake()
		{
			// Singleton enforcer
			if (sInstance != null)
			{
				DestroyImmediate(gameObject);
				return;
			}

			sInstance = this;
			DontDestroyOnLoad(gameObject);
			// Stays null when that component is absent, so callers of Vars must allow for null.
			_Vars = GetComponent<CMScenarioVars>();
		}

		public virtual void OnDestroy()
		{
			if (sInstance != null && sInstance == this)
				sInstance = null;
		}

		public void LogAllProgressState()
		{
			// Without vars, the header shows "NO VARS" instead of the day number.
			K.Log.Msg("==================>>> ScenarioProgress State [Day " + (_Vars == null? "NO VARS" : _Vars._CurrentDay.ToString()) + "]:\n" + GetAllStateLogString());
		}

		public string GetAllStateLogString()
		{
			string str = string.Empty;
			CMScenarioDataStateBase[] stateComps = GetComponents<CMScenarioDataStateBase>();
			foreach (var comp in stateComps)
			{
				// Each component adds its type name, its own log text and a blank line.
				str += comp.GetType().Name + " State:\n" + comp.GetStateLogString() + "\n\n";
			}
			return str;
		}


		// Static Methods -------------------------------------------------
		public static CMScenarioProgress Get()													{ return sInstance; }
		public CMScenarioVars Vars																{ get { return _Vars; } }
	}
}

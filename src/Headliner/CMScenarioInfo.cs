/*
 * Holds scenario settings in a singleton that persists across scene loads; Awake keeps the first
 * instance and destroys any later copy. Update polls every CMScenarioDataBase on the same
 * GameObject each frame until all report ready. It then runs once to overlay public fields from
 * config keys named "SCENARIO." plus the field name, set _IsReady and optionally run the load
 * scripts. ReturnToMainMenu and DestroyScenarioInfoAndProgress tear the singletons down.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using Sirenix.Serialization;
using Sirenix.OdinInspector;
using Headliner.Newspapers;

namespace Headliner
{
	public class CMScenarioInfo : MonoBehaviour
	{
		// Statics, Members -----------------------------------------------
		public static CMScenarioInfo sInstance = null;
		/// <summary>
		/// Taken from the same GameObject in Awake; it stays null when that component is absent,
		/// and loading then skips scripts.
		/// </summary>
		protected CMScenarioInfo_OnLoadedRunScripts _LoadScripts = null;

		// Scenario Details
		public string _ScenarioName = "MyScenario";
		public string _ScenarioVersion = "0.1";
		public string _MainMenuScene = "MainMenu";
		public string _DayAdvanceScene = "DayAdvance";
		/// <summary>
		/// When true, any public field of a supported type can be replaced from config once all
		/// data is ready.
		/// </summary>
		public bool _AllowConfigOverride = true;
		public bool _LoadScriptEnabled = true;
		/// <summary>
		/// While true, load scripts run only inside the editor.
		/// </summary>
		public bool _LoadScriptEditorOnly = true;


		// General Defaults
		[Header("General")]
		public int _StartDayOfTheWeek = 0;


		// Office Settings
		[Header("Office Settings")]
		public int _ShowTopicIconsFromDay = 0;		// Which day to start showing the topic icons


		// Street
		[Header("Street")]
		public float _SwitchStreetSpawnCountMul = 0.7f;
		public GameObject _SpeechBubblePrefab = null;
		public bool _IneractZonePrecacheFungusConvoSpawn = true;

		// Fungus
		[Header("Fungus")]
		public GameObject _FungusStagePrefab = null;		// Global Fungus Stage Prefab

		// Debug
		[Header("Debug")]
		public GameObject _DebugScreenPrefab = null;		// Debug Screen Prefab

		protected bool _IsReady = false;


		public bool IsReady																		{ get { return _IsReady; } }

		// MonoBehaviour --------------------------------------------------
		public virtual void Awake()
		{
			// Singleton enforcer
			if (sInstance != null)
			{
				// A duplicate is removed at once, so the first instance stays the singleton.
				DestroyImmediate(gameObject);
				return;
			}

			DontDestroyOnLoad(gameObject);
			sInstance = this;

			_LoadScripts = GetComponent<CMScenarioInfo_OnLoadedRunScripts>();
		}
	
		public virtual void Update()
		{
			if (_IsReady == false)
			{
				// Any unready component returns early and the check repeats next frame; with no
				// data components, setup proceeds at once.
				CMScenarioDataBase[] data = GetComponents<CMScenarioDataBase>();
				foreach (CMScenarioDataBase db in data)
				{
					if (!db.IsReady)
						return;	// Not ready yet
				}


				// All Data Ready, overlay Config
				if (_AllowConfigOverride)
				{
					string logstr = string.Empty;

					Type type = GetType();
					// GetFields returns all public fields of the runtime type, derived ones
					// included. For example, a config key "SCENARIO._StartDayOfTheWeek" set to 2
					// sets that field to 2. Fields of other types are reported only when a key
					// exists for them.
					foreach (FieldInfo field in type.GetFields())
					{
						string configKey = "SCENARIO." + field.Name;

						// Each field has its own try, so one bad value is logged and the remaining
						// fields are still applied.
						try
						{
							if (Globals.sCfg.HasKey(configKey))
							{
								if (field.FieldType == typeof(int))
								{
									// The current field value is passed as the fallback.
									int fval = Globals.sCfg.GetInt(configKey, (int)field.GetValue(this));
									field.SetValue(this, fval);
									logstr += "\n> " + configKey + " = " + fval; 
								}

								else if (field.FieldType == typeof(float))
								{
									float fval = Globals.sCfg.GetFloat(configKey, (float)field.GetValue(this));
									field.SetValue(this, fval);
									logstr += "\n> " + configKey + " = " + fval; 
								}

								else if (field.FieldType == typeof(bool))
								{
									bool bval = Globals.sCfg.GetBool(configKey, (bool)field.GetValue(this));
									field.SetValue(this, bval);
									logstr += "\n> " + configKey + " = " + bval; 
								}

								else if (field.FieldType == typeof(string))
								{
									string sval = Globals.sCfg.GetStr(configKey, (string)field.GetValue(this));
									field.SetValue(this, sval);
									logstr += "\n> " + configKey + " = " + sval; 
								}


								// Enums
								else if (field.FieldType.IsEnum)
								{
									string eVal = Globals.sCfg.GetStr(configKey, field.GetValue(this).ToString());
									K.Utils.SetEnumFromString<CMScenarioInfo>(this, field, eVal, true);
									logstr += "\n> " + configKey + " = " + eVal; 
								}

								else
								{
									K.Log.Error("ScenarioInfo Overriding from Config [" + configKey + "] unsupported type: " + field.FieldType);
								}
							}
						}
						catch (Exception ex)
						{
							K.Log.Error("ScenarioInfo Exception: Overriding from Config [" + configKey + "]: " + ex);
						}
					}

					if (!string.IsNullOrEmpty(logstr))
					{
						K.Log.Msg("ScenarioInfo Config Overrides:" + logstr);
					}
				}

				_IsReady = true;


				// Load AFTER IsReady so that the scripts
				//   that are executed will have a safe state
				if (_LoadScriptEnabled == true && _LoadScripts != null && (_LoadScriptEditorOnly == false || Application.isEditor))
					_LoadScripts.ExecuteScripts();
			}
		}

		/// <summary>
		/// Clears the static only when this object is the registered instance, so a destroyed
		/// duplicate leaves the live singleton in place.
		/// </summary>
		public virtual void OnDestroy()
		{
			if (sInstance != null && sInstance == this)
				sInstance = null;
		}


		public void ReturnToMainMenu()
		{
			if (!string.IsNullOrEmpty(_MainMenuScene))
			{
				// Does nothing when no scene name is set. DestroyImmediate runs OnDestroy at once,
				// clearing sInstance before the menu scene loads, so a scenario info object in
				// that scene can become the new singleton.
				DestroyImmediate(gameObject);
				SceneManager.LoadScene(_MainMenuScene);
			}
		}


		// Static Methods -------------------------------------------------
		// destroys the ScenarioInfo AND ScenarioProgress singletons
		public static void DestroyScenarioInfoAndProgress()
		{
			if (sInstance)
			{
				K.Log.Msg("CMScenarioInfo: Destroying Scenario Info");
				// Destroy is deferred to the end of the frame, so the static is cleared by hand
				// and Get returns null at once.
				Destroy(sInstance.gameObject);
				sInstance = null;
			}

			if (CMScenarioProgress.sInstance != null)
			{
				K.Log.Msg("CMScenarioInfo: Destroying Scenario Progress");
				Destroy(CMScenarioProgress.sInstance.gameObject);
				CMScenarioProgress.sInstance = null;
			}
		}

		public static CMScenarioInfo Get()														{ return sInstance; }
	}
}

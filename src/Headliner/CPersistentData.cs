/*
 * Saves, loads and clears the public instance fields of this component by reflection, storing each
 * under a key built from the field name in either Unity PlayerPrefs or the shared config object,
 * as chosen by _Mode. LoadData, SaveData and ResetData walk the fields and send every value
 * through the Inner* helpers. Those helpers are the only code that reads _Mode, so _Mode must be
 * settled before any of the three runs. Awake keeps one instance alive across scenes, applies
 * config overrides, then resets or loads before publishing sInstance. Saving and resetting end
 * with one commit to the active store.
 */
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Headliner {
    /* This class is abstraction layer for the save/load layer. 
     * All fields that need to be saved/restored must be declared here as either int, string, bool, float, or an enum.
     * To add new variables, simply declare them here.
     * 
     * Note that the original PlayerPrefs class has some limits on the size of strings that it saves, 
     * so be sure to double check that any string values that are saved here are not too long.
    */

    public class CPersistentData : MonoBehaviour {
        /// <summary>
        /// Selects the backing store. Every Inner* helper checks it on each call, so switching it
        /// between a save and a load reads a different set of keys.
        /// </summary>
        public enum EMode {
            PlayerPrefs,    // Actual player device saving
            Config          // If enabled, save to the config
        }

        /// <summary>
        /// Turns on per-field trace logging. DebugLog also logs when the config flag
        /// DEBUG.LogPersistentData is true, even with this off.
        /// </summary>
        public bool _DebugLog;
        public int _GamesCompleted;
        public EMode _Mode;

        /// <summary>
        /// The PlayerPrefs key is this prefix plus the field name, so _GamesCompleted is stored as
        /// HEADLINER_PERSISTENT__GamesCompleted. Renaming a field leaves its old saved value under
        /// the old key.
        /// </summary>
        protected const string _SavePrefix = "HEADLINER_PERSISTENT_";
        /// <summary>
        /// In Config mode this is prepended as well, giving keys such as
        /// PERSISTANT.HEADLINER_PERSISTENT__GamesCompleted.
        /// </summary>
        protected const string cCfgPrefix = "PERSISTANT.";

        public static CPersistentData sInstance;

        /// <summary>
        /// Goes through the string branch of load and save. When no key exists, LoadData keeps this
        /// initial empty value.
        /// </summary>
        public string _ShopData = string.Empty;

        /// <summary>
        /// Read only in Awake. When GAME.ResetPersistentData is set, the reset path runs instead
        /// and this flag has no effect.
        /// </summary>
        [HeaderAttribute("Loading")]
        public bool _LoadOnStart = true;

        /// <summary>
        /// Restores each public instance field from the active store, passing the field's current
        /// value as the default, so a missing key leaves the field unchanged. A field that throws
        /// is logged and skipped, so one bad entry does not stop the rest from loading.
        /// </summary>
        public void LoadData() {
            K.Log.Msg("Headliner: Loading persistent Data [" + _Mode + "]");
            var type = GetType();

            FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
            foreach (FieldInfo fieldInfo in fields) {
                // The three control fields are skipped. Loading _Mode in particular would change
                // which store is read partway through the loop.
                if (fieldInfo.Name == "_LoadOnStart")    // Skip self
                    continue;
                if (fieldInfo.Name == "_DebugLog")    // Skip self
                    continue;
                if (fieldInfo.Name == "_Mode")    // Skip self
                    continue;

                // For each variable, first check to see if there is saved data for it
                string key = _SavePrefix + fieldInfo.Name;
                try {
                    // Get the data and restore it
                    if (fieldInfo.FieldType == typeof(int)) {
                        // GetValue returns a boxed object; the exact type test in each branch is
                        // what makes the unboxing cast valid.
                        fieldInfo.SetValue(this, InnerGetInt(key, (int)fieldInfo.GetValue(this)));
                    }
                    else if (fieldInfo.FieldType == typeof(float)) {
                        fieldInfo.SetValue(this, InnerGetFloat(key, (float)fieldInfo.GetValue(this)));
                    }
                    else if (fieldInfo.FieldType == typeof(string)) {
                        fieldInfo.SetValue(this, InnerGetString(key, (string)fieldInfo.GetValue(this)));
                    }
                    else if (fieldInfo.FieldType == typeof(bool)) {
                        // A stored PlayerPrefs int of 0 restores false and 1 restores true; see
                        // InnerGetBool.
                        fieldInfo.SetValue(this, InnerGetBool(key, (bool)fieldInfo.GetValue(this)));
                    }
                    else if (fieldInfo.FieldType.IsEnum) {
                        // Enums are stored by name, not by number. A null or empty string means
                        // nothing was saved, and the field keeps its current value.
                        var str = InnerGetEnumStr(key);
                        if (!string.IsNullOrEmpty(str))
                            K.Utils.SetEnumFromString(this, fieldInfo, str, true);
                    }
                    else {
                        K.Log.Error("CPersistentData: Loading Unsupported Field type: " + fieldInfo.Name);
                    }
                }
                catch (System.Exception ex) {
                    K.Log.Error("CPersistentData: Load field " + fieldInfo.Name + " threw an exception:\n" + ex.ToString());
                }

                // Runs after the try block, so it logs the field's value whether or not the load
                // threw.
                DebugLog("> Loaded Field " + fieldInfo.Name + " to " + fieldInfo.GetValue(this).ToString());
            }

            // The summary lists every public instance field, including the three control fields
            // the loop skipped.
            K.Log.Msg("#####################################\nPersistent Data [" + _Mode + "] Loaded:\n" + GetLogString(string.Empty));
        }

        /// <summary>
        /// Mirror of LoadData: writes each non-control public instance field under the same keys,
        /// then commits once after the loop rather than once per field.
        /// </summary>
        public void SaveData() {
            K.Log.Msg("Headliner: Saving Persisitent Data [" + _Mode + "]");
            var type = GetType();

            FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
            foreach (FieldInfo fieldInfo in fields) {
                if (fieldInfo.Name == "_LoadOnStart")    // Skip self
                    continue;
                if (fieldInfo.Name == "_DebugLog")    // Skip self
                    continue;
                if (fieldInfo.Name == "_Mode")    // Skip self
                    continue;

                string key = _SavePrefix + fieldInfo.Name;
                try {

                    // Store the data
                    if (fieldInfo.FieldType == typeof(int)) {
                        InnerSetInt(key, (int)fieldInfo.GetValue(this));
                    }
                    else if (fieldInfo.FieldType == typeof(float)) {
                        InnerSetFloat(key, (float)fieldInfo.GetValue(this));
                    }
                    else if (fieldInfo.FieldType == typeof(string)) {
                        InnerSetString(key, (string)fieldInfo.GetValue(this));
                    }
                    else if (fieldInfo.FieldType == typeof(bool)) {
                        InnerSetBool(key, (bool)fieldInfo.GetValue(this));
                    }
                    else if (fieldInfo.FieldType.IsEnum) {
                        // The value is stored as the member name from ToString, which matches how
                        // LoadData reads enums back, so the saved data depends on member names
                        // rather than numeric values.
                        InnerSetEnumString(key, fieldInfo.GetValue(this).ToString());
                    }
                    else {
                        K.Log.Error("CPersistentData: Saving Unsupported Field type: " + fieldInfo.Name);
                    }
                }
                catch (System.Exception ex) {
                    K.Log.Error("CPersistentData: Saving field " + fieldInfo.Name + " threw an exception:\n" + ex.ToString());
                }

                DebugLog("> Saved Field " + fieldInfo.Name + " to " + fieldInfo.GetValue(this).ToString() + " | " + key);
            }

            // For PlayerPrefs, Save writes pending changes to disk; without it they stay in memory
            // until Unity writes them on a normal quit.
            InnerCommitSaveData();
        }

        /// <summary>
        /// Deletes the saved keys. When inResetRuntimeValues is true, it also replaces this
        /// component with a fresh one so the in-memory fields reset too.
        /// </summary>
        public void ResetData(bool inResetRuntimeValues = true) {
            K.Log.Msg("Headliner: Reset Persisitent Data [" + _Mode + "]");
            var type = GetType();

            // With no binding flags this returns public static as well as public instance fields,
            // so keys for sInstance and the three control fields are deleted too. InnerDeleteKey's
            // HasKey check makes each absent key a no-op.
            FieldInfo[] fields = type.GetFields();
            foreach (FieldInfo fieldInfo in fields) {
                // Delete the saved data for each variable
                string key = _SavePrefix + fieldInfo.Name;

                InnerDeleteKey(key);
                DebugLog("> Deleted Field " + fieldInfo.Name);
            }

            if (inResetRuntimeValues) {
                var gameobject = gameObject;
                var mytype = GetType();
                // sInstance is cleared first because the new component's Awake runs inside
                // AddComponent. With sInstance null it passes the singleton check instead of
                // destroying the whole GameObject.
                sInstance = null;
                DestroyImmediate(this);
                // The new component starts from field initializer values, not the values held by
                // the old one, and its Awake then resets or loads as usual.
                gameobject.AddComponent(mytype);
            }

            // This runs on the destroyed instance and reads its own _Mode, so the commit goes to
            // the store the keys were deleted from.
            InnerCommitSaveData();
        }

        protected int InnerGetInt(string inKey, int inDefault) {
            if (_Mode == EMode.PlayerPrefs)
                return PlayerPrefs.GetInt(inKey, inDefault);

            return Globals.sCfg.GetInt(cCfgPrefix + inKey, inDefault);
        }

        protected float InnerGetFloat(string inKey, float inDefault) {
            if (_Mode == EMode.PlayerPrefs)
                return PlayerPrefs.GetFloat(inKey, inDefault);

            return Globals.sCfg.GetFloat(cCfgPrefix + inKey, inDefault);
        }

        protected string InnerGetString(string inKey, string inDefault) {
            if (_Mode == EMode.PlayerPrefs)
                return PlayerPrefs.GetString(inKey, inDefault);

            return Globals.sCfg.GetStr(cCfgPrefix + inKey, inDefault);
        }

        /// <summary>
        /// PlayerPrefs has no bool type, so a bool is kept as an int and any value above zero reads
        /// as true: 1 gives true, while 0 or -1 give false. HasKey is checked first so that a
        /// missing key returns inDefault.
        /// </summary>
        protected bool InnerGetBool(string inKey, bool inDefault) {
            if (_Mode == EMode.PlayerPrefs) {
                if (PlayerPrefs.HasKey(inKey))
                    return PlayerPrefs.GetInt(inKey) > 0;
                return inDefault;
            }

            return Globals.sCfg.GetBool(cCfgPrefix + inKey, inDefault);
        }

        /// <summary>
        /// Unlike the other getters this takes no default. Null means the key is missing, which
        /// tells LoadData to leave the enum untouched.
        /// </summary>
        protected string InnerGetEnumStr(string inKey) {
            if (_Mode == EMode.PlayerPrefs) {
                if (PlayerPrefs.HasKey(inKey))
                    return PlayerPrefs.GetString(inKey);
            }
            else if (Globals.sCfg.HasKey(cCfgPrefix + inKey))
                return Globals.sCfg.GetStr(cCfgPrefix + inKey, null);

            return null;
        }

        protected void InnerSetInt(string inKey, int inValue) {
            if (_Mode == EMode.PlayerPrefs)
                PlayerPrefs.SetInt(inKey, inValue);
            else
                Globals.sCfg.SetInt(cCfgPrefix + inKey, inValue);
        }

        protected void InnerSetFloat(string inKey, float inValue) {
            if (_Mode == EMode.PlayerPrefs)
                PlayerPrefs.SetFloat(inKey, inValue);
            else
                Globals.sCfg.SetFloat(cCfgPrefix + inKey, inValue);
        }

        protected void InnerSetString(string inKey, string inValue) {
            if (_Mode == EMode.PlayerPrefs)
                PlayerPrefs.SetString(inKey, inValue);
            else
                Globals.sCfg.SetStr(cCfgPrefix + inKey, inValue);
        }

        protected void InnerSetBool(string inKey, bool inValue) {
            if (_Mode == EMode.PlayerPrefs)
                PlayerPrefs.SetInt(inKey, (inValue) ? 1 : 0);
            else
                Globals.sCfg.SetBool(cCfgPrefix + inKey, inValue);
        }

        protected void InnerSetEnumString(string inKey, string inValue) {
            if (_Mode == EMode.PlayerPrefs)
                PlayerPrefs.SetString(inKey, inValue);
            else
                Globals.sCfg.SetStr(cCfgPrefix + inKey, inValue);
        }

        /// <summary>
        /// Both stores are guarded by HasKey, so deleting an absent key does nothing.
        /// </summary>
        protected void InnerDeleteKey(string inKey) {
            if (_Mode == EMode.PlayerPrefs) {
                if (PlayerPrefs.HasKey(inKey))
                    PlayerPrefs.DeleteKey(inKey);
            }
            else {
                if (Globals.sCfg.HasKey(cCfgPrefix + inKey))
                    Globals.sCfg.Remove(cCfgPrefix + inKey);
            }
        }

        /// <summary>
        /// Flushes whichever store is active. SaveData and ResetData each call it once, after their
        /// loops.
        /// </summary>
        protected void InnerCommitSaveData() {
            DebugLog("Commiting save data...");
            if (_Mode == EMode.PlayerPrefs)
                PlayerPrefs.Save();

            else
                Globals.sCfg.Save();
        }

        /// <summary>
        /// Builds one line per public instance field as prefix, name, " = " and value, joined by
        /// newlines with no trailing newline. For example, prefix "  " gives lines like "
        /// _GamesCompleted = 3".
        /// </summary>
        public string GetLogString(string inLinePrefix = "") {
            var type = GetType();

            string buffer = string.Empty;

            FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
            foreach (FieldInfo fieldInfo in fields) {
                if (!string.IsNullOrEmpty(buffer))
                    buffer += "\n";
                buffer += inLinePrefix + fieldInfo.Name + " = " + fieldInfo.GetValue(this).ToString();

            }

            return buffer;
        }

        protected void DebugLog(string inStr) {
            // Logging is on if either the field or the config flag is set, so it can be enabled
            // from config without touching the component.
            if (_DebugLog || Globals.sCfg.GetBool("DEBUG.LogPersistentData", false)) {
                K.Log.Msg("CPersistentData: " + inStr);
            }
        }
        #region Instancing
        /// <summary>
        /// A second instance destroys its entire GameObject, not just this component, and returns
        /// before loading, so the first instance's data stays in charge.
        /// </summary>
        public virtual void Awake() {
            if (sInstance != null) {
                DestroyImmediate(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);

            // Config override
            if (Globals.sCfg.GetBool("GAME.ResetPersistentDataForceConfig", false)) {
                // This must come before the reset or load below, because both read _Mode on every
                // key access.
                _Mode = EMode.Config;
                K.Log.Msg("CPersistentData: Forcing Config mode via Cfg Setting.");
            }

            if (Globals.sCfg.GetBool("GAME.ResetPersistentData", false)) {
                K.Log.Msg("CPersistentData: Resetting on Awake...");
                // Passing false deletes the stored keys without rebuilding the component. The
                // current in-memory values remain and are written back by the next SaveData.
                ResetData(false);
            }
            else if (_LoadOnStart)
                LoadData();

            // Assigned only after loading, so Get() returns null while LoadData is still running.
            sInstance = this;
        }

        public void OnDestroy() {
            if (sInstance == this)
                sInstance = null;
        }

        public static CPersistentData Get() {
            return sInstance;
        }
        #endregion Instancing
    }


}

/*
 * Holds the settings for a ping endpoint as a singleton that can survive scene loads. Awake keeps
 * the first instance, then overwrites the inspector values with any matching PINGSTER.* config
 * entries, using the inspector values as defaults.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Headliner {
    public class CPingster : MonoBehaviour {
        public static CPingster sInstance;
        public bool _LogResponse;

        [HeaderAttribute("URL Settings")]
        public bool _IsEnabled = true;
        
        public string _BaseUrl = "http://stats.example/gameapi/headliner2/ping";

        public string _ExtraParamPrefix = "hnn_";

        [HeaderAttribute("Response Handling")]
        public string _ExpectedResponse = "OK";

        public bool _LogUnexpectedResponse = true;

        public bool _LogError = true;

        [HeaderAttribute("Misc Settings")]
        public bool _DisableInEditor = true;

        public bool _DontDestroyOnLoad = true;

        public static CPingster Get() {
            return sInstance;
        }

        public static bool IsReadyAndEnabled() {
            // Unity's bool conversion of sInstance is false for a destroyed component as well as
            // for null, so this also returns false after the object is destroyed.
            return sInstance && sInstance._IsEnabled;
        }

        void Awake() {
            if (sInstance != null) {
                DestroyImmediate(gameObject);
                return;
            }

            sInstance = this;
            
            if(_DontDestroyOnLoad) {
                DontDestroyOnLoad(gameObject);
            }

            sInstance = this;

            // Each setting falls back to its current value, so an entry missing from the config
            // keeps what the inspector set.
            _BaseUrl = Globals.sCfg.GetStr("PINGSTER.BaseUrl", _BaseUrl);
            _IsEnabled = Globals.sCfg.GetBool("PINGSTER.IsEnabled", _IsEnabled);
            _ExpectedResponse = Globals.sCfg.GetStr("PINGSTER.ExpectedResponse", _ExpectedResponse);
            _LogUnexpectedResponse = Globals.sCfg.GetBool("PINGSTER.LogUnexpectedResponse", _LogUnexpectedResponse);
            _LogError = Globals.sCfg.GetBool("PINGSTER.LogError", _LogError);
            _LogResponse = Globals.sCfg.GetBool("PINGSTER.LogResponse", _LogResponse);
        }
    }
}

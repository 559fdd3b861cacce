/*
 * Holds build-wide settings set in the Unity inspector and acts as a singleton that persists
 * across scenes: Awake keeps the first instance and destroys later copies. Start fixes a
 * per-machine ID and replaces the link defaults with values from the global config. It may also
 * drop Steam when a marker file sits next to the executable, then logs a summary. Other code asks
 * it whether this is a Steam build, whether Steam is up and logged on, and whether to treat the
 * copy as pirated. CAchievements only starts Steam work when IsSteamAndRunning returns true.
 */
using System;
using System.Linq;
using UnityEngine;
using Steamworks;

namespace Headliner
{
    public class CGameBuildInfo : MonoBehaviour
    {
        public string _BuildName = "Standard";
        [Header("Engine")]
        public string _EngineVersion = "0.5b";
        protected string _ComputerID;

        [Header("Genera Settings")]
        public string _GameLoaderScene = "GameLoader";
        public string _SceneLoaderScene = "SceneLoader";
        public int _GameEndOnDay = 14;
        public string _GameEndSceneName = "EndScreen";
        public string _CreditsSceneName = "Credits";

        [Header("Saving")]
        public int _SaveSlotsMax_PC = -1; //us how many max slots we want on pc, where -1 is unlimited
        public int _SaveSlotsMax_Switch = 3;

        /// <summary>
        /// Start's summary log reads the scenario name and version from _ScenarioInfoPrefab, so it
        /// must be assigned in the inspector.
        /// </summary>
        [Header("Scenario")]
        public CMScenarioInfo _ScenarioInfoPrefab;
        public CMScenarioProgress _ScenarioInfoProgressPrefab;
        public bool _AutoSaveInEditorMode = false;

        /// <summary>
        /// _IsSteam enables the Steam checks; _SteamRequired makes IsPirated report true when Steam
        /// is not initialized or the user is not logged on. Start may clear both flags.
        /// </summary>
        [Header("Steam Version")]
        public bool _IsSteam = true;
        public bool _SteamRequired = true;
        [Header("Press Build")]
        public bool _ShowPressBuildNotice = false;
        public string _PressBuildNoticeSceneName = "PressNotice";

        [Header("Demo")]
        public bool _IsDemo = false;
        public int _DemoEndOnDay = 3;
        public string _DemoEndSceneName = "EndScreen_Demo";

        [Header("Tester Build")]
        public bool _IsTesterBuild = false;
        public bool _ShowPreStartTesterNotice = true;
        public string _TesterNoticeSceneName = "TesterNotice";

        [Header("PAX Demo")]
        public bool _IsPAXDemo = false;
        public int _PAXDemoEndOnDay = 1;
        public string _PAXDemoEndSceneName = "EndScreen_Demo";


        /// <summary>
        /// Defaults only: when Globals.sCfg exists, Start replaces every link except the pirated
        /// one with values from SOCIAL config keys.
        /// </summary>
        [Header("Links & Social")]
        public string _WebsiteURL = "http://game-site.example/?cf=paxdemo";
        public string _SteamURL = "https://store.steampowered.com/app/918820/Headliner_NoviNews/";
        public string _ReviewOnSteamURL = "https://store.steampowered.com/app/918820/Headliner_NoviNews/cf=ingame_review_on_steam";
        public string _TwitterURL = "https://twitter.com/example_studio";
        public string _FacebookURL = "https://facebook.com/examplestudio/";
        public string _DiscordInvite = "https://discord.gg/EXAMPLE";
        public string _StudioWebsiteURL = "http://studio.example/";
        public string _PiratedSteamURL = "https://store.steampowered.com/app/918820/Headliner_NoviNews/?cf=ingame_pirated";

        //Access
        public string EngineVersion { get { return this._EngineVersion; } }
        /// <summary>
        /// Empty until Start has run.
        /// </summary>
        public string ComputerID { get { return this._ComputerID; } }

        /// <summary>
        /// True when config sets GAME.SpoofPirated, or for a Steam-required Steam build whose
        /// SteamManager is not initialized or whose user is not logged on. A non-Steam build is
        /// reported only when spoofed. The || short-circuits, so SteamUser is not queried without
        /// initialization.
        /// </summary>
        public bool IsPirated()
        {
            if(Globals.sCfg.GetBool("GAME.SpoofPirated", false) == true)
            {
                return true;
            }

            if(this._IsSteam)
            {
                if(this._SteamRequired)
                {
                    if(SteamManager.Initialized == false || SteamUser.BLoggedOn() == false)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool IsSteamAndRunning()
        {
            // The && short-circuits, so the Steam API is only called after SteamManager reports
            // that it is initialized.
            return this._IsSteam && SteamManager.Initialized && SteamAPI.IsSteamRunning() && SteamUser.BLoggedOn();
        }

        public bool IsSteam()
        {
            return this._IsSteam;
        }

        /// <summary>
        /// The first instance is kept across scene loads; any later copy, for example from a scene
        /// that contains another one, destroys its whole GameObject at once.
        /// </summary>
        public virtual void Awake()
        {
            if (CGameBuildInfo.sInstance != null)
            {
                DestroyImmediate(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
            CGameBuildInfo.sInstance = this;
        }

        // Use this for initialization
        public void Start () 
        {
            //**Create the Computer ID**
            if(string.IsNullOrEmpty(this._ComputerID) == true)
            {
                // A configured ENGINE.ComputerID takes priority over ENGINE.CID. With neither key,
                // a new GUID is stored under ENGINE.CID and saved, so later launches that load
                // this config read the same ID back.
                if( Globals.sCfg.HasKey("ENGINE.ComputerID") == true)
                {
                    this._ComputerID = Globals.sCfg.GetStr("ENGINE.ComputerID", this._ComputerID);
                }
                else if (Globals.sCfg.HasKey("ENGINE.CID") == true)
                {
                    this._ComputerID = Globals.sCfg.GetStr("ENGINE.CID", this._ComputerID);
                }
                else
                {
                    this._ComputerID = Guid.NewGuid().ToString();
                    Globals.sCfg.SetStr("ENGINE.CID", this._ComputerID);
                    Globals.sCfg.Save();
                }
            }
           

            //**Load from Config File(s)**
            if (Globals.sCfg != null)
            {
                //Social
                this._WebsiteURL = Globals.sCfg.GetStr("SOCIAL.WebsiteURL", this._WebsiteURL);
                this._TwitterURL = Globals.sCfg.GetStr("SOCIAL.TwitterURL", this._TwitterURL);
                this._FacebookURL = Globals.sCfg.GetStr("SOCIAL.FacebookURL", this._FacebookURL);
                this._DiscordInvite = Globals.sCfg.GetStr("SOCIAL.DiscordInvite", this._DiscordInvite);
                this._SteamURL = Globals.sCfg.GetStr("SOCIAL.SteamURL", this._SteamURL);
                this._ReviewOnSteamURL = Globals.sCfg.GetStr("SOCIAL.SteamURL", this._ReviewOnSteamURL);
                this._StudioWebsiteURL = Globals.sCfg.GetStr("SOCIAL.StudioWebsiteURL", this._StudioWebsiteURL);
            }
            else
            {
                K.Log.Warn("BuildInfo didn't overload from CFG, CFG doesn't exist yet");
            }
            
            //Check if this version should ignore Steam
            if( this._IsSteam)
            {
                // A file named nie.para in the executable's folder makes this a non-Steam build
                // for the session. Because the check runs in Start, a Steam check made in another
                // component's Start before this one still sees the inspector values.
                if(K.IO.FileExists(K.Unity.GetExecutablePath() + "nie.para") == true)
                {
                    this._IsSteam = false;
                    this._SteamRequired = false;
                }
            }

            if (this._IsSteam)
            {
                if (SteamManager.Initialized)
                {
                    K.Log.Msg("Steamworks [" + (this._SteamRequired ? "Required" : "Not Required") + "] initialized for: " + SteamFriends.GetPersonaName());
                }
                else
                {
                    K.Log.Msg("Steamworks [" + (this._SteamRequired ? "Required" : "Not Required") + "] not initialzied!");
                }
            }
            else
            {
                K.Log.Msg("Steamworks [" + (this._SteamRequired ? "Required" : "Not Required") + "] disabled, not a steam version.");
            }
            
            //Print Info
            K.Log.Msg("GAME Started! Engine v" + this._EngineVersion + ", " + this._ScenarioInfoPrefab._ScenarioName + ", " + this._ScenarioInfoPrefab._ScenarioVersion + ", Demo[" + this._IsDemo.ToString() + "], PAXDemo[" + this._IsPAXDemo + "], Steam[" + this._IsSteam + "," + this._SteamRequired + "], CID[" + this._ComputerID + "]");
        }

     

        //Access
        public static CGameBuildInfo Get()
        {
            // Null until Awake has run on the first instance.
            return CGameBuildInfo.sInstance;
        }


        //static instance
        public static CGameBuildInfo sInstance;
    }
}

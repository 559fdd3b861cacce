/*
 * Wraps the Steamworks user-stats API so game code can unlock, clear and set achievements and
 * stats through static calls on one registered instance. Start records the component in sInstance
 * and checks the config switch and whether CGameBuildInfo reports Steam as running. If both pass,
 * it registers for the user-stats callback and asks Steam for the current stats. Nothing can be
 * written until that callback arrives with a matching app ID and an OK result. The callback then
 * fills the list of achievement names and sets _IsSystemReady, which ShouldTrack combines with
 * _TrackAchievements to gate every write path. Each write path ends with a StoreStats call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Steamworks;

namespace Headliner {
    public class CAchievements : MonoBehaviour 
    {
        //ivars
        protected bool _IsSystemReady;
        /// <summary>
        /// Inspector switch; Start also forces it false when the config disables achievements, so
        /// ShouldTrack stays false for the session.
        /// </summary>
        public bool _TrackAchievements = true;
        /// <summary>
        /// When this is true, or GAME.ClearAllAchievements is set in config, every listed
        /// achievement is cleared as soon as the stats arrive.
        /// </summary>
        public bool _ClearAchievementsOnStart = false;
        /// <summary>
        /// Taken from SteamUtils in Start and compared with the game ID of each stats reply;
        /// replies that differ are rejected.
        /// </summary>
        protected AppId_t _SteamAPPID; 

        /// <summary>
        /// Filled only by a successful stats callback; Steam_ClearAllAchievements walks this list,
        /// so it has nothing to clear before the stats arrive.
        /// </summary>
        protected List<string> _AllAchievementsIDList = new List<string>();

        private CallResult<UserStatsReceived_t> Steam_UserStatsReceived;
        /// <summary>
        /// Kept in a field so the registration stays referenced for the component's lifetime; it
        /// receives each UserStatsReceived_t that Steam posts, including the reply to
        /// RequestCurrentStats below.
        /// </summary>
        private Callback<UserStatsReceived_t> Steam_m_UserStatsReceived;

        //access
        public bool ShouldTrack { get { return this._TrackAchievements && this._IsSystemReady; } }

        // Use this for initialization
        void Start () 
        {
            // Set before any check, so the static entry points find this instance even when
            // tracking ends up disabled; they then return early through ShouldTrack.
            CAchievements.sInstance = this;

            K.Log.Msg("Steam Achievement Enabled!");
            this._IsSystemReady = false;
            
            // The early return skips callback registration, so _IsSystemReady never becomes true
            // when the config turns the system off.
            if(Globals.sCfg.GetBool("GAME.EnableAchievements", true) == false)
            {
                K.Log.Msg("Steam Achievement Disabled: Disabled by config.");
                this._TrackAchievements = false;
                return;
            }
            
            // IsSteamAndRunning needs a Steam build, an initialized SteamManager, a running client
            // and a logged-on user; if any of these fails, the system stays not ready.
            if( CGameBuildInfo.sInstance != null && CGameBuildInfo.sInstance.IsSteamAndRunning() )
            {
                this._SteamAPPID = SteamUtils.GetAppID();

                Steam_m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(Steam_OnUserStatsReceived);
                Steam_UserStatsReceived = CallResult<UserStatsReceived_t>.Create(Steam_OnUserStatsReceived);
               
                string theSteamName = Steamworks.SteamFriends.GetPersonaName();
                // The bool only says whether the request was sent; the stats themselves come later
                // through Steam_OnUserStatsReceived.
                bool statsRequested = Steamworks.SteamUserStats.RequestCurrentStats();
               
                K.Log.Msg("STEAM ACHIEVEMENTS: Ready with Steam UserName: " + theSteamName + " and Stat Request: " + statsRequested);
            }
            else
            {
                K.Log.Msg("Steam Achievement Disabled: Steam not running.");
                this._IsSystemReady = false;
            }
        }

        /// <summary>
        /// Rejects replies for another app or with a non-OK result, which leaves the system not
        /// ready. Otherwise it rebuilds the name list, marks the system ready, logs each unlocked
        /// state and, if configured, clears everything.
        /// </summary>
        private void Steam_OnUserStatsReceived(UserStatsReceived_t pCallback)
        {
            K.Log.MsgVerbose("[" + 1101 + " - UserStatsReceived] - " + pCallback.m_nGameID + " -- " + pCallback.m_eResult + " -- " + pCallback.m_steamIDUser);

            if (pCallback.m_nGameID != this._SteamAPPID.m_AppId || pCallback.m_eResult != EResult.k_EResultOK)
            {
                K.Log.Error("STEAM ACHIEVEMENT: Steam_OnUserStatsReceived() Wrong APP ID(" + pCallback.m_nGameID + ") or Result (" + pCallback.m_eResult + ") with user " + pCallback.m_steamIDUser);
                return;
            }

            // Load all of the Steam Achievements from our User
            this._AllAchievementsIDList.Clear();
            // Indices run from 0 to count minus 1; for example, three achievements defined for the
            // app give indices 0, 1 and 2 and three API names in the list.
            uint numAchievements = Steamworks.SteamUserStats.GetNumAchievements();

            for (uint i = 0; i < numAchievements; ++i)
            {
                string nextID = Steamworks.SteamUserStats.GetAchievementName(i);
                this._AllAchievementsIDList.Add(nextID);
            }

            // Must come before the clear below, because Steam_ClearAllAchievements returns at once
            // while ShouldTrack is false.
            this._IsSystemReady = true;

            //CleanUp
            bool shoudClear = (this._ClearAchievementsOnStart == true) || (Globals.sCfg.GetBool("GAME.ClearAllAchievements", false));

            //Log**
            string logMsg = "STEAM ACHIEVEMENT: Retrieved State:";
            // The state is logged before any clearing, so the log shows what was unlocked when the
            // stats arrived.
            foreach (string id in this._AllAchievementsIDList)
            {
                bool isAchieved = false;
                Steamworks.SteamUserStats.GetAchievement(id, out isAchieved);
                logMsg += "\n> " + id + " = " + isAchieved;
            }
            K.Log.MsgVerbose(logMsg);

            if (shoudClear)
            {
                K.Log.Msg("STEAM ACHIEVEMENT: Config telling us to clear all achievements!");
                Steam_ClearAllAchievements();
            }
        }

        /// <summary>
        /// CallResult handler with an IO-failure flag; it only checks and logs the reply and
        /// neither fills the list nor sets readiness.
        /// </summary>
        private void Steam_OnUserStatsReceived(UserStatsReceived_t pCallback, bool bIOFailure)
        {
            K.Log.MsgVerbose("STEAM ACHIEVEMENT: [" + 1102 + " - UserStatsReceived [Second] ] - " + pCallback.m_nGameID + " -- " + pCallback.m_eResult + " -- " + pCallback.m_steamIDUser);

            if (pCallback.m_nGameID != this._SteamAPPID.m_AppId || pCallback.m_eResult != EResult.k_EResultOK)
            {
                K.Log.Error("STEAM ACHIEVEMENT: Steam_OnUserStatsReceived() [second] Wrong APP ID(" + pCallback.m_nGameID + ") or Result (" + pCallback.m_eResult + ") with user " + pCallback.m_steamIDUser);
                return;
            }
        }


        /// <summary>
        /// The static entry points do nothing when no instance exists or ShouldTrack is false, so
        /// calls made before the stats arrive are dropped, not queued.
        /// </summary>
        public static void UnlockAchievement( string inID )
        {
            if(CAchievements.sInstance == null || CAchievements.sInstance.ShouldTrack == false)
            {
                return;
            }
       
            CAchievements.sInstance.Steam_SetAchievement(inID);
        }

        public static void ClearAchievement(string inID)
        {
            if (CAchievements.sInstance == null || CAchievements.sInstance.ShouldTrack == false)
            {
                return;
            }

            CAchievements.sInstance.Steam_ClearAchievement(inID);
        }

        public static void ClearAllAchievements()
        {
            // Logged before the guard, so the message appears even when nothing is cleared.
            K.Log.Msg("Attempting to clear all achievemets...");

            if (CAchievements.sInstance == null || CAchievements.sInstance.ShouldTrack == false)
            {
                return;
            }

            CAchievements.sInstance.Steam_ClearAllAchievements();
        }
        

        public static void SetStat(string inID, int inVal)
        {
            if (CAchievements.sInstance == null || CAchievements.sInstance.ShouldTrack == false)
            {
                return;
            }

            CAchievements.sInstance.Steam_SetStat(inID, inVal);
        }

        //**Access
        protected void Steam_SetAchievement( string inID)
        {
            K.Log.Msg("Steam_SetAchievement...");

            if(this.ShouldTrack == false)
            {
                return;
            }

            // SetAchievement changes the local copy and StoreStats uploads it; the logged result
            // is the one from StoreStats.
            bool theResult = Steamworks.SteamUserStats.SetAchievement(inID);
            theResult = Steamworks.SteamUserStats.StoreStats();

            K.Log.MsgVerbose("STEAM ACHIEVEMENT: SetAchievement(\"" + inID + "\") - " + theResult);
           
        }

        protected void Steam_ClearAchievement(string inID)
        {
            if (this.ShouldTrack == false)
            {
                return;
            }

            bool theResult = Steamworks.SteamUserStats.ClearAchievement(inID);
            theResult = Steamworks.SteamUserStats.StoreStats();
            K.Log.MsgVerbose("STEAM ACHIEVEMENT: ClearAchievement(\"" + inID + "\") - " + theResult);
        }

        /// <summary>
        /// Clears each name collected at stats time, then stores once for the whole batch; with an
        /// empty list it still calls StoreStats.
        /// </summary>
        protected void Steam_ClearAllAchievements()
        {
            if (this.ShouldTrack == false)
            {
                return;
            }
            string logMsg = "STEAM ACHIEVEMENT: Clearing all!";
            foreach (string id in this._AllAchievementsIDList)
            {
                bool isAchieved = false;
                Steamworks.SteamUserStats.GetAchievement(id, out isAchieved);
                logMsg += "\n> " + id + " = " + isAchieved;

                Steamworks.SteamUserStats.ClearAchievement(id);
            }

            bool theResult = Steamworks.SteamUserStats.StoreStats();

            K.Log.MsgVerbose(logMsg);
            K.Log.MsgVerbose("STEAM ACHIEVEMENT: all Achievements Cleared! Stored: " + theResult);

        }

        protected void Steam_SetStat(string inID, int inVal)
        {
            if (this.ShouldTrack == false)
            {
                return;
            }

            // Uses the int overload; the stat is replaced by inVal, not increased by it.
            bool theResult = Steamworks.SteamUserStats.SetStat(inID, inVal);
            theResult = Steamworks.SteamUserStats.StoreStats();

            K.Log.MsgVerbose("STEAM ACHIEVEMENT: Steam_SetStat(\"" + inID + "\") to " + inVal + " - " + theResult);

        }


        /// <summary>
        /// Returns null until some instance's Start has run.
        /// </summary>
        public static CAchievements Get()
        {
            return CAchievements.sInstance;
        }

        //static instance
        public static CAchievements sInstance;
    }
}

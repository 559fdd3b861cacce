/*
 * Process-wide settings: a cheats constant, a debug-build check, and the shared config read by
 * key.
 */
using UnityEngine;

namespace Headliner 
{
    public static class Globals 
    {
        public const bool sEnableCheats = true;

        public static bool IsDebug() { return UnityEngine.Debug.isDebugBuild; }

        public static CConfig sCfg = new CConfig("config");
    }
}

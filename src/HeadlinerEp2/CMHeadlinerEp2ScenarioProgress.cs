/*
 * Ep2 scenario progress that adds typed access to the base singleton and vars; Awake and OnDestroy
 * only defer to the base class.
 */
using UnityEngine;
using K;
using Headliner;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

namespace HeadlinerEp2
{
    public class CMHeadlinerEp2ScenarioProgress : CMScenarioProgress
    {
        public CMHeadlinerEp2ScenarioProgress() { }

        public override void Awake()
        {
            base.Awake();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// A null sInstance yields null; an instance of another progress type throws on the cast.
        /// </summary>
        public static CMHeadlinerEp2ScenarioProgress Get() { return (CMHeadlinerEp2ScenarioProgress)sInstance; }
        
        public CMHeadlinerEp2ScenarioVars Vars { get { return (CMHeadlinerEp2ScenarioVars)_Vars; } }
    }
}

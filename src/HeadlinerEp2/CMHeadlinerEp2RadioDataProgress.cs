/*
 * Serializable scenario state whose only data is a list of used ID strings.
 */
using System;
using System.Collections.Generic;
using K;
using UnityEngine;

namespace HeadlinerEp2
{
    [Serializable]
    public class CMHeadlinerEp2RadioDataProgress : Headliner.CMScenarioDataStateBase
    {
        [SerializeField]
        public List<string>     _UsedIDs = new List<string>();
    }
}

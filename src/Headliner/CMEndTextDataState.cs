/*
 * Builds the end-screen text from `CMEndTextData`. Entries whose requirement script passes and
 * that have at least one variant are first bucketed by group. The groups are then walked in the
 * configured order, and for each one an entry is picked at random by weight, then a random variant
 * of it. Each chosen text is run through `CTextPreparer`, stored under its group in `_EndTexts`
 * and appended as a line to `_EndFullText`. The build runs once unless a rebuild is forced, and it
 * depends on `CMEndTextData` having already built `_GroupOrderList`.
 */
using K;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine; // to use [Serializable]

namespace Headliner
{
    public class CMEndTextDataState : CMScenarioDataStateBase
    {
        public string _EndFullText;
        public Dictionary<string, string> _EndTexts = new Dictionary<string, string>();
        /// <summary>
        /// Once set, later calls to `BuildEndGameText` without `inForceRebuild` return early and
        /// keep the previous result.
        /// </summary>
        protected bool _HasBeenBuilt = false;
        public bool HasBeenBuilt{ get{ return _HasBeenBuilt; } }

        public bool _DebugLog = false;

        public void BuildEndGameText(bool inForceRebuild = false)
        {
            if(_HasBeenBuilt && inForceRebuild == false)
            {
                if(_DebugLog)
                {
                    Log.Msg("CMEndTextDataState: Skipping build, already done...");
                }
                return;
            }
            _HasBeenBuilt = true;
            if(_DebugLog)
            {
                Log.Msg("CMEndTextDataState: Building EndScreen text...");
            }

            // A forced rebuild starts from a fresh dictionary and an empty string, so texts from
            // the earlier build are discarded rather than merged.
            _EndTexts = new Dictionary<string, string>();
            _EndFullText = string.Empty;
            CMEndTextData data = CMScenarioInfo.Get().GetComponent<CMEndTextData>();
            Dictionary<string, List<CEndTextEntry>> possibles = new Dictionary<string, List<CEndTextEntry>>();
            foreach (var entry in data._Data)
            {
                // Entries are filtered before grouping. A group whose entries all fail their
                // script, or all lack variants, gets no bucket and is warned about below.
                if (CScriptEvaluator.Get().Check(entry._ReqScript) == false || entry._Variants == null || entry._Variants.Count == 0) continue;
                
                string groupID = entry._Group.ToLower().Trim();
                if (possibles.ContainsKey(groupID) == false) possibles.Add(groupID, new List<CEndTextEntry>());
                // Keys are lowercased and trimmed in the same way as `_GroupOrderList`, so the
                // order-list names below index this dictionary directly.
                possibles[groupID.ToLower()].Add(entry);
            }

            if(_DebugLog)
            {
                Log.Msg("> Checking groups: " + data._GroupOrder);
                Log.Msg("> Checking groups: " + data._GroupOrderList.Length);
            }
            // Each group yields at most one line, and lines appear in order-list order.
            foreach (string group in data._GroupOrderList)
            {
                if (possibles.ContainsKey(group.ToLower()) == false)
                {
                    // This also fires for an empty name produced by a blank line in the order
                    // list.
                    Log.Warn("CMEndTextDataState: Getting Group in Order List [" + group + "] but no possible texts were received; skipping.");
                }
                else
                {
                    if (_DebugLog) Log.Msg("> Checking [" + group + "] with " + possibles[group].Count + " possibles...");
                    var chosen = GetRandomEntry(possibles[group]);
                    if (chosen != null)
                    {
                        string endText = K.Utils.ArrayRandomElement(chosen._Variants);
                        endText = CTextPreparer.Get().Prepare(endText, "EndText");
                        _EndTexts.Add(group, endText);
                        _EndFullText += endText + "\n";
                    }
                }
            }
            Log.Msg("CMEndTextDataState: Built EndText: \n" + _EndFullText);
        }

        /// <summary>
        /// Weighted pick: the roll is a uniform integer in [0, total) and weights are subtracted in
        /// list order until it goes negative. With weights 1 and 3 the total is 4, so a roll of 0
        /// picks the first entry and 1 to 3 pick the second. If all weights are zero, `Range(0, 0)`
        /// gives 0, the roll never goes negative, and the last-index check returns the final entry.
        /// </summary>
        protected CEndTextEntry GetRandomEntry(List<CEndTextEntry> inEntries)
        {
            if (inEntries == null || inEntries.Count == 0) return null;
            int total = 0;
            foreach (var entry in inEntries)
            {
                total += entry._Weight;
            }
            int roll = UnityEngine.Random.Range(0, total);
            for (int i = 0; i < inEntries.Count; i++)
            {
                roll -= inEntries[i]._Weight;
                if (roll < 0 || i == inEntries.Count - 1)
                {
                    return inEntries[i];
                }
            }
            return inEntries[0];
        }

    }
}

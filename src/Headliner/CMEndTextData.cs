/*
 * Loads end-screen text entries from a CSV and turns them into `CEndTextEntry` objects grouped
 * under named groups. The `Start` coroutine fills the shared `_CSV` loader from a downloaded CSV
 * or from the bundled asset. `Update` polls that loader every frame and, once it is ready, builds
 * the data a single time. It first splits `_GroupOrder` into `_GroupOrderList`, because
 * `HasGroupInOrderList` reads that list while each entry is checked. It then parses the rows,
 * using `CreateEntriesCustomCallback` to gather the variant columns, and normalizes groups and IDs
 * before `_IsReady` is set. `CMEndTextDataState` reads `_Data` and `_GroupOrderList` afterwards.
 */
using Headliner.Newspapers;
using K;
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine; // to use [Serializable]

namespace Headliner
{

    public class CMEndTextData : CMScenarioDataBase
    {
        /// <summary>
        /// Holds `_GroupOrder` with one trimmed, lowercased group name per line. It stays null
        /// until the first `Update` after the CSV is ready.
        /// </summary>
        [HideInInspector]
        public string[] _GroupOrderList;

        [Header("Loading")]
        public TextAsset _SourceAsset;
        public string _SourceCSVURL;
        protected K.CCsvLoader _CSV = new K.CCsvLoader();

        public List<CEndTextEntry> _Data = new List<CEndTextEntry>();

        /// <summary>
        /// One group name per line. The line order is the order in which `CMEndTextDataState` emits
        /// one text per group.
        /// </summary>
        [Multiline]
        public string _GroupOrder = string.Empty;
        public bool _OverrideFromURL = true;
        /// <summary>
        /// The URL takes priority when set and enabled. Otherwise, or when its download fails, the
        /// bundled asset is used. With neither, the data never becomes ready.
        /// </summary>
        private IEnumerator Start()
        {
            if (_OverrideFromURL && string.IsNullOrEmpty(_SourceCSVURL) == false)
            {
                Log.Msg("CMEndTextData loading from CSV URL: " + _SourceCSVURL);
                var www = new WWW(_SourceCSVURL);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                    _CSV.LoadFromText(www.text);
                else
                    Log.Error("CMEndTextData failed to load CSV URL: " + _SourceCSVURL + " (" + www.error + ")");
            }
            if (_CSV.IsReady == false && _SourceAsset != null)
            {
                Log.Msg("CMEndTextData loading from CSV Asset " + _SourceAsset.name );
                _CSV.LoadFromText(_SourceAsset.text);
            }
        }

        private void Update()
        {
            // The `_IsReady` gate makes this whole build run exactly once, on the first frame
            // after the loader reports ready.
            if (_IsReady == false && _CSV != null && _CSV.IsReady)
            {
                // The text is split on '\n' only, so `Trim` also strips any '\r' left by CRLF line
                // endings. A blank line, or a trailing newline, becomes an empty-string group
                // name.
                _GroupOrderList = _GroupOrder.Split('\n');
                for(int i=0; i<_GroupOrderList.Length; i++)
                {
                    _GroupOrderList[i] = _GroupOrderList[i].Trim().ToLower();
                }


                List<CEndTextEntry> endTextEntries = new List<CEndTextEntry>();
                // Keys that the callback claims (those beginning with `_variant`) are collected
                // into `_Variants`.
                CreateEntriesFromCSV(_CSV._Data, endTextEntries, CreateEntriesCustomCallback);

                int autoID = 0;
                foreach (var entry in endTextEntries)
                {
                    // Groups are lowercased and trimmed here so they compare equal to the equally
                    // normalized `_GroupOrderList` entries.
                    entry._Group = entry._Group.Trim().ToLower();

                    if (HasGroupInOrderList(entry._Group) == false)
                    {
                        // An entry whose group is not in the list is only logged and is kept in
                        // `_Data`. Because `CMEndTextDataState` walks the order list, such an
                        // entry is never picked.
                        Log.ErrorOnce("CMEndTextData: Entry has Group [" + entry._Group + "] not in Group List: " + (entry._Variants.Count > 0 ? entry._Variants[0] : "NULL") + " " + entry._ReqScript);
                    }

                    // A single counter runs across all groups. For example, an "intro" row
                    // followed by an "outro" row, both without IDs, get "endtext_intro_0" and then
                    // "endtext_outro_1".
                    if (string.IsNullOrEmpty(entry._ID))
                    {
                        entry._ID = "endtext_" + entry._Group + "_" + autoID;
                        autoID++;
                    }
                }

                // The finished list replaces `_Data` in one assignment just before `_IsReady` is
                // set.
                _Data = endTextEntries;

                _IsReady = true;
            }
        }

        /// <summary>
        /// Claims every key that starts with "_variant" in any letter case, such as "_Variant1" or
        /// "_VARIANT_b". It appends the trimmed cell in column order and drops empty or
        /// whitespace-only cells. It returns true for those keys and false for every other key.
        /// </summary>
        public bool CreateEntriesCustomCallback(CEndTextEntry inEntry, string inKey, string inValue)
        {
            inKey = inKey.ToLower();
            if (inKey.StartsWith("_variant"))
            {
                string sanitized = (string.IsNullOrEmpty(inValue) ? string.Empty : inValue.Trim());
                if (string.IsNullOrEmpty(sanitized) == false)
                {
                    inEntry._Variants.Add(sanitized);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A linear scan that lowercases its argument but does not trim it. It requires
        /// `_GroupOrderList` to have been built already.
        /// </summary>
        protected bool HasGroupInOrderList(string inGroupID)
        {
            inGroupID = inGroupID.ToLower();
            foreach(var group in _GroupOrderList)
            {
                if(group == inGroupID) return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Holds one CSV row of end text. `_ReqScript` decides whether the entry is eligible, `_Weight`
    /// is its relative chance within its group, and `_Variants` holds the alternative texts, one of
    /// which is picked at random.
    /// </summary>
    [System.Serializable]
    public class CEndTextEntry
    {
        [SerializeField]
        public string _ReqScript;
        [SerializeField]
        public string _ID = string.Empty;
        [SerializeField]
        public string _Group = string.Empty;
        [SerializeField]
        public int _Weight = 1;
        [SerializeField]
        public List<string> _Variants = new List<string>();
    }
}

/*
 * Loads the shop catalogue as CSV text, first from a web URL when overriding is enabled and a URL
 * is set, then from the bundled TextAsset if nothing has loaded. The Start coroutine only fills
 * the CSV loader; Update polls the loader each frame and, once it is ready, builds CShopEntry
 * objects through CreateEntriesFromCSV, fills in missing IDs and sets _IsReady so the build
 * happens once. GetEntryByID and HasEntryByID search the built list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Headliner
{
    public class CMShopData : CMScenarioDataBase
    {   
        [Header("Loading")]
        public TextAsset _SourceAsset;

        public string _SourceCSVURL;
        public bool _OverrideFromURL = true;
        
        protected K.CCsvLoader _CSV = new K.CCsvLoader();

        public List<CShopEntry> _Data = new List<CShopEntry>();

        public bool _SavePersistent = true;

        // ----------------------------------
        public bool HasEntryByID(string inID)
        {
            return (GetEntryByID(inID) != null);
        }

        /// <summary>
        /// Linear, case-insensitive search by ID; with duplicate IDs the first entry in list order
        /// wins, and before the CSV has been processed every ID returns null.
        /// </summary>
        public CShopEntry GetEntryByID(string inID)
        {
            inID = inID.ToLower();

            foreach (var e in _Data)
            {
                if (e._ID.ToLower() == inID)
                    return e; 
            }

            return null;
        }


        //------------------------------------------------- 
        private IEnumerator Start()
        {
            if (_OverrideFromURL && !string.IsNullOrEmpty(_SourceCSVURL))
            {
                K.Log.Msg("CMShopData loading from CSV URL: " + _SourceCSVURL);
                WWW www = new WWW(_SourceCSVURL);
                yield return www;
                // A failed download is only logged; the TextAsset check below then acts as the
                // fallback.
                if (string.IsNullOrEmpty(www.error))
                    _CSV.LoadFromText(www.text);
                else
                    K.Log.Error("CMShopData failed to load CSV URL: " + _SourceCSVURL + " (" + www.error + ")");
            }
            if (!_CSV.IsReady && _SourceAsset != null)
            {
                K.Log.Msg("CMShopData loading from CSV Asset " + _SourceAsset.name);
                _CSV.LoadFromText(_SourceAsset.text);
            }
        }

 

        //------------------------------------------------- 
        private void Update()
        {
            if (!_IsReady && _CSV != null)
            {
                if (_CSV.IsReady)
                {
                    CreateEntriesFromCSV(_CSV._Data, _Data, CreateEntriesCustomCallback, null);

                    // Give entries without an id a generated one
                    for (int i = 0; i < _Data.Count; i++)
                    {
                        CShopEntry entry = _Data[i];
                        // Fallback IDs use the entry's list index, so an untitled third row
                        // becomes "shopitem_2" and reordering the CSV changes these IDs.
                        if (string.IsNullOrEmpty(entry._ID))
                            entry._ID = "shopitem_" + i;
                    }

                    _IsReady = true;
                }
            }
        }

        /// <summary>
        /// Passed to CreateEntriesFromCSV and returns false for every key and value.
        /// </summary>
        public bool CreateEntriesCustomCallback(CShopEntry inEntry, string inKey, string inValue)
        {
            // exit
            return false;
        }
    }

    [System.Serializable]
    public class CShopEntry
    {
        [SerializeField]
        public bool _SavePersistent;
        [SerializeField]
        public string _ScenarioVarAssociated;

        [SerializeField]
        public string _ID = string.Empty;

        [SerializeField]
        public string _ReqScript;
        [SerializeField]
        public string _DayScript;

        [SerializeField]
        public string _Group = string.Empty;
        [SerializeField]
        public string _Type = string.Empty;
        [SerializeField]
        public int _MaxPurchaseCount = 1;
        [SerializeField]
        public int _Price = 10;
        [SerializeField]
        public string _Title;
        [SerializeField]
        public string _Description;
        [SerializeField]
        public string _OnBuyScript;
    }
}

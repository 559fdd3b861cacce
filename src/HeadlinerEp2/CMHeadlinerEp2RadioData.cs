using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using K;
using Headliner;
using System;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace HeadlinerEp2
{
    public class CMHeadlinerEp2RadioData : CMScenarioDataBase
    {
        [Header("Loading")]
        public TextAsset _SourceAsset;
        public string _SourceCSVURL;
        protected CCsvLoader _CSV = new CCsvLoader();

        public List<CRadioEntry> _Data = new List<CRadioEntry>();
        public Dictionary<string, List<CRadioEntry>> _DataByType = new Dictionary<string, List<CRadioEntry>>();

        public bool _OverrideFromURL = true;

        IEnumerator Start()
        {
            if (_OverrideFromURL && !string.IsNullOrEmpty(_SourceCSVURL))
            {
                Log.Msg("CMHeadlinerEp2RadioData loading from CSV URL: "  + _SourceCSVURL);
                WWW www = new WWW(_SourceCSVURL);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                    _CSV.LoadFromText(www.text);
                else
                    Log.Error("CMHeadlinerEp2RadioData failed to load CSV URL: " + _SourceCSVURL + " (" + www.error + ")");
            }
            if (!_CSV.IsReady && _SourceAsset != null)
            {
                Log.Msg("CMHeadlinerEp2RadioData loading from CSV Asset " + _SourceAsset.name);
                _CSV.LoadFromText(_SourceAsset.text);
            }
        }

        void Update()
        {
            if (_IsReady || _CSV == null || !_CSV.IsReady)
                return;

            int IDIndexToUse = 0;
            // Convert CSV data.
            foreach (var CSVData in _CSV._Data)
            {
                var entry = new CRadioEntry();

                entry._ID = CSVData["_ID"].ToLower();
                if(string.IsNullOrEmpty(entry._ID))
                {
                    entry._ID = IDIndexToUse++.ToString();
                }
                entry._Type = CSVData["_Type"].ToLower();
                if (!int.TryParse(CSVData["_Weight"], out entry._Weight))
                {
                    entry._Weight = 1;
                }
                entry._Topic = CSVData["_Topic"].ToLower();
                entry._SubTopic = CSVData["_SubTopic"].ToLower();
                entry._Contents = CSVData["_Contents"];
                entry._Day = CSVData["_Day"].ToLower();
                entry._ReqScript = CSVData["_ReqScript"];
                
                _Data.Add(entry);
                
                if(!_DataByType.ContainsKey(entry._Type))
                {
                    _DataByType.Add(entry._Type, new List<CRadioEntry>());
                }
                _DataByType[entry._Type].Add(entry);
            }

            _IsReady = true;
        }

        public CRadioEntry GetRandomEntryOfType(string inType, List<string> ioUsedIDs)
        {
            if(!_DataByType.ContainsKey(inType))
            {
                Log.Error("CMHeadlinerEp2RadioData does not contain type " + inType);
                return null;
            }

            var data = _DataByType[inType];

            List<CRadioEntry> filteredData = new List<CRadioEntry>();
            for(int i = 0; i < data.Count; i++)
            {
                CRadioEntry Entry = data[i];
                if (!CScriptEvaluator.sInstance.CheckDayReq(Entry._Day))
                    continue;

                if (!CScriptEvaluator.sInstance.Check(Entry._ReqScript))
                    continue;

                if (ioUsedIDs != null && ioUsedIDs.Contains(Entry._ID))
                    continue;

                filteredData.Add(Entry);
            }

            float sumWeight = 0;
            for(int i = 0; i < filteredData.Count; i++)
            {
                sumWeight += filteredData[i]._Weight;
            }

            float randomValue = UnityEngine.Random.Range(0, sumWeight);
            for(int i = 0; i < filteredData.Count; i++)
            {
                randomValue -= filteredData[i]._Weight;

                if(randomValue <= 0.0f)
                {
                    if(ioUsedIDs != null)
                        ioUsedIDs.Add(filteredData[i]._ID);

                    return filteredData[i];
                }
            }

            Log.Error("CMHeadlinerEp2RadioData failed to get entry of type " + inType + ", " + (ioUsedIDs != null ? ioUsedIDs.Count : 0) + " IDs used up ");
            return null;
        }
    }

    [Serializable]
    public class CRadioEntry
    {
        [SerializeField] public string _ID;
        [SerializeField] public string _Type;
        [SerializeField] public int _Weight;
        [SerializeField] public string _Topic;
        [SerializeField] public string _SubTopic;
        [SerializeField] public string _Contents;
        [SerializeField] public string _Day;
        [SerializeField] public string _ReqScript;
    }
}

/*
 * Loads newspaper articles from a CSV, taken from a URL when that is enabled and set, otherwise
 * from the bundled asset. Once the loader is ready, `Update` builds the list a single time. It
 * assigns missing IDs, gives each paper a random picture from its topic, and links papers whose
 * IDs end in ":0" and ":1" into pairs before setting `_IsReady`. The lists are exposed through the
 * base-class getters so that `GetPaper`, `GetAuthor` and `GetTopic` search them.
 */
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine; // to use [Serializable]
using K;

namespace Headliner.Newspapers
{
    public class CMNewspaperData : CMNewspaperDataBase
    {
        [Header("Loading")]
        public TextAsset _SourceAsset;
        /// <summary>
        /// Unlike `CMEndTextData`, the URL is off by default, so the bundled asset is used unless
        /// this is enabled.
        /// </summary>
        public bool _OverrideFromURL = false;
        public string _SourceCSVURL;

        public List<CNewspaper> _Newspapers = new List<CNewspaper>();
        public List<CNewspaperAuthor> _Authors = new List<CNewspaperAuthor>();
        public List<CNewspaperTopic> _Topics = new List<CNewspaperTopic>();

        public override List<CNewspaper> GetAllPapers(){ return _Newspapers; }
        public override List<CNewspaperAuthor> GetAllAuthors(){ return _Authors; }
        public override List<CNewspaperTopic> GetAllTopics(){ return _Topics; }

        protected K.CCsvLoader _CSV = new K.CCsvLoader();

        private IEnumerator Start()
        {
            if (_OverrideFromURL && string.IsNullOrEmpty(_SourceCSVURL) == false)
            {
                Log.Msg("CMNewspaperData loading from CSV URL: " + _SourceCSVURL);
                var www = new WWW(_SourceCSVURL);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                    _CSV.LoadFromText(www.text);
                else
                    Log.Error("CMNewspaperData failed to load CSV URL: " + _SourceCSVURL + " (" + www.error + ")");
            }
            if (_CSV.IsReady == false && _SourceAsset != null)
            {
                Log.Msg("CMNewspaperData loading from CSV Asset " + _SourceAsset.name );
                _CSV.LoadFromText(_SourceAsset.text);
            }
        }
        private void Update()
        {
            if (_IsReady == false && _CSV != null && _CSV.IsReady)
            {
                // Papers are written straight into `_Newspapers` and then adjusted in place.
                CreateEntriesFromCSV(_CSV._Data, _Newspapers, CreateEntriesCustomCallback);

                for (int i = 0; i < _Newspapers.Count; i++)
                {
                    var paper = _Newspapers[i];
                    if (string.IsNullOrEmpty(paper._ID))
                    {
                        // The fallback ID uses the list index, so the fourth paper with an empty
                        // ID becomes "paper_3".
                        paper._ID = ("paper_" + i);
                    }

                    // The picture is chosen once at load time, uniformly among the topic's images.
                    // A paper whose topic is unknown, or has no images, keeps its `_Image`
                    // unchanged.
                    var paperTopic = GetTopic(paper._Topic);
                    if(paperTopic != null)
                    {
                        var images = paperTopic._PaperImages;
                        if(images != null && images.Length > 0)
                        {
                            paper._Image = images[UnityEngine.Random.Range(0, images.Length)];
                        }
                    }
                }

                //  ID System for linking multiple papers:
                //
                //  - Articles with the same part before ':' are links to other ones
                //  - For each ID:0, its ID:1 counterpart is looked up and both are linked to each other

                for (int i = 0; i < _Newspapers.Count; i++)
                {
                    var paper = _Newspapers[i];
                    // For example, "strike:0" looks up "strike:1". `GetPaper` compares
                    // case-insensitively.
                    if (paper._ID.EndsWith(":0"))
                    {
                        // Only the trailing ":0" becomes ":1".
                        string matchID = paper._ID.Substring(0, paper._ID.Length - 2) + ":1";
                        var matchingPaper = GetPaper(matchID);
                        if (matchingPaper == null)
                        {
                            // A missing partner is only logged, and the ":0" paper stays unlinked.
                            Log.Error("CMNewspaperData: Paper [" + paper._ID + "] trying to link to [" + matchID + "], but that ID does not exist!");
                        }
                        else
                        {
                            // The link is written in both directions. A ":1" paper with no ":0"
                            // counterpart is never linked.
                            paper._MustLinkToID = matchingPaper._ID;
                            matchingPaper._MustLinkToID = paper._ID;
                        }
                    }
                }
                _IsReady = true;
            }
        }

        /// <summary>
        /// The "_Image" column is claimed and ignored because pictures come from the topic
        /// (exact-case key match). Every other key returns false.
        /// </summary>
        public bool CreateEntriesCustomCallback(CNewspaper inEntry, string inKey, string inValue)
        {
            if(inKey == "_Image")
            {
                return true;
            }
            return false;
        }
    }
}

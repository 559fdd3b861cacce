/*
 * Defines serializable records for a newspaper article and its author, filled from CSV by
 * `CMNewspaperData`. An article's status and whether it has been shown are not stored on it; they
 * are looked up in `CMNewspaperDataState` by `_ID`.
 */
using Sirenix.OdinInspector;
using System.Runtime.CompilerServices;
using UnityEngine; // to use [Serializable]

namespace Headliner.Newspapers
{
    [System.Serializable]
    public class CNewspaper
    {
        public string _ID;
        public bool IsStampable() { return _IsStampable; }
        /// <summary>
        /// Both helpers look up state by `_ID`, so they depend on `CMNewspaperDataState` being
        /// available.
        /// </summary>
        public ENewspaperStatus GetStatus(){ return CMNewspaperDataState.Get().GetPaperStatus(_ID); }
        public bool HasBeenShown() { return CMNewspaperDataState.Get().HasBeenShown(_ID); }

        public string _Topic;
        public string _SubTopic;
        public bool _MustShow;
        /// <summary>
        /// Set by `CMNewspaperData` on both papers of a ":0"/":1" pair to the other paper's ID.
        /// </summary>
        public string _MustLinkToID;
        /// <summary>
        /// Assigned from the topic's picture set at load time. The CSV "_Image" column is ignored.
        /// </summary>
        public Sprite _Image;
        public string _Title;
        public string _Body;
        public string _Author;
        public int _TopicEffect;
        public int _Weight = 1;
        public string _Template = "opedarticle";
        public bool _IsStampable = true;
        public bool _CanBeLinked = true;
        public string _ApproveScript = string.Empty;
        public string _BanScript = string.Empty;
        public string _ReqScript = string.Empty;
        public string _DayScript = string.Empty;
    }


    [System.Serializable]
    public class CNewspaperAuthor
    {
        public string _ID;
        public string _Name;
        public string _Tagline;
        public Sprite _Image;
    }


}

/*
 * Base class for newspaper data providers. Subclasses supply the paper, author and topic lists by
 * overriding the getters, which return null here. Each lookup is a linear, case-insensitive ID
 * search that returns the first match, or null when there is no match or no list. `Get` finds the
 * provider on the scenario info object.
 */
using K;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine; // to use [Serializable]

namespace Headliner.Newspapers
{
    public class CMNewspaperDataBase : CMScenarioDataBase
    {

        public virtual List<CNewspaper> GetAllPapers(){ return null; }
        public virtual List<CNewspaperAuthor> GetAllAuthors(){ return null; }
        public virtual List<CNewspaperTopic> GetAllTopics(){ return null; }

        public CNewspaper GetPaper(string inID)
        {
            var data = GetAllPapers();
            if (data == null) return null;
            inID = inID.ToLower();
            // If IDs repeat, the first one in the list wins. A null list returns null, but `inID`
            // itself must be non-null for `ToLower`.
            for (int i = 0; i < data.Count; i++) if (data[i]._ID.ToLower() == inID) return data[i];
            return null;
        }
        public bool PaperExists(string inID)
        {
            return GetPaper(inID) != null;
        }
        public CNewspaperAuthor GetAuthor(string inID)
        {
            var data = GetAllAuthors();
            if (data == null) return null;
            inID = inID.ToLower();
            for (int i = 0; i < data.Count; i++) if (data[i]._ID.ToLower() == inID) return data[i];
            return null;
        }
        public CNewspaperTopic GetTopic(string inID)
        {
            var data = GetAllTopics();
            if (data == null) return null;
            inID = inID.ToLower();
            for (int i = 0; i < data.Count; i++) if (data[i]._ID.ToLower() == inID) return data[i];
            return null;
        }
        public bool CanTopicBeLinked(string inID)
        {
            var topic = GetTopic(inID);
            // An unknown topic counts as not linkable.
            return topic != null && topic._CanBeLinked;
        }

        public static CMNewspaperDataBase Get()
        {
            // This also finds subclasses such as `CMNewspaperData`, since `GetComponent` matches
            // derived types.
            return CMScenarioInfo.Get().GetComponent<CMNewspaperDataBase>();
        }
    }
}

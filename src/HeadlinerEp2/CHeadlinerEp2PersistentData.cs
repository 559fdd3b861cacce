/*
 * Extends the base persistent data with one integer field, _GamesCompletedWithCopChar, grouped
 * under its own inspector header.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Headliner;

namespace HeadlinerEp2
{
    public class CHeadlinerEp2PersistentData : CPersistentData
    {
        [Header("Headliner: NoviNews")]
        public int _GamesCompletedWithCopChar;
    }
}

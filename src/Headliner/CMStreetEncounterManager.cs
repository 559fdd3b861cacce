using System.Collections.Generic;
using UnityEngine;

namespace Headliner
{

/// <summary>
/// Scene singleton that spawns the day's street encounters once, a few frames after start, from
/// templates placed between two spawn markers or at named special locations.
/// </summary>
public class CMStreetEncounterManager : CMBaseBehaviour
{
    public GameObject _TemplatesGO;
    protected GameObject _SpawnedContainerGO;

    [Header("Settings")]
    public int _MaxDailySpawns; // negative for no limit
    // to allow entries to spawn, some just start enabled
    public int _DelayInFrames = 5;

    [Header("Spawning Locations")]
    public GameObject _SpawnLeft;
    public GameObject _SpawnRight;

    [Header("Scene Refs")]
    protected List<BoxCollider> _SpawnBlockers = new List<BoxCollider>();
    protected List<GameObject> _Templates = new List<GameObject>();

    public float _SpawnLocSpacing = 10.0f;
    public List<GameObject> _SpecialLocations = new List<GameObject>();
    
    [Header("Debug")]
    public bool _DebugLog = false;

    protected CMScenarioVars _ScenarioVars;
    protected CMStreetEncounterDataState _EncounterState;
    /// <summary>
    /// Holds the X positions already handed out by PopRandomLocation, so later picks keep at least
    /// 80% of _SpawnLocSpacing away from them.
    /// </summary>
    protected List<Vector3> _UsedLocations = new List<Vector3>();
    /// <summary>
    /// Holds popped special locations only so a second request for the same name can be logged as
    /// already popped instead of missing.
    /// </summary>
    protected List<GameObject> _UsedSpecialLocations = new List<GameObject>();

    protected bool _HasSpawnedStuff = false;
    protected static CMStreetEncounterManager sInstance = null;

    //-----------------------------------------------------
    protected void DebugLog(string inText)
    {
        if (_DebugLog)
            K.Log.Msg("CMStreetEncounterManager: " + inText);
    }
    //-----------------------------------------------------
    public static void RegisterEncounterBlocker(GameObject inGO)
    {
        if (inGO == null) return;

        if (sInstance == null)
        {
            K.Log.ErrorOnce("CMStreetEncounterManager: Trying to register Encounter Blocker before Manager was initialized. Make sure you put CMStreetEncounterManager script exec order before CMStreetEncounterSpawnBlocker: " + K.Unity.GetHierarchicalName(inGO));
            return;
        }

        if (sInstance._HasSpawnedStuff)
        {
            K.Log.ErrorOnce("CMStreetEncounterManager: Registering blocker, but our Manager already spawned all its encounters: " + K.Unity.GetHierarchicalName(inGO));
            return;
        }

        BoxCollider c = inGO.GetComponent<BoxCollider>();
        if (c == null)
        {
            K.Log.ErrorOnce("CMStreetEncounterManager: Trying to register Encounter Blocker but it doesn't have a BoxCollider - " + K.Unity.GetHierarchicalName(inGO));
            return;
        }

        if (!sInstance._SpawnBlockers.Contains(c))
        {
            sInstance._SpawnBlockers.Add(c);
        }
    }
    //-----------------------------------------------------
    public static List<BoxCollider> GetEncounterBlockers()
    {
        if (sInstance == null)
        {
            K.Log.ErrorOnce("CMStreetEncounterManager: Getting list of Encounter Blockers before Manager was initialized. Make sure you put CMStreetEncounterManager script exec order before those who call it.");
            return new List<BoxCollider>();
        }

        return sInstance._SpawnBlockers;
    }

    //-----------------------------------------------------
    public static bool IsInsideEncounterBlocker(Vector3 inPos)
    {
        if (sInstance == null)
        {
            K.Log.ErrorOnce("CMStreetEncounterManager: IsInsideEncounterBlocker called before Manager was initialized. Make sure you put CMStreetEncounterManager script exec order before those who call it.");
            return false;
        }

        if (sInstance._SpawnBlockers.Count == 0)
        {
            K.Log.ErrorOnce("CMStreetEncounterManager: IsInsideEncounterBlocker called with 0 blockers, possibly too soon?");
            return false;
        }

        foreach (BoxCollider bc in sInstance._SpawnBlockers)
        {
            Vector3 diff = inPos - bc.transform.position;
            if (Mathf.Abs(diff.x) <= bc.size.x / 2f && Mathf.Abs(diff.y) <= bc.size.y / 2f && Mathf.Abs(diff.z) <= bc.size.z / 2f)
                return true;
        }

        return false;
    }
    //-----------------------------------------------------
    /// <summary>
    /// A random point between the two, outside every encounter blocker; false when none is found
    /// within STREET.MaxRandomLocationLookups tries.
    /// </summary>
    public static bool GetRandomPosNotInBlocker(Vector3 inLeft, Vector3 inRight, out Vector3 oPos)
    {
        int tries = Globals.sCfg.GetInt("STREET.MaxRandomLocationLookups", 100);
        for (int i = 0; i < tries; ++i)
        {
            oPos = Vector3.Lerp(inLeft, inRight, UnityEngine.Random.value);
            if (!IsInsideEncounterBlocker(oPos))
                return true;
        }
        oPos = Vector3.zero;
        return false;
    }
    //-----------------------------------------------------
    public static GameObject PopSpecialLocation(string inName)
    {
        if (sInstance == null)
        {
            K.Log.ErrorOnce("CMStreetEncounterManager: PopSpecialLocation called before Manager was initialized. Make sure you put CMStreetEncounterManager script exec order before those who call it.");
            return null;
        }

        if (sInstance._SpecialLocations == null || sInstance._SpecialLocations.Count == 0)
        {
            K.Log.ErrorOnce("CMStreetEncounterManager: PopSpecialLocation ran out of locations when trying to pop: " + inName);
            return null;
        }

        // account for multiple comma separated records inside "location" field of the encounter entry. Choose on randomly
        if (inName.Contains(","))
            inName = K.Utils.ArrayRandomElement(inName.Split(',')).Trim();

        GameObject location = null;
        if (!string.IsNullOrEmpty(inName))
        {
            // first check if these locations still exist
            foreach (GameObject go in sInstance._SpecialLocations)
            {
                if (go.name.ToLower() == inName.ToLower())
                {
                    location = go;
                    break;
                }
            }

            if (location == null)
            {
                bool found = false;
                foreach (GameObject go in sInstance._UsedSpecialLocations)
                {
                    if (go.name.ToLower() == inName.ToLower())
                    {
                        found = true;
                        break;
                    }
                }

                if (found)
                    K.Log.ErrorOnce("CMStreetEncounterManager: PopSpecialLocation a location that was already popped: " + inName);
                else
                    K.Log.ErrorOnce("CMStreetEncounterManager: Failed to find a Special location: " + inName);
            }
        }

        if (location == null)
        {
            // Caps random picks at 100 so a list where every location is blocked can't loop
            // forever.
            int safeCounter = 100;
            while (location == null && safeCounter-- > 0)
            {
                location = sInstance._SpecialLocations[UnityEngine.Random.Range(0, sInstance._SpecialLocations.Count)];
                if (!IsInsideEncounterBlocker(location.transform.position)) break;
                location = null;
            }
        }

        if (location != null)
        {
            // Moving the location to the used list keeps two encounters off the same spot and
            // feeds the already-popped log.
            sInstance._SpecialLocations.Remove(location);
            sInstance._UsedSpecialLocations.Add(location);
            return location;
        }

        return null;
    }

    //-----------------------------------------------------
    public override void Awake()
    {
        base.Awake();

        // A second manager destroys its whole GameObject, not just this component, and leaves the
        // first instance registered.
        if (sInstance != null)
        {
            K.Log.Error("Dupliacte CMStreetEncounterManager detected: " + K.Unity.GetHierarchicalName(this.gameObject));
            Destroy(this.gameObject);
            return;
        }

        sInstance = this;

        _DebugLog = Globals.sCfg.GetBool("DEBUG.LogStreetEncounterManager", _DebugLog);
        // 0 to 100+, can be negative for no limit
        _MaxDailySpawns = Globals.sCfg.GetInt("STREET.EncounterMaxDailySpawns", _MaxDailySpawns);

        if (_TemplatesGO)
        {
            // Templates are disabled here so they never show in the scene. Only clones made in
            // SpawnEntry get activated.
            foreach (Transform t in _TemplatesGO.transform)
            {
                _Templates.Add(t.gameObject);
                t.gameObject.SetActive(false);
            }
        }
    }
    //-----------------------------------------------------
    public override void OnDestroy()
    {
        if (sInstance == this)
            sInstance = null;

        base.OnDestroy();
    }
    //-----------------------------------------------------
    public override void OnGameUpdate()
    {
        base.OnGameUpdate();
        if (_HasSpawnedStuff)
            return;

        // The first frame that reaches spawning runs the whole process once; every exit path below
        // sets _HasSpawnedStuff so it never runs again.
        if (_DelayInFrames > 0)
        {
            --_DelayInFrames;
            return;
        }
        if (Globals.sCfg.GetBool("DEBUG.LogEncounterBlockers", false))
            K.Log.Msg("CMStreetEncounterManager spawning encounters, ignoring additional blockers!");

        if (!Globals.sCfg.GetBool("STREET.EncountersEnable", true))
        {
            // only approacxh if we don't want to spawn encounters on this street
            K.Log.Msg("CMStreetEncounterManager SKIPPING - config override");
            _HasSpawnedStuff = true;
            return;
        }

        _ScenarioVars = CMScenarioProgress.Get().Vars;
        _EncounterState = CMScenarioProgress.Get().GetComponent<CMStreetEncounterDataState>();

        if (_ScenarioVars._CurrentDay < 0)
        {
            _HasSpawnedStuff = true;
            K.Log.Msg("CMStreetEncounterManager SKIPPING - Day is less than 0");
            return;
        }

        // create hierarchy container for spawned encounter GOs
        _SpawnedContainerGO = new GameObject();
        _SpawnedContainerGO.name = "Encounters";
        _SpawnedContainerGO.transform.parent = this.transform;

        var data = CMScenarioInfo.Get().GetComponent<CMStreetEncounterData>()._DataByGroup;
        // Fetch all eligible entries and put them into groups (for random per group spawning)
        Dictionary<string,List<CStreetEncounterEntry>> possibleEntriesByGroup = new Dictionary<string, List<CStreetEncounterEntry>>();
        List<CStreetEncounterEntry> requiredEntries = new List<CStreetEncounterEntry>();
        foreach (string group in data.Keys)
        {
            possibleEntriesByGroup.Add(group, new List<CStreetEncounterEntry>());
            GetEntriesForGroup(group, data[group], requiredEntries, possibleEntriesByGroup[group]);
        }

        // Spawn required ones, and if MaxDaily allows it, also spawn ones randomly from each group (to ensure each group contributes the same amount)
        Dictionary<string, int> log_ActualCountPerGroup = new Dictionary<string, int>();
        foreach (string group in possibleEntriesByGroup.Keys)
        {
            log_ActualCountPerGroup.Add(group, 0);
        }

        // Spawn Required Entries, all of them
        foreach (CStreetEncounterEntry entry in requiredEntries)
        {
            SpawnEntry(entry);
        }

        // Required entries use up the daily budget first. With max 5 and 3 required, 2 random
        // spawns remain. With 6 required the counter is -1 and no random ones spawn, unless max is
        // 0 or less.
        int spawnsCounter = _MaxDailySpawns - requiredEntries.Count;
        while ((_MaxDailySpawns <= 0 || spawnsCounter > 0) && possibleEntriesByGroup.Count > 0)
        {
            bool spawnedThisLoop = false;

            // Takes one entry from each group per pass (round-robin), so groups contribute evenly.
            // The counter can go below zero within a pass, letting a pass finish past the limit.
            foreach (string group in possibleEntriesByGroup.Keys)
            {
                List<CStreetEncounterEntry> entries = possibleEntriesByGroup[group];
                // already sorted by weight at this point
                if (entries.Count > 0)
                {
                    SpawnEntry(entries[0]);
                    entries.RemoveAt(0);
                    --spawnsCounter;

                    log_ActualCountPerGroup[group]++;
                    spawnedThisLoop = true;
                }
            }

            // Failsafe in case because we only spawn 1 entry per loop, if we spawn nothing, we're done
            if (!spawnedThisLoop) break;
        }

        // log spawned counters per group
        if (_DebugLog)
        {
            string sCounts = string.Empty;
            foreach (string group in log_ActualCountPerGroup.Keys)
                sCounts += "\n[" + group + "] spawned " + log_ActualCountPerGroup[group] + " (out of " + (log_ActualCountPerGroup[group] + possibleEntriesByGroup[group].Count) + ")";
            K.Log.Msg("Spawned Street Encounters: " + requiredEntries.Count + " required and randoms: " + sCounts + "\n\t\tWith " + _SpawnBlockers.Count + " encounter blockers.");
        }

        _HasSpawnedStuff = true;
        K.Log.Msg("########### Street Spawned Encounters");
    }

    /// Do some nice output logging
    /// Filter entries by Day/Script
    /// Separate entries into 'required' and any other ones that match
    /// Sort them by weight (higher weight takes priority compated to lower weight)
    protected void GetEntriesForGroup(string inGroup, List<CStreetEncounterEntry> inAllEntries, List<CStreetEncounterEntry> ioRequiredEntries, List<CStreetEncounterEntry> ioPossibleEntries)
    {
        if (_DebugLog)
            K.Log.Msg("############################\nGetting Street Encounters for group [" + inGroup + "] from total of " + inAllEntries.Count);

        List<CStreetEncounterEntry> unsortedPossible = new List<CStreetEncounterEntry>();
        int totalWeight = 0;
        
        foreach (CStreetEncounterEntry item in inAllEntries)
        {
            // only add valid ones
            if (!_ScenarioVars.CheckDayScript(item._DayScript)) continue;
            if (!_ScenarioVars.CheckScript(item._ReqScript)) continue;
            // The cooldown is in days since the last spawn. A cooldown of 3 with a spawn on day 4
            // blocks days 5 and 6 and allows day 7. A cooldown of 0 or less never blocks.
            if (item._CoolDown > 0 && _EncounterState._EntrySpawnDay.ContainsKey(item._ID))
            {
                int spawnDate = _EncounterState._EntrySpawnDay[item._ID];
                if (_ScenarioVars._CurrentDay - spawnDate < item._CoolDown)
                    continue;
            }

            if (item._MustShow)
            {
                ioRequiredEntries.Add(item);
            }
            else
            {
                totalWeight += item._Weight;
                unsortedPossible.Add(item);
            }
        }

        // Sort by weight, unfortunately this has to be done on a separate list first
        while (unsortedPossible.Count > 0)
        {
            // Picks a point in 0..totalWeight-1 and walks the cumulative weights. With weights
            // 5,3,2 and a pull of 6, 6-5=1 then 1-3=-2, so the second item is chosen. A pull of 0
            // always takes the first weighted item, and zero-weight items are reached only as the
            // last item.
            int weightPull = Random.Range(0, totalWeight);
            // based on the weight pulled, select an item that would take us closest to it
            for (int i = 0; i < unsortedPossible.Count; i++)
            {
                weightPull -= unsortedPossible[i]._Weight;
                // moving 1 over after subtracing it from random weight, if weight pull is above 0, 
                // that item does not meet the required weight, so we should take that one
                // OR this is the last item in which case, we just use it, cause we need to remove all eleements
                if (weightPull < 0 || i == unsortedPossible.Count - 1)
                {
                    ioPossibleEntries.Add(unsortedPossible[i]);
                    totalWeight -= unsortedPossible[i]._Weight;
                    unsortedPossible.RemoveAt(i);
                    break;
                }
            }
        }
    }
    //-----------------------------------------------------
    protected void SpawnEntry(CStreetEncounterEntry inEntry)
    {
        // update state to record this as spawned for cooldowns
        if (_EncounterState._EntrySpawnDay.ContainsKey(inEntry._ID))
            _EncounterState._EntrySpawnDay[inEntry._ID] = _ScenarioVars._CurrentDay;
        else
            _EncounterState._EntrySpawnDay.Add(inEntry._ID, _ScenarioVars._CurrentDay);

        // ok... now select
        string template = inEntry._Template.ToLower();
        // A template list may be comma- or semicolon-separated, but not both. With mixed
        // separators only the commas split.
        if (template.Contains(","))
            template = K.Utils.ArrayRandomElement(template.Split(',')).Trim();
        else if (template.Contains(";"))
            template = K.Utils.ArrayRandomElement(template.Split(';')).Trim();

        GameObject prefab = null;
        foreach (GameObject go in _Templates)
        {
            if (go.name.ToLower() == template)
            {
                prefab = go;
                break;
            }
        }

        if (prefab == null)
        {
            K.Log.Error("CStreetEncounterEntry " + inEntry._ID + " in group " + inEntry._Group + " has invalid template: " + inEntry._Template);
            return;
        }

        Vector3 spawnPos = Vector3.zero;
        bool hasLocation = false;
        if (!string.IsNullOrEmpty(inEntry._Location))
        {
            GameObject location = PopSpecialLocation(inEntry._Location);
            if (location)
            {
                spawnPos = location.gameObject.transform.position;
                hasLocation = true;
            }
        }

        // If no special location could've been chosen, go for random one
        if (!hasLocation)
        {
            spawnPos = PopRandomLocation();
            // Vector3.zero is the failure signal from PopRandomLocation, so an encounter can never
            // be placed exactly at the world origin.
            if (spawnPos == Vector3.zero)
            {
                K.Log.Msg("> Random Location is 0, so skipping spawning: " + inEntry._ID + " [" + inEntry._Group + "]: " + inEntry._Template);
                return; // fail to spawn for... reasons
            }
        }

        // spawn
        GameObject spawnedGO = GameObject.Instantiate(prefab);
        spawnedGO.transform.parent = _SpawnedContainerGO.transform;
        spawnedGO.transform.position = spawnPos;
        spawnedGO.SetActive(true);

        if (inEntry._Dialogues.Count > 0)
        {
            CMStreetChatterDialogue scd = K.Unity.GetChildComponentRecursive<CMStreetChatterDialogue>(spawnedGO, null);
            if (scd)
            {
                // A chosen dialogue that is empty or whose first line reads "null" keeps the
                // template's own dialogue.
                string[] dialogue = K.Utils.ArrayRandomElement(inEntry._Dialogues);
                if (dialogue != null && dialogue.Length > 0 && !string.IsNullOrEmpty(dialogue[0]) && dialogue[0].Trim().ToLower() != "null")
                    scd._Dialogue = dialogue;
            }
        }
    }
    //-----------------------------------------------------
    public Vector3 PopRandomLocation()
    {
        if (sInstance == null)
        {
            K.Log.ErrorOnce("CMStreetEncounterManager: PopSpecialLocation called before Manager was initialized. Make sure you put CMStreetEncounterManager script exec order before those who call it.");
            return Vector3.zero;
        }

        bool found = false;
        Vector3 spawnPos = Vector3.zero;
        Vector3 leftPos = sInstance._SpawnLeft.transform.position;
        Vector3 rightPos = sInstance._SpawnRight.transform.position;
        float spacing = sInstance._SpawnLocSpacing;
        // The number of slots between the markers, rounded down. With a 95 unit gap and spacing 10
        // this gives 9, and Random.Range excludes the top value, so slots 0..8 from the left
        // marker are used. A gap smaller than spacing gives 0 and always picks the left marker.
        int allowedLocations = (int)Mathf.Floor((Mathf.Abs(rightPos.x - leftPos.x) / spacing));
        int maxFailSafe = Globals.sCfg.GetInt("STREET.MaxRandomLocationLookups", 100);

        // The post-decrement with >= allows maxFailSafe+1 tries, 101 by default.
        while (!found && maxFailSafe-- >= 0)
        {
            // pick location on X axis since that's the only one that changes for Z, because we're always facing Z in that direction
            spawnPos = new Vector3(leftPos.x + spacing * UnityEngine.Random.Range(0, allowedLocations), leftPos.y, leftPos.z);

            // look through list of used locations and make sure we don't clash with "ones" that have been used
            bool usedLocation = false;
            foreach (Vector3 used in sInstance._UsedLocations)
            {
                if (Mathf.Abs(used.x - spawnPos.x) <= sInstance._SpawnLocSpacing * 0.8f)
                {
                    usedLocation = true;
                    break;
                }
            }

            if (usedLocation) continue;
            if (IsInsideEncounterBlocker(spawnPos)) continue;

            found = true;
        }

        if (!found)
            return Vector3.zero;

        sInstance._UsedLocations.Add(spawnPos);
        return spawnPos;
    }
}

}

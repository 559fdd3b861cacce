/*
 * Places graffiti on a street when the game starts: Awake collects hidden location markers and
 * hidden template objects, then OnGameStart filters the scenario's graffiti entries by day and
 * script, picks one random text variant for each, and spawns copies of templates at locations.
 * Required entries are all spawned first, then optional ones up to _MaxGraffitis, at most one per
 * group. Each spawn takes a location from a shared pool, so entries with a named location are
 * queued ahead of unplaced ones. Text is prepared for localization and can be wrapped to a maximum
 * line length.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Headliner
{
public class CMStreetGraffitiManager : CMBaseBehaviour
{
    [Header("Graffitis")]
    public GameObject _LocationsGO;
    public GameObject _TemplatesGO;
    protected GameObject _SpawnedContainerGO;

    // 0 or less for no limits
    public int _MaxGraffitis = 0;
    // Adds a \n via SplitIntoLinesByWord helper
    public int _MaxLineLength = 0;

    /// <summary>
    /// Pool of unused spawn points; PopLocation removes each one it hands out, so no two graffiti
    /// share a location within a scene.
    /// </summary>
    protected List<GameObject> _Locations = new List<GameObject>();
    protected List<GameObject> _Templates = new List<GameObject>();

    public bool _DebugLog = false;
    /// <summary>
    /// When true, the text mesh gets the unlocalized text and a UI Text child carries the
    /// translation for non-English languages; when false, the translated text goes straight into
    /// the text mesh.
    /// </summary>
    public bool _UseLocalizationCanvas = true;

    //-----------------------------------------------------
    public override void Awake()
    {
        base.Awake();

        if (_LocationsGO)
        {
            foreach (Transform child in _LocationsGO.transform)
            {
                // Markers are hidden even when skipped as comments, so comment children never show
                // in the scene.
                child.gameObject.SetActive(false);

                // allow comments
                if (child.gameObject.name.StartsWith("//")) continue;

                _Locations.Add(child.gameObject);
            }
        }

        if (_TemplatesGO)
        {
            foreach (Transform child in _TemplatesGO.transform)
            {
                _Templates.Add(child.gameObject);
                // Templates stay inactive as sources for Instantiate; each spawned copy is
                // activated on its own.
                child.gameObject.SetActive(false);
            }
        }

        // Config values override the inspector values, which act as defaults.
        _DebugLog = Globals.sCfg.GetBool("DEBUG.LogStreetGraffitiManager", _DebugLog);
        _MaxGraffitis = Globals.sCfg.GetInt("STREET.GraffitisMaxCount", _MaxGraffitis);
        _MaxLineLength = Globals.sCfg.GetInt("STREET.GraffitisMaxLineLength", _MaxLineLength);
    }
    //-----------------------------------------------------
    public override void OnGameStart()
    {
        base.OnGameStart();

        // create hierarchy container for spawned graffiti GOs
        _SpawnedContainerGO = new GameObject();
        _SpawnedContainerGO.name = "Graffitis";
        _SpawnedContainerGO.transform.parent = this.transform;

        // The container is created before this check, so it exists even when graffiti is disabled.
        if (!Globals.sCfg.GetBool("STREET.GraffitiEnable", true))
        {
            K.Log.Msg("CMStreetGraffitiManager SKIPPING - config override");
            return;
        }

        // Get Vars
        CMScenarioVars vars = CMScenarioProgress.Get().Vars;
        List<CStreetGraffitiEntry> data = new List<CStreetGraffitiEntry>();
        data = CMScenarioInfo.Get().GetComponent<CMStreetGraffitiData>()._Data;


        // Loop through all entries and separate them into REQUIRED and POSSIBLE. 
        // For POSSIBLE entries we also pick one random VARIANT to minimize additional looping
        if (_DebugLog)
            K.Log.Msg("############################\nSpawning Street Graffiti from total of " + data.Count);

        List<KeyValuePair<CStreetGraffitiEntry, CStreetGraffitiEntry.CVariant>> possibleEntries = new List<KeyValuePair<CStreetGraffitiEntry, CStreetGraffitiEntry.CVariant>>();
        List<KeyValuePair<CStreetGraffitiEntry, CStreetGraffitiEntry.CVariant>> requiredEntries = new List<KeyValuePair<CStreetGraffitiEntry, CStreetGraffitiEntry.CVariant>>();
        foreach (var item in data)
        {
            if (_DebugLog)
                K.Log.Msg("Checking " + item._ID + ": " + item._ReqScript );

            // Checked first because the variant pick below indexes into this list.
            if (item._Variants.Count == 0) continue; // can't allow no variants
            if (!vars.CheckDayScript(item._Day)) continue;
            if (!vars.CheckScript(item._ReqScript)) continue;

            var variant = item._Variants[Random.Range(0, item._Variants.Count)];
            var kvp = new KeyValuePair<CStreetGraffitiEntry, CStreetGraffitiEntry.CVariant>(item, variant);
            if (item._MustShow)
            {
                if (string.IsNullOrEmpty(kvp.Key._Location))
                {
                    if (_DebugLog)
                        K.Log.Msg("> Added to Possible (no loc)");
                    requiredEntries.Add(kvp);
                }
                else
                {
                    if (_DebugLog)
                        K.Log.Msg("> Added to Possible (loc: " + kvp.Key._Location + ")");
                    // Located entries go to the front and unplaced ones to the back, so named
                    // locations are claimed before random picks can take them; among located
                    // entries the order ends up reversed.
                    requiredEntries.Insert(0, kvp);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(kvp.Key._Location))
                {
                    if (_DebugLog)
                        K.Log.Msg("> Added to Possible (no loc)");
                    possibleEntries.Add(kvp);
                }
                else
                {
                    if (_DebugLog)
                        K.Log.Msg("> Added to Possible (loc: " + kvp.Key._Location + ")");
                    possibleEntries.Insert(0, kvp);
                }
            }
        }

        // Spawn Required Entries, all of them
        if (_DebugLog)
            K.Log.Msg("Spawning " + requiredEntries.Count + " required graffiti...");
        foreach (var kvp in requiredEntries)
        {
            SpawnGraffiti(kvp.Key, kvp.Value);
        }

        // Spawn Any Other Entries, and respect MAX DAILY counts
        int spawnsCounter = _MaxGraffitis - requiredEntries.Count;
        // Required entries count against the limit: a limit of 5 with 3 required leaves 2 optional
        // spawns, while 3 required under a limit of 2 leaves none, though all 3 have already
        // spawned.
        if (_MaxGraffitis > 0 && spawnsCounter <= 0) return;

        if (_DebugLog)
            K.Log.Msg("Spawning random graffiti from " + possibleEntries.Count + " possible...");
        
        // Only one optional entry is drawn from each group.
        HashSet<string> drawnGroups = new HashSet<string>();
        while ((_MaxGraffitis <= 0 || spawnsCounter > 0) && possibleEntries.Count > 0)
        {
            var kvp = possibleEntries[0];
            possibleEntries.Remove(kvp);
            // A second entry from an already drawn group is dropped without using up the count,
            // and it is not reconsidered.
            if (!drawnGroups.Add(kvp.Key._Group)) continue;
            SpawnGraffiti(kvp.Key, kvp.Value);
            --spawnsCounter;
        }
    }
    //-----------------------------------------------------
    protected void SpawnGraffiti(CStreetGraffitiEntry inGraffiti, CStreetGraffitiEntry.CVariant inVariant)
    {
        // The location is popped before the template is looked up, so a missing template still
        // uses up the location and nothing appears there.
        GameObject location = PopLocation(inGraffiti._Location);
        GameObject prefab = GetTemplate(inGraffiti._Template);
        if (_DebugLog)
            Log("> Spawning Street Graffiti [" + inGraffiti._ID + "][" + inVariant._Text + "] at " + inGraffiti._Location + "/" + (location != null ? location.name : "NULL") +
                    ", variant " + inVariant._Text + " | prefab: " + ((prefab != null) ? prefab.name : "NULL"));

        if (location != null && prefab != null)
        {
            GameObject spawnedGO = GameObject.Instantiate(prefab);
            spawnedGO.transform.position = location.transform.position;
            spawnedGO.SetActive(true);
            spawnedGO.transform.parent = _SpawnedContainerGO.transform;

            TextMesh txtMesh = K.Unity.GetThisOrChildComponentRecursive<TextMesh>(spawnedGO, null);
            if (txtMesh)
            {
                string toShow = inVariant._Text;                
                
                if (_UseLocalizationCanvas)
                {
                    toShow = CTextPreparer.Get().PrepareNoLocalize(toShow);

                    // In other languages the UI child gets the translated text; if translation
                    // returns the same string as the source, the child is cleared, leaving only
                    // the text mesh to show it.
                    if (!HeadlinerEp2.CLocalizer.sInstance.IsEnglish())
                    {
                        Text txtUI = K.Unity.GetChildComponentRecursive<Text>(spawnedGO, "txtGraffitiLocalized");
                        if (txtUI)
                        {
                            txtUI.text = CTextPreparer.Get().Prepare(toShow, "Graffiti");
                            if (txtUI.text == toShow)
                                txtUI.text = string.Empty;
                        }
                        else
                            UnityEngine.Debug.LogError("CMStreetGraffitiManager::SpawnCanvas, template [" + prefab.name + "] does not have a UI.Text txtGraffitiLocalized child, won't be localized");
                    }
                }
                else
                    toShow = CTextPreparer.Get().Prepare(toShow, "Graffiti");

                // split into lines with the helper in case we have something long
                if (_MaxLineLength > 0 && toShow.Length > _MaxLineLength && !toShow.Contains("\n"))
                    toShow = K.Strings.SplitIntoLinesByWord(toShow, _MaxLineLength);

                // Text that already holds a line break is left as is; otherwise, with a limit of
                // 20, a 35-character string is split into lines by word before being shown.
                txtMesh.text = toShow;
            }
            else
                LogErrorOnce("Graffiti Template " + prefab.name + " doesn't have a text mesh!");
        }
        else
            LogErrorOnce("Got NULL Location or NULL prfab for Street Graffiti " + inGraffiti._ID + " at " + inGraffiti._Location);
    }
    //-----------------------------------------------------
    protected GameObject GetTemplate(string inID)
    {
        if (!string.IsNullOrEmpty(inID))
        {
            inID = inID.ToLower();
            for (int i = 0; i < _Templates.Count; i++)
            {
                // Matching ignores case; an empty or null ID skips the search, logs the error and
                // returns null.
                if (_Templates[i].name.ToLower() == inID)
                    return _Templates[i];
            }
        }

        LogErrorOnce("Failed to find Graffiti Template " + inID);
        return null;
    }
    //-----------------------------------------------------
    protected GameObject PopLocation(string inID)
    {
        if (_Locations.Count == 0)
            return null;

        int index = -1;
        if (!string.IsNullOrEmpty(inID))
        {
            inID = inID.ToLower();
            for (int i = 0; i < _Locations.Count; i++)
            {
                // The loop does not stop at a match, so with duplicate names the last one in the
                // list is taken.
                if (_Locations[i].name.ToLower() == inID)
                    index = i;
            }

            // An unknown name logs an error but still falls back to a random location below.
            if (index < 0)
                LogErrorOnce("Failed to find Graffiti Location " + inID);
        }

        if (index < 0)
            index = Random.Range(0, _Locations.Count);

        if (index < 0)
        {
            LogErrorOnce("Ran out of Graffiti Locations!");
            return null;
        }

        GameObject result = _Locations[index];
        // Removed so the same location is never given to two graffiti.
        _Locations.RemoveAt(index);
        return result;
    }
}

}

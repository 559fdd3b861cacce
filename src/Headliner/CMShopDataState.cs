/*
 * Tracks how many of each shop item has been bought in the current scenario, keyed by lowercased
 * item ID, and carries selected purchases across games through the ';'-separated _ShopData string
 * on CPersistentData. OnStartNewGame re-buys every ID stored there, and OnEndGame merges in
 * current purchases whose CMShopData entry is marked _SavePersistent; both do nothing unless the
 * CMShopData component on the scenario info has _SavePersistent set. Purchase, RemovePurchased and
 * the query methods lowercase the ID first, so IDs match regardless of case. In debug builds Awake
 * can pre-buy a configured list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Headliner
{
    public class CMShopDataState : CMScenarioDataStateBase
    {
        [System.Serializable]
        public class CPurchaseEntry
        {
            public string _ID;
            public int _Count = 1;
        }

        /// <summary>
        /// Keys are the lowercased ID; an entry stays here with a count of 0 after its items are
        /// removed.
        /// </summary>
        [SerializeField]
        protected Dictionary<string, CPurchaseEntry> _PurchasedItems = new Dictionary<string, CPurchaseEntry>();
        
        public bool _dbgPrebuyEnable;

        [Multiline]
        public string _dbgPrebuyList;
        // ----------------------------------

        public static CMShopDataState Get()
        {
            // Returns null when no scenario progress instance exists, so callers must check before
            // use.
            if (CMScenarioProgress.sInstance == null)
                return null; 
            return CMScenarioProgress.Get().GetComponent<CMShopDataState>();
        }

        public void Awake()
        {
            if (Globals.IsDebug())
            {
                // Reads DEBUG.ShopPreBuyList from config with the inspector list passed as its
                // default.
                _dbgPrebuyList = Globals.sCfg.GetStr("DEBUG.ShopPreBuyList", _dbgPrebuyList);

                if (_dbgPrebuyEnable && !string.IsNullOrEmpty(_dbgPrebuyList))
                {
                    // IDs may be separated by semicolons, commas, spaces or newlines; each token
                    // is bought once, so repeating an ID raises its count.
                    string[] vals = _dbgPrebuyList.Trim().Split(';', ',', ' ', '\n');
                    foreach(var s in vals)
                    {
                        Purchase(s.Trim());
                    }
                }
            }
        }

        public void OnStartNewGame()
        {
            try
            {
                if (CMScenarioInfo.sInstance == null)
                {
                    K.Log.Error("CMShopDataState::OnStartNewGame() has no ScnearioInfo");
                    return;
                }

                CMShopData sd = CMScenarioInfo.Get().GetComponent<CMShopData>();
                // Persistence is opt-in per scenario through the CMShopData flag.
                if (sd == null || !sd._SavePersistent)
                    return;


                if (CPersistentData.sInstance == null)
                {
                    return;
                }

                // Get save game preloaded items
                string vals = CPersistentData.Get()._ShopData;

                K.Log.Msg("ShopData Loading from Persistent Data: " + vals);

                if (string.IsNullOrEmpty(vals))
                {
                    return;
                }
 
                // Example: "Hat; boots;" yields "hat" and "boots", each bought once, and the empty
                // piece after the last ';' is skipped.
                List<string> pre = new List<string>(vals.Split(';'));

                // Preload all idnetifiers
                for (int i = 0; i < pre.Count; i++)
                {
                    var id = pre[i].ToLower().Trim();
                    if (!string.IsNullOrEmpty(id))
                    {
                        Purchase(id);
                    }
                }
            } catch (System.Exception e)
            {
                // An exception stops the loop, so IDs after the failing one are not bought.
                K.Log.Error("CMShopDataState::OnStartNewGame() exception: " + e.ToString() + " \n " + e.StackTrace);
            }
        }


        public void OnEndGame()
        {
            try
            {
                if (CMScenarioInfo.sInstance == null)
                {
                    K.Log.Error("CMShopDataState::OnEndGame() has no ScnearioInfo");
                    return;
                }

                // See if we're meant to persist
                CMShopData sd = CMScenarioInfo.Get().GetComponent<CMShopData>();

                if (sd == null || !sd._SavePersistent)
                {
                    return;
                }


                K.Log.Msg("ShopData Saving to Persistent Data...");

                // Preserve current items
                string vals = CPersistentData.Get()._ShopData;

                // Starts from the IDs already saved so they are kept; the merge only adds IDs and
                // never removes one, even if its count is now 0.
                List<string> save = new List<string>();

                // Build all normalized vals
                if (!string.IsNullOrEmpty(vals))
                {
                    save.AddRange(vals.Split(';'));
                }

                // Force lower and trim ids
                for (int i = 0; i < save.Count; i++)
                {
                    save[i] = save[i].ToLower().Trim();
                }

                // Find all and add to preserve when done
                foreach (var kvp in _PurchasedItems)
                {
                    var e = kvp.Value;
                    var eid = e._ID.ToLower().Trim();

                    // Only items still held and not yet listed are considered, which keeps the
                    // saved list free of new duplicates.
                    if (e._Count <= 0)
                        continue;

                    if (save.Contains(eid))
                        continue;

                    // Each item also needs a CMShopData entry marked _SavePersistent: with "hat"
                    // saved, "boots" bought from a persistent entry and "gem" from a
                    // non-persistent one, the result is "hat;boots".
                    var se = sd.GetEntryByID(eid);
                    if (se != null && se._SavePersistent)
                    {
                        if (e._Count > 0)
                        {
                            save.Add(eid);
                        }
                    }
                }

                // Write back
                if (save.Count > 0 && CPersistentData.sInstance != null)
                {
                    // Nothing is written when the merged list is empty, leaving the stored string
                    // as it was.
                    CPersistentData.Get()._ShopData = string.Join(";", save.ToArray());
                    K.Log.Msg("> Saved [" + save.Count + "] items to persistent: " + CPersistentData.Get()._ShopData);
                }
            }
            catch (System.Exception e)
            {
                K.Log.Error("CMShopDataState::OnGameEnd() exception: " + e.ToString() + " \n " + e.StackTrace);
            }
        }

        //---------------------------------------------------

        public override string GetStateLogString()
        {
            // One tab-indented "id: count" line per item, joined by newlines without a trailing
            // one.
            string ret = string.Empty;
            foreach(var ie in _PurchasedItems.Values)
            {
                if (!string.IsNullOrEmpty(ret))
                    ret += "\n";
                ret += "\t" + ie._ID + ": " + ie._Count;
            }
            return ret; 
        }

        /// <summary>
        /// Returns 0 for an ID never bought, otherwise the stored count, which may itself be 0.
        /// </summary>
        public int GetPurchasedCount(string inID)
        {
            inID = inID.ToLower();
            if (_PurchasedItems.ContainsKey(inID))
            {
                return _PurchasedItems[inID]._Count;
            }
            return 0;
        }

        public bool HasPurchased(string inID)
        {
            inID = inID.ToLower();
            // An entry reduced to 0 by RemovePurchased counts as not purchased.
            return _PurchasedItems.ContainsKey(inID) && (_PurchasedItems[inID]._Count > 0);
        }

        /// <summary>
        /// Creates the entry on first purchase and adds inCount afterwards; buying "Hat" twice
        /// leaves "hat" at 2.
        /// </summary>
        public void Purchase(string inID, int inCount = 1)
        {
            inID = inID.ToLower();

            if (_PurchasedItems.ContainsKey(inID))
            {
                _PurchasedItems[inID]._Count += inCount;
            }
            else
            {
                CPurchaseEntry pe = new CPurchaseEntry();
                pe._ID = inID;
                pe._Count = inCount;
                _PurchasedItems.Add(inID, pe);
            }
            
            K.Log.Msg("Shop Bought: " + inID + " [x" + inCount + "]");
        }

        public void RemovePurchased(string inID, int inCount = 1)
        {
            inID = inID.ToLower();

            if (_PurchasedItems.ContainsKey(inID))
            {
                // Removing more than is held logs an error and clamps to 0 instead of going
                // negative: with 2 held, removing 3 leaves 0.
                if (_PurchasedItems[inID]._Count < inCount)
                {
                    K.Log.Error("CMShopDataState: Trying to remove " + inCount + " purchased item, but we only have " + _PurchasedItems[inID]._Count + " purchased.");
                    _PurchasedItems[inID]._Count = 0;
                }
                else
                    _PurchasedItems[inID]._Count -= inCount;
            }
            else
            {
                // Removing an unknown ID only logs; no entry is created.
                K.Log.Error("CMShopDataState: Trying to remove purchased item [" + inID + "], but we haven't purchased it!");
            }
        }
    }
}

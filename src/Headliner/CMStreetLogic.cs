using System.Collections.Generic;
using UnityEngine;

using K;
using Fungus;
using Sirenix.OdinInspector;

using Headliner.AI;
using Headliner.Audio;

namespace Headliner
{
    /// <summary>
    /// The main scene logic component gameplay for combat/flavor/etc
    /// </summary>
    public class CMStreetLogic : CMSceneLogic
    {
        /// <summary>
        /// Payload handed to every crime receiver; one instance is shared by all receivers of a
        /// single crime.
        /// </summary>
        public class CCrimeInfo
        {
            public Vector3      _Location;
            public GameObject   _Criminal;
        }


        // -----------------------------------------------------------
        // Static
        // -----------------------------------------------------------
        /// <summary>
        /// Statically grab our singleton
        /// </summary>
        public static CMStreetLogic Get()
        {
            // Returns null both before any scene logic exists and when the active scene logic is
            // not a street logic.
            if (sInstance == null)
                return null;
            return (sInstance as CMStreetLogic);
        }

        protected GameObject                _PlayerGO;
        /// <summary>
        /// Throws if no street logic exists, since Get() returns null and is dereferenced without a
        /// check.
        /// </summary>
        public static GameObject            PlayerGO { get { return Get()._PlayerGO; } }
        protected bool                      _BlockPlayerInputCutscene;

        [Header("World")]
        public GameObject                   _WorldBoundLeft;
        public GameObject                   _WorldBoundRight;

        [Header("Player")]
        public GameObject                   _wpDebugPlayerSpawn;

        public AudioClip[]                  _CrimeMusic;

        public float                        _EntityActionablePlayerDistance     = 50.0f;

        [Header("Combat")]
        public List<CFaction>               _Factions                           = new List<CFaction>();
        [MultilineAttribute]
        public string                       _FactionAttackability               = string.Empty;

        [Header("Panic")]
        public float                        _PanicDuration                      = 60.0f;
        public float                        _PanicStartRange                    = 15.0f;        // Any NPCs within this range of a panic event will also panic
        public float                        _PanicRunawayDistance               = 15.0f;
        protected float                     _LastPanicStartTime                 = -1.0f;

        [Header("Crime")]
        public bool                         _CrimeChangeMusic                   = true;
        // Receivers
        protected List<ICrimeCommitedMessageReceiver>       _CrimeReceivers     = new List<ICrimeCommitedMessageReceiver>();

        [Header("Police Investigation")]
        public string                       _PoliceInvestigateDialogueTTID      = "D_PoliceInvestigates";
        public float                        _PoliceInvestigateRadius            = 50.0f;


        /// <summary>
        /// Allows us to globally toggle whether or not the player can control the avatar in the current cutscene (async block)
        /// </summary>
        public void ToggleBlockPlayerInputCutscene(bool inIsIt)
        {
            _BlockPlayerInputCutscene = inIsIt;
        }

        /// <summary>
        /// Grab a faction by ID
        /// </summary>
        public CFaction GetFaction(string inID)
        {
            // Match is case-insensitive, so "Police" and "police" find the same faction; the first
            // match in list order wins.
            inID = inID.ToLower();
            foreach (var lCF in _Factions)
            {
                if (lCF._ID.ToLower() == inID)
                {
                    return lCF;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true if faction A is precribed to fight faction B in the attackabaility string
        /// </summary>
        public bool CanFactionAttackFaction(string inA, string inB)
        {
            // Sanity
            CFaction lfA = GetFaction(inA);
            // Both factions must exist and be able to fight; otherwise the result is false before
            // the table is read.
            CFaction lfB = GetFaction(inB);
            if (lfA == null || lfB == null)
            {
                Log.Error("CanFactionsFight called for undefined factions: " + inA + ", " + inB);
                return false;
            }
            // Check if any of the factions are enabled
            if (!lfA._CanFight || !lfB._CanFight)
                return false;

            // Now find the A => B string in the attackability
            bool lFound = false;
            // The table holds one "A B" pair per line and is directional: "gang police" lets gang
            // attack police, but not police attack gang.
            string[] lPairs = _FactionAttackability.Split('\n');
            foreach (var lPair in lPairs)
            {
                // Check length
                string[] lSplit = lPair.Split(' ');
                // Split is on single spaces, so lines with extra spaces, tabs or more than two
                // words are skipped rather than trimmed into a match.
                if (lSplit.Length != 2)
                    continue;
                // Check values
                if ((lSplit[0].Trim().ToLower() == inA.ToLower()) && (lSplit[1].Trim().ToLower() == inB.ToLower()))
                {
                    lFound = true;
                    break;
                }
            }
            return lFound;
        }

        public Vector3 WorldBoundLeft()
        {
            // A missing bound marker yields the world origin, not an open edge.
            return _WorldBoundLeft ? _WorldBoundLeft.transform.position : Vector3.zero;
        }

        public Vector3 WorldBoundRight()
        {
            return _WorldBoundRight ? _WorldBoundRight.transform.position : Vector3.zero;
        }

        // Overrides
        public override void Awake()
        {
            base.Awake();

            // GetPlayer
            _PlayerGO = GameObject.FindGameObjectWithTag("Player");

            // Cached attacker data from a previous scene is dropped here, before any street entity
            // can read it.
            CMStreetCompAttacker.ClearCachedPossibleAttackers();
        }

        public override void Start()
        {
            base.Start();
            _IsReady = true;

            // The config value overrides the inspector value, and the inspector value is only the
            // fallback.
            _EntityActionablePlayerDistance = Globals.sCfg.GetFloat("STREET.EntityActionablePlayerDistance", _EntityActionablePlayerDistance);

            Log.Msg("Street Logic RAEDY");
        }

        public override void OnGameUpdate()
        {
            base.OnGameUpdate();
        }

        /// <summary>
        /// Returns true if the player can control thier avatar (i.e.) we're not in cutscene
        /// </summary>
        /// <returns>true if we can control the player's avatar</returns>
        public bool CanPlayerControlAvatar()
        {
            // All three conditions must hold; a running Fungus flowchart, a pending frame block or
            // a cutscene block each stops player input.
            return (!CMFungusFlowchartController.IsFungusPlaying()) && (_BlockPlayerInputFrameCounter < 0) && (!_BlockPlayerInputCutscene);
        }

        /// <summary>
        /// Callback for when the player reaches the end of a stage
        /// </summary>
        public void OnPlayerReachEnd()
        {
            Log.Msg("Street End reached!");
            // Fade out and then move to next
            FadeOutAndTransitionToNext();
        }

        /// <summary>
        /// Teleport the player to a game object
        /// </summary>
        /// <param name="inObj">the object to teleport to</param>
        public void TeleportPlayerTo(GameObject inObj)
        {
            TeleportPlayerTo(inObj.transform.position);
        }

        /// <summary>
        /// Teleport the player to a spot
        /// </summary>
        /// <param name="inLoc">the loc to teleport to</param>
        public void TeleportPlayerTo(Vector3 inLoc)
        {
            // Only a null check; unlike the other helpers this does nothing when no player exists.
            if (PlayerGO)
            {
                _PlayerGO.transform.position = inLoc;
                // Teleport with agent
                UnityEngine.AI.NavMeshAgent lNAgent = _PlayerGO.GetComponent<UnityEngine.AI.NavMeshAgent>();
                if (lNAgent)
                {
                    // The agent is switched off and on so it picks up the new position instead of
                    // pulling the player back to its old one.
                    lNAgent.enabled = false;
                    lNAgent.enabled = true;
                }
            }
        }

        /// <summary>
        /// Grab a vector from my position to the player's position
        /// </summary>
        /// <param name="inPos">my current position</param>
        /// <param name="inNormalize">true to normalize</param>
        /// <returns>the vector from my position to the player's</returns>
        public Vector3 VecToPlayer(Vector3 inPos, bool inNormalize = false)
        {
            // If we do not have the player, it's all xero
            if (PlayerGO == null)
                return Vector3.zero;

            // With no player all distance helpers return zero, so every entity counts as within
            // actionable distance.
            Vector3 lVec = (PlayerGO.transform.position - inPos);
            if (inNormalize)
                lVec.Normalize();

            return lVec;
        }


        public Vector3 VecToPlayer(GameObject inGameObject, bool inNormalize = false)
        {
            return VecToPlayer(inGameObject.transform.position, inNormalize);
        }


        public float VecXToPlayer(GameObject inGameObject)
        {
            return VecToPlayer(inGameObject, false).x;
        }

        public float DistanceToPlayer(GameObject inGameObject)
        {
            return VecToPlayer(inGameObject, false).magnitude;
        }

        public float DistanceXToPlayer(GameObject inGameObject)
        {
            return Mathf.Abs(VecToPlayer(inGameObject, false).x);
        }

        public float DistanceXToPlayer(Vector3 inPos)
        {
            return Mathf.Abs(VecToPlayer(inPos, false).x);
        }

        public bool IsEntityWithinActionableDistance(GameObject inGO)
        {
            // Only the horizontal gap counts; height and depth are ignored on the side-scrolling
            // street.
            return DistanceXToPlayer(inGO) <= _EntityActionablePlayerDistance;
        }

        // ----------------------------------------------------------------------
        // Panic
        // ----------------------------------------------------------------------
        public void PanicStart(Vector3 inSourcePos)
        {
            float lPanicDuration = Globals.sCfg.GetFloat("STREET.PanicDuration", _PanicDuration);
            PanicStart(inSourcePos, lPanicDuration);
        }

        public void PanicStart(Vector3 inSourcePos, float inDuration)
        {
            // Check time limit
            if ((SceneTime - _LastPanicStartTime) < 0.5f)
                return;

            // Save the time it started
            _LastPanicStartTime = SceneTime;

            Log.Msg("Street Panic Started at: " + inSourcePos.ToString() + " for " + inDuration + "s");
            if (!Globals.sCfg.GetBool("STREET.PanicEnable", true))
            {
                Log.Msg("SKIPPED due to config override");
                return;
            }

            float lRunawayDist = Globals.sCfg.GetFloat("STREET.PanicRunawayDistance", _PanicRunawayDistance);
            float lSearchDist = Globals.sCfg.GetFloat("STREET.PanicStartRange", _PanicStartRange);
            // Squared so the comparison can use sqrMagnitude; a 15 range becomes 225.
            lSearchDist *= lSearchDist; // Sqr mag
            CMStreetNPC[] lNPCs = FindObjectsOfType<CMStreetNPC>();
            foreach (var lNPC in lNPCs)
            {
                // Strictly inside the range; an NPC exactly at the range edge does not panic.
                if ((lNPC.transform.position - inSourcePos).sqrMagnitude < lSearchDist)
                    lNPC.PanicStart(inSourcePos, inDuration, lRunawayDist);
            }
        }

        // ----------------------------------------------------------------------
        // Crime
        // ----------------------------------------------------------------------
        public interface ICrimeCommitedMessageReceiver
        {
            /// <summary>
            /// Call back for when a crime is commited somewhere in the level
            /// </summary>
            void MsgCrimeCommited(CMStreetLogic.CCrimeInfo inCrimeInfo);

            /// <summary>
            /// Get the underlying game object
            /// </summary>
            GameObject CrimeReceiver_GameObject();
        }

        /// <summary>
        /// Add a new crime commit receiver
        /// </summary>
        public void RegisterCrimeReceiver(ICrimeCommitedMessageReceiver inReceiver)
        {
            // A receiver is held at most once, so it gets each crime only once.
            if (!_CrimeReceivers.Contains(inReceiver))
                _CrimeReceivers.Add(inReceiver);
        }

        /// <summary>
        /// Remove a crime commit receiver
        /// </summary>
        public void RemoveCrimeReceiver(ICrimeCommitedMessageReceiver inReceiver)
        {
            _CrimeReceivers.Remove(inReceiver);
        }

        /// <summary>
        /// Callback from those that have commited crimes (essentially a message sent out to all crime receivers/police)
        /// </summary>
        /// <param name="inLocation">the location the crime was witnessed at</param>
        /// <param name="inCriminal">The criminal aggressor (can be null)</param>
        public void OnCrimeCommited(Vector3 inLocation, GameObject inCriminal)
        {
            // A null criminal is allowed and is only reported by name in this log.
            Log.Msg("Street Crime Commited by " + ((inCriminal ? inCriminal.name : "NULL at ")) + inLocation.ToString());
            if (!Globals.sCfg.GetBool("STREET.CrimeCommittedMessageEnable", true))
            {
                Log.Msg("SKIPPED due to config override");
                return;
            }

            // Change the Music
            if (_CrimeChangeMusic && (_CrimeMusic != null) && (_CrimeMusic.Length > 0))
            {
                // The upper bound of Random.Range is exclusive for ints, so any clip index
                // 0..Length-1 can be chosen.
                CMSceneMusicController.ChangeMusic(_CrimeMusic[UnityEngine.Random.Range(0, _CrimeMusic.Length)]);
            }

            // re-package the message and dump it out
            var lCrimeMessage = new CMStreetLogic.CCrimeInfo();
            lCrimeMessage._Location = inLocation;
            lCrimeMessage._Criminal = inCriminal;
            // A receiver that removes itself inside its callback changes this list while it is
            // being iterated, which throws.
            foreach (var lCrimListener in _CrimeReceivers)
            {
                // Receivers on destroyed or inactive objects stay registered but get no message.
                if ((lCrimListener.CrimeReceiver_GameObject() != null) && lCrimListener.CrimeReceiver_GameObject().activeInHierarchy)
                {
                    lCrimListener.MsgCrimeCommited(lCrimeMessage);
                }
            }
        }


        // ----------------------------------------------------------------------
        // Police Investigations
        // ----------------------------------------------------------------------
        /// <summary>
        /// Summons the nearest officer to investigate a location, also checks against radius
        /// </summary>
        /// <param name="inSourcePos">the position of the disturbance</param>
        /// <param name="inRadius">the radius that allows npcs to hear events</param>
        public void SummonPoliceToInvestigate_ForCutscene(Vector3 inSourcePos, float inRadius = -1.0f, bool inTellPlayerOff = true)
        {
            Log.Msg("Street Summoning Police at: " + inSourcePos.ToString() + " in radius " + inRadius + "s");
            if (!Globals.sCfg.GetBool("STREET.SummonPoliceEnable", true))
            {
                Log.Msg("SKIPPED due to config override");
                return;
            }
            // The default of -1 is a sentinel that means the config or inspector radius should be
            // used.
            if (inRadius == -1.0f)
                inRadius = Globals.sCfg.GetFloat("STREET.NPCInvestigateRadius", _PoliceInvestigateRadius);
            // Sqr mag
            inRadius *= inRadius;

            CMStreetNPC lClosestOfficer = null;
            float lOClosestOfficerBestDist = -1.0f;
            CMStreetNPC[] lNPCs = FindObjectsOfType<CMStreetNPC>();
            foreach (var lNPC in lNPCs)
            {
                // Check if radius allows it
                Vector3 lVec = (lNPC.transform.position - inSourcePos);
                if (lVec.sqrMagnitude < inRadius)
                {
                    // Check if they respond to police
                    var lBrain = lNPC.GetComponent<CMStreetCompBrain_Police>();
                    // Police with investigation turned off are skipped. NPCs with no police brain
                    // still go on to the investigate check.
                    if (lBrain && (!lBrain._InvestigateCrime))
                        continue;
                    // The page to investigate (if able)
                    var lInvestigatePage = lNPC.GetComponent<CMStreetAI_CS_Investigate>();
                    if (lInvestigatePage && lNPC.MyBrain.CanBeInterrupted() && (!lInvestigatePage._DisableInvestiagtion))
                    {
                        // The state is changed before the investigation point is set, so the new
                        // state has no point yet while it is entered.
                        lNPC.MyBrain.ChangeState(lInvestigatePage);
                        lInvestigatePage.SetInvestigationPoint(inSourcePos, -1.0f);

                        // Track the closest guy (doesn't matter if an upsdater)
                        var lDialoguer = lNPC.GetComponent<CMStreetCompDialoguer>();
                        if ((lDialoguer != null) && lDialoguer._CanChatter && !lDialoguer.IsPlayingDialogue())
                        {
                            // The distance is measured to the player, not to the disturbance, so
                            // the officer nearest the player does the speaking.
                            float lDist = (CMStreetLogic.PlayerGO.transform.position - lNPC.gameObject.transform.position).sqrMagnitude;
                            if ((lClosestOfficer == null) || (lDist < lOClosestOfficerBestDist))
                            {
                                lClosestOfficer = lNPC;
                                lOClosestOfficerBestDist = lDist;
                            }
                        }
                    }
                }
            }

            // Chatter about going in
            if (inTellPlayerOff)
            {
                string[] lInvestigateLines = CTextTable.GetBrokenByLine(_PoliceInvestigateDialogueTTID);
                if ((lInvestigateLines != null) && (lInvestigateLines.Length > 0) && lClosestOfficer)
                {
                    string lLine = lInvestigateLines[UnityEngine.Random.Range(0, lInvestigateLines.Length)];
                    CMStreetChatterDialogue.SpawnDialogue(new string[] { lLine }, lClosestOfficer.gameObject);
                }
            }
        }
    }
}

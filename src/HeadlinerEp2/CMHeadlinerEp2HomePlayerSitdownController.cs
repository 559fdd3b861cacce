/*
 * Runs a scripted sit-down for the player: walk to a waypoint, turn and play a sit animation,
 * slide onto the seat, wait for any key, stand, slide back, then walk to where the player started.
 * StartSittingDown begins the sequence and takes control from the player's AI brain and input.
 * OnGameUpdate advances through EStage, timing each stage from the last ChangeStage, and
 * FinalizeSitting hands control back. OnGameStart must run before StartSittingDown, because it
 * caches the player components that every stage uses.
 */
using K;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

#pragma warning disable 219
#pragma warning disable 1570

namespace HeadlinerEp2
{
    public class CMHeadlinerEp2HomePlayerSitdownController : Headliner.CMBaseBehaviour
    {
        /// <summary>
        /// Stages run in declaration order after Untriggered; FinalizeSitting returns WalkingBack
        /// to Untriggered, which allows another sit-down.
        /// </summary>
        public enum EStage
        {
            Untriggered = 0,
            WalkingTo,
            SittingDown,
            Sitting,
            StandingUp,
            WalkingBack,
        }

        public GameObject _SitDownTarget;
        public GameObject _PreSitWaypoint;
        public string _SittingSayTextID;
        public bool _DebugLog;

        #region Locals
        protected GameObject _PlayerGO;
        protected Headliner.CMStreetNPC _PlayerNPC;
        protected Headliner.AI.CMStreetCompAIBrain _PlayerBrain;
        protected NavMeshAgent _PlayerNMA;
        protected Rigidbody _PlayerRB;
        protected Animator _PlayerAnimator;
        protected Collider _PlayerColldier;

        protected Vector3 _PlayerStartPos;
        protected EStage _Stage;
        protected float _StageStartTime;
        #endregion

        [Header("Animations")]
        public List<string> _SitDownAnims = new List<string>();
        public float _AnimCrossFadeTime = 0.1f;

        [Header("Durations")]
        public float _SnapDuration = 0.3f;
        public float _SitDownDuration = 1.0f;
        public float _StandUpDuration = 1.0f;

        /// <summary>
        /// Overwritten in StartSittingDown from the waypoint-to-seat distance, and used for the
        /// slides in both Sitting and StandingUp.
        /// </summary>
        protected float _SnapSpeed = 0.5f; //Used for snapping player from walk pos to sitdowpos
        /// <summary>
        /// Radians per second for the turn in SittingDown, recomputed each time the waypoint is
        /// reached.
        /// </summary>
        protected float _AngularSpeed = 5.0f;

        [Header("When Sitting...")]
        public float _SittingDelayBeforeCanStandUp = 1.0f;
        public bool _SittingSayEnabled = true;
        public float _SittingSayDelay = 1.0f; //after seated in, until they say whatever repl/

        protected float _StartTime = -1;

        public override void Awake()
        {
            if (_SitDownTarget)
            {
                _SitDownTarget.SetActive(false);
            }

            if (_PreSitWaypoint)
            {
                _PreSitWaypoint.SetActive(false);
            }
            else
            {
                // Without a waypoint the player walks straight to the seat; the snap distance is
                // then zero, so _SnapSpeed becomes zero and the slides do not move them.
                _PreSitWaypoint = _SitDownTarget;
            }

        }

        public override void OnGameStart()
        {
            base.OnGameStart();

            _StartTime = Headliner.CMSceneLogic.Get().SceneTime;

            _PlayerGO = Headliner.CMStreetLogic.PlayerGO;
            _PlayerNPC = _PlayerGO.GetComponent<Headliner.CMStreetNPC>();
            _PlayerBrain = _PlayerGO.GetComponent<Headliner.AI.CMStreetCompAIBrain>();
            _PlayerNMA = _PlayerGO.GetComponent<NavMeshAgent>();
            _PlayerRB = _PlayerGO.GetComponent<Rigidbody>();
            _PlayerAnimator = _PlayerGO.GetComponent<Animator>();
            _PlayerColldier = _PlayerGO.GetComponent<Collider>();

        }

        protected void ChangeStage(EStage inStage)
        {
            _Stage = inStage;
            // Resets the clock that every duration check in OnGameUpdate measures from.
            _StageStartTime = Headliner.CMSceneLogic.Get().SceneTime;
        }
        public override void OnGameUpdate()
        {
            base.OnGameUpdate();

            float currentStageSceneTime = Headliner.CMSceneLogic.Get().SceneTime - _StageStartTime;
            float deltaTime = Headliner.CMSceneLogic.Get().SceneTimeDelta;

            if (_Stage == EStage.WalkingTo)
            {
                _PlayerNPC.WalkTo(_PreSitWaypoint.transform.position, false);
                if (_PlayerNPC.WalkReachedDestination())
                {
                    var angle = Vector3.Angle(_SitDownTarget.transform.right, _PlayerGO.transform.forward);

                    // Spreads the turn over _SitDownDuration: a 90 degree gap with a 1 second
                    // duration gives about 1.57 radians per second.
                    _AngularSpeed = Mathf.Deg2Rad * angle / _SitDownDuration;

                    _PlayerAnimator.CrossFade(Utils.ArrayRandomElement(_SitDownAnims), 0.01f);
                    _PlayerAnimator.SetBool("IsSitting", true);

                    ChangeStage(EStage.SittingDown);
                }
            }
            else if (_Stage == EStage.SittingDown)
            {
                // The NavMeshAgent stays off through sitting and standing while those stages move
                // the transform directly; StandingUp turns it back on before the walk resumes.
                _PlayerNMA.enabled = false;
                _PlayerNPC.RotateToMatchTransform(_SitDownTarget.transform, _AngularSpeed);

                if (currentStageSceneTime > _SitDownDuration)
                {
                    ChangeStage(EStage.Sitting);
                }

            }
            else if (_Stage == EStage.Sitting)
            {
                Vector3 dirToTarget = (_SitDownTarget.transform.position - _PlayerGO.transform.position);
                dirToTarget.y = 0;

                // Only the horizontal gap counts, and sliding stops within 0.1 units rather than
                // stepping back and forth across the exact point.
                if (dirToTarget.magnitude >= 0.1f)
                {
                    dirToTarget.Normalize();
                    _PlayerGO.transform.position += dirToTarget * _SnapSpeed * deltaTime;
                }

                // Because of _SittingDelayBeforeCanStandUp, a key press right after sitting does
                // not stand the player straight back up.
                if (currentStageSceneTime > _SittingDelayBeforeCanStandUp && Headliner.Inputter.IsAnyKey())
                {
                    _PlayerAnimator.SetBool("IsSitting", false);
                    ChangeStage(EStage.StandingUp);

                }

                if (_SittingSayEnabled && currentStageSceneTime > _SittingSayDelay)
                {
                    // Cleared before speaking and never set back, so the line is said at most once
                    // for this component, even over later sit-downs.
                    _SittingSayEnabled = false;

                    string text = Utils.ArrayRandomElement(Headliner.CTextTable.GetBrokenByLine(_SittingSayTextID));
                    text = CMHeadlinerEp2TextPreparer.Get().Prepare(text, "couch");

                    Headliner.CMStreetChatterDialogue.SpawnAndStartDialogue(text, _PlayerGO, _PlayerGO.GetComponent<Headliner.CMStreetCompDialoguer>()._SpeechBubblePrefab);
                }
            }
            else if (_Stage == EStage.StandingUp)
            {
                Vector3 dirToTarget = (_PreSitWaypoint.transform.position - _PlayerGO.transform.position);
                dirToTarget.y = 0;

                if (dirToTarget.magnitude >= 0.1f)
                {
                    dirToTarget.Normalize();
                    _PlayerGO.transform.position += dirToTarget * _SnapSpeed * deltaTime;
                }

                if (currentStageSceneTime > _StandUpDuration)
                {
                    // Re-enabled before WalkingBack calls WalkTo again.
                    _PlayerNMA.enabled = true;
                    _PlayerNPC.AnimSetDefaultState(0.01f);

                    ChangeStage(EStage.WalkingBack);
                }
            }
            else if (_Stage == EStage.WalkingBack)
            {
                _PlayerNPC.WalkTo(_PlayerStartPos, false);
                if (_PlayerNPC.WalkReachedDestination())
                {
                    FinalizeSitting();
                }

            }

        }

        public void StartSittingDown()
        {
            // Ignored while a sequence is running, so repeated triggers cannot restart it midway.
            if (_Stage != EStage.Untriggered)
            {
                return;
            }

            _PlayerStartPos = _PlayerGO.transform.position;

            Vector3 dirToTarget = (_SitDownTarget.transform.position - _PreSitWaypoint.transform.position);
            // Sets the slide speed so the waypoint-to-seat gap takes about _SnapDuration to cross:
            // 0.6 units over 0.3 seconds gives 2 units per second.
            _SnapSpeed = dirToTarget.magnitude / _SnapDuration;

            // Puts the brain in a cutscene-controlled state that cannot be interrupted but leaves
            // the NavMeshAgent running for the walk to the waypoint.
            var brainState = _PlayerBrain.ChangeAndAddState<Headliner.AI.CMStreetAI_CutSceneControlled>();
            brainState._CanBeInterrupted = false;
            brainState._DisableNavMeshAgent = false;
            brainState._StopNavMeshAgent = false;

            _PlayerNPC._AutoUpdateAnimator = true;
            // The collider stays off for the whole sequence and is restored in FinalizeSitting.
            _PlayerColldier.enabled = false;

            Headliner.CMStreetLogic.Get().ToggleBlockPlayerInputCutscene(true);

            //start motion
            ChangeStage(EStage.WalkingTo);
        }

        protected void FinalizeSitting()
        {
            _Stage = EStage.Untriggered;

            // Places the player exactly at the recorded start position before the brain and input
            // are handed back.
            _PlayerGO.transform.position = _PlayerStartPos;
            _PlayerColldier.enabled = true;
            _PlayerNPC._AutoUpdateAnimator = false;

            _PlayerGO.GetComponent<Headliner.AI.CMStreetAI_Player>()._NeedsToSetDefaultAnimOnEnter = false;

            // Clearing the brain state and unblocking input come last, undoing what
            // StartSittingDown set up.
            _PlayerBrain.ChangeState(null);
            Headliner.CMStreetLogic.Get().ToggleBlockPlayerInputCutscene(false);
        }

    }
}

/*
 * Makes an NPC flee sideways along the x axis from a panic source, wander around a rally point,
 * play a random panic animation and scream at intervals until an optional timer runs out.
 * SetPanicSource fixes the rally point and the duration, and it is meant to be called around
 * entry, because OnUpdate reads both. OnEnter silences dialogue and speaker loops and takes over
 * the animator from the NPC, and OnExit hands it back. Destinations are re-picked by
 * SetNewRandomDestination each time the agent has arrived and stopped.
 */
using UnityEngine;
using UnityEngine.AI;


namespace Headliner.AI
{
    public class CMStreetAI_Panic : CMStreetAI_Base
    {
        [Header("Movement & Animation")]

        public float _SpeedMul = 1.5f;
        /// <summary>
        /// The multipliers apply to the NPC's own run speed and run angular speed, so 1.5 on a run
        /// speed of 4 gives an agent speed of 6.
        /// </summary>
        public float _AngularSpeedMul = 3f;

        public float _RunawayDistance = 25f;

        /// <summary>
        /// OnEnter picks one of these names at random, so the array needs at least one entry.
        /// </summary>
        public string[] _PanicAnimNames;

        [Header("Barks")]

        public float _BarkDelay = 5.0f;
        public string _BarkClipGroup = "scream";


       
        protected NavMeshAgent _myNavMeshAgent;
        protected Animator _myAnimator;
        protected CMStreetCompNPCSpeaker _mySpeaker;
        protected CMStreetCompDialoguer _myDialoguer;

        /// <summary>
        /// Starts at -1, so the first bark is due on the first update where scene time is past -1.
        /// </summary>
        protected float _NextBarkTime = -1f;

        protected Vector3 _RallyPoint;
        /// <summary>
        /// While zero or above, it counts down and ends the state; a negative value never expires.
        /// </summary>
        protected float _PanicTimer;

        public override void OnInitialize()
        {
            base.OnInitialize();

            _myAnimator = GetComponent<Animator>();
            _myNavMeshAgent = GetComponent<NavMeshAgent>();
            _mySpeaker = GetComponent<CMStreetCompNPCSpeaker>();
            _myDialoguer = GetComponent<CMStreetCompDialoguer>();
        }



        public override void OnEnter()
        {
            base.OnEnter();

            // OnUpdate drives the animator parameters itself while this state runs.
            _myNPC._AutoUpdateAnimator = false;

            _myNavMeshAgent.ResetPath();
            _myNavMeshAgent.isStopped = true;

            _myNavMeshAgent.speed = _myNPC._RunSpeed * _SpeedMul;
            _myNavMeshAgent.angularSpeed = _myNPC._RunAngularSpeed * _AngularSpeedMul;

            if (_myAnimator)
            {
                // Random.Range with integers excludes the upper bound, so any index from 0 to
                // Length-1 can be picked.
                string randomAnimName = _PanicAnimNames[Random.Range(0, _PanicAnimNames.Length)];
                _myAnimator.CrossFade(randomAnimName, 0.1f);
            }
            
            if (_myDialoguer)
            {
                _myDialoguer._CanChatter = false;
                _myDialoguer.StopDialogue();
            }

            if (_mySpeaker)
            {
                _mySpeaker.StopLoop();
            }
        }

        public void SetPanicSource(Vector3 inPos, float inDuration = -1)
        {
            // The default of -1 leaves the panic running until another state replaces it.
            _PanicTimer = inDuration;

            // Mathf.Sign returns 1 for zero, so a source at the same x sends the NPC to the right.
            float sign = Mathf.Sign(gameObject.transform.position.x - inPos.x);

            // Example: NPC at x=10, source at x=14, sign -1, rally point at x=-15 with the default
            // distance of 25.
            _RallyPoint = transform.position + Vector3.right * sign * _RunawayDistance;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // A timer of exactly 0 still counts down, goes negative, and ends the state on that
            // update.
            if(_PanicTimer >= 0)
            {
                _PanicTimer -= CMSceneLogic.Get().SceneTimeDelta;

                if(_PanicTimer <= 0)
                {
                    _myBrain.ChangeState(null);
                    return;
                }
            }

            // The timeout above is checked before this sleep test, so a sleeping NPC still leaves
            // panic on time.
            if (_myNPC.ShouldNPCLogicSleep())
            {
                return;
            }

            if (!_myNavMeshAgent.pathPending)
            {
                if (_myNavMeshAgent.remainingDistance <= _myNavMeshAgent.stoppingDistance)
                {
                    // A new destination is picked only when no path is pending, the agent is
                    // within stopping distance, and it either has no path or is not moving.
                    if (!_myNavMeshAgent.hasPath || _myNavMeshAgent.velocity.sqrMagnitude == 0f)
                    {
                        SetNewRandomDestination();
                    }
                }
            }

            if (_myAnimator)
            {
                // Update anim values
                _myAnimator.SetFloat("Forward", _myNavMeshAgent.velocity.magnitude / _myNavMeshAgent.speed, 0.1f, Time.deltaTime);
                // Forward is the agent's current speed divided by its set speed, so it rises
                // toward 1 at full run.
                _myAnimator.SetFloat("Turn", 0f, 0.1f, Time.deltaTime);
                _myAnimator.SetBool("Crouch", false);
                _myAnimator.SetBool("OnGround", true);
            }

            if(_mySpeaker && CMSceneLogic.Get().SceneTime > _NextBarkTime)
            {
                _mySpeaker.PlayBark(_BarkClipGroup);
                // With the default 5 s delay, the next bark lands 4 to 6 s later.
                _NextBarkTime = CMSceneLogic.Get().SceneTime + _BarkDelay * Random.Range(0.8f, 1.2f);
            }

        }

        public override void OnExit()
        {
            base.OnExit();

            _myNavMeshAgent.ResetPath();
            _myNavMeshAgent.isStopped = true;

            // Hands animator updates back to the NPC, undoing the takeover from OnEnter.
            _myNPC._AutoUpdateAnimator = true;

            if (_myDialoguer)
            {
                _myDialoguer._CanChatter = true;
            }
        }


        private void SetNewRandomDestination()
        {
            // The config range is the total width, so the default 15 scatters destinations up to
            // 7.5 to either side of the rally x.
            float randomRange = Globals.sCfg.GetFloat("STREET.PanicRallyRange", 15f);

            _myNavMeshAgent.isStopped = false;
            float desX = _RallyPoint.x;
            desX += Random.Range(-randomRange/2f, randomRange/2f);

            Vector3 dest = _RallyPoint;
            // Only x varies; y and z stay at the rally point's values.
            dest.x = desX;

            _myNavMeshAgent.SetDestination(dest);
        }
    }
}

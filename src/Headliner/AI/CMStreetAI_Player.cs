/*
 * Turns left/right input from keyboard, axis or mouse into short NavMesh steps along the street's
 * x axis, switching from walk to run after sustained movement. During a playing Fungus
 * conversation it only turns the avatar toward the speaker, and while control is blocked it only
 * stops movement. Trigger enter and exit calls keep a list of overlapping interact zones, and
 * GetCurrentInteractZone picks the active one nearest in x. OnInitialize scales both speeds once
 * by a global config multiplier.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

namespace Headliner.AI
{
    /// <summary>
    /// AI State for controlling the player avatar.
    /// </summary>
    public class CMStreetAI_Player : CMStreetAI_Base
    {
        public bool _CanRun = true;

        public float _WalkSpeed = 3f;
        public float _RunSpeed = 5f;

        /// <summary>
        /// Input must exceed this absolute axis value, as well as the walk time, before running
        /// starts.
        /// </summary>
        public float _RunMinXAxis = 0.25f;

        /// <summary>
        /// Seconds of continuous non-zero input before running is allowed.
        /// </summary>
        public float _WalkTimeToRun = 2.0f;

        /// <summary>
        /// Each frame with input, the destination is placed this far ahead of the player in the
        /// input direction.
        /// </summary>
        public float _MinMoveDistance = 1.0f;

        /// <summary>
        /// OnEnter skips the default animation only when this is false, then sets it back to true,
        /// so clearing it affects just the next entry.
        /// </summary>
        public bool _NeedsToSetDefaultAnimOnEnter = true;

        private NavMeshAgent _myNavMeshAgent;
        protected Animator _myAnimator;

        /// <summary>
        /// Grows by scene delta time while there is input and drops to 0 the moment input stops.
        /// </summary>
        protected float _MovingDuration;
        protected List<CMStreetInteractZone> _InteractZones = new List<CMStreetInteractZone>();


        public override void OnInitialize()
        {
            base.OnInitialize();

            _myNavMeshAgent = GetComponent<NavMeshAgent>();
            _myAnimator = GetComponent<Animator>();

            float globalPlayerSpeedMul = Globals.sCfg.GetFloat("GAME.PlayerSpeedMul", 1.0f);
            // Example: a multiplier of 1.2 gives walk 3.6 and run 6 from the defaults.
            _WalkSpeed *= globalPlayerSpeedMul;
            _RunSpeed *= globalPlayerSpeedMul;
        }

        public void SetCustomAnimState(string inName)
        {
            if (_myAnimator)
            {
                // A null or empty name falls back to "Idle".
                _myAnimator.CrossFade(!string.IsNullOrEmpty(inName) ? inName : "Idle", 0.01f);
            }
        }

        public override void OnEnter()
        {
            base.OnEnter();

            _myNPC._AutoUpdateAnimator = false;

            if (_NeedsToSetDefaultAnimOnEnter)
            {
                _myNPC.AnimSetDefaultState();
            }

            _NeedsToSetDefaultAnimOnEnter = true;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            
            if(CMFungusFlowchartController.IsFungusPlaying())
            {
                GameObject speakerGo = CMFungusFlowchartController.CurrentConvo.SpeakerGO;

                if(speakerGo)
                {
                    // RotateTowards takes radians, and the step is angularSpeed/360 times 2 per
                    // second, so an angular speed of 120 allows about 0.67 rad/s; without an agent
                    // it allows 2 rad/s.
                    float maxAngleForFrame = (_myNavMeshAgent == null ? 1f : _myNavMeshAgent.angularSpeed / 360.0f) * 2f * CMSceneLogic.Get().SceneTimeDelta;

                    Vector3 directionToSpeaker = -CMStreetLogic.Get().VecToPlayer(speakerGo);
                    // Zeroing y keeps the turn to a yaw, so the avatar never tilts toward a
                    // speaker above or below it.
                    directionToSpeaker.y = 0.0f;

                    Vector3 newDirection = Vector3.RotateTowards(transform.forward, directionToSpeaker, maxAngleForFrame, 0.0f);
                    newDirection.y = 0.0f;

                    CMStreetLogic.PlayerGO.transform.rotation = Quaternion.LookRotation(newDirection);
                }

                // Movement stops every frame of the conversation, whether or not there is a
                // speaker.
                _myNPC.StopCurrentMovement();
                

                return;
            }

            if (!CMStreetLogic.Get().CanPlayerControlAvatar())
            {
                _myNPC.StopCurrentMovement();
                return;
            }

            float direction = Inputter.GetAxisHorizontalOrArrows();
            
            // Mouse input.
            if(direction == 0 && Inputter.GetMouseButton(0))
            {
                float halfScreenW = Screen.width / 2f;
                Vector3 mousePos = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.mousePosition;

                // Maps the cursor to -1 at the left edge and 1 at the right; with a width of 1920
                // and x=1440 this gives (1440-960)/960 = 0.5.
                direction = (mousePos.x - halfScreenW) / halfScreenW;
            }

            // With the defaults, running needs more than 2 s of held input and an absolute
            // direction above 0.25.
            bool isRunning = _CanRun && _MovingDuration > _WalkTimeToRun && Mathf.Abs(direction) > _RunMinXAxis;

            if (_myNavMeshAgent)
                _myNavMeshAgent.speed = !isRunning ? _WalkSpeed : _RunSpeed;

            if (direction != 0f)
            {
                _MovingDuration +=  CMSceneLogic.Get().SceneTimeDelta;
                if (_myNavMeshAgent && _myNavMeshAgent.enabled)
                {
                    Vector3 curPosition = transform.position;

                    // The destination keeps the spawn y and z, so the avatar only travels along x.
                    Vector3 newDestination = new Vector3(curPosition.x, _myNPC.SpawnPos.y, _myNPC.SpawnPos.z);

                    // Only the sign of the input is used here, so any input strength walks to a
                    // point _MinMoveDistance ahead; the speed comes from walk or run.
                    newDestination += new Vector3(1, 0, 0) * _MinMoveDistance * Mathf.Sign(direction);

                    _myNavMeshAgent.SetDestination(newDestination);
                }
                else
                {
                    // Without an enabled agent, the avatar is moved directly at 5 units per second
                    // scaled by the input strength.
                    transform.position += Vector3.right * direction * CMSceneLogic.Get().SceneTimeDelta * 5;
                }
            }
            else
            {
                _MovingDuration = 0f;

                // When steps have zero or negative length, the agent is pinned in place on
                // release; otherwise it finishes the last short step.
                if (_MinMoveDistance <= 0 && _myNavMeshAgent && _myNavMeshAgent.enabled)
                {
                    _myNavMeshAgent.SetDestination(transform.position);
                }
            }

            

            if (_myAnimator)
            {
                // With an agent, Forward is its speed relative to the set speed; otherwise it is
                // the absolute input.
                _myAnimator.SetFloat("Forward", _myNavMeshAgent ? _myNavMeshAgent.velocity.magnitude / _myNavMeshAgent.speed : Mathf.Abs(direction), 0.1f, Time.deltaTime);
                _myAnimator.SetFloat("Turn", 0f, 0.1f, Time.deltaTime);
                _myAnimator.SetBool("Crouch", false);
                _myAnimator.SetBool("OnGround", true);
                _myAnimator.SetBool("IsRunning", isRunning);
            }
        }


        public override void OnGameTriggerEnter(Collider inCol)
        {
            base.OnGameTriggerEnter(inCol);

            CMStreetInteractZone zone = inCol.gameObject.GetComponent<CMStreetInteractZone>();

            // The Contains check keeps the list free of duplicates when a zone fires enter more
            // than once.
            if(zone && !_InteractZones.Contains(zone))
            {
                _InteractZones.Add(zone);
            }
        }

        public override void OnGameTriggerExit(Collider inCol)
        {
            base.OnGameTriggerExit(inCol);

            CMStreetInteractZone zone = inCol.gameObject.GetComponent<CMStreetInteractZone>();

            if (zone)
            {
                _InteractZones.Remove(zone);
            }
        }

        public CMStreetInteractZone GetCurrentInteractZone()
        {
            if(_InteractZones.Count == 0)
            {
                return null;
            }

            float playerX = transform.position.x;

            CMStreetInteractZone ret = null;
            // The start value of 100 does not cap the search, because the ret == null test always
            // takes the first valid zone.
            float dist = 100f;

            foreach(CMStreetInteractZone zone in _InteractZones)
            {
                // Destroyed or inactive zones stay in the list but are skipped.
                if (zone == null || !zone.isActiveAndEnabled)
                { 
                    continue;
                }

                float cDist = Mathf.Abs(zone.transform.position.x - playerX);
                if(ret == null || cDist < dist)
                {
                    ret = zone;
                    dist = cDist;
                }
            }

            // Returns null when the list is empty or no listed zone is active; on a tie in
            // distance the earlier zone wins.
            return ret;
        }
    }
}

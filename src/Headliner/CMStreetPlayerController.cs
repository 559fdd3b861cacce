using UnityEngine;
// This namespace
using Headliner.AI;


namespace Headliner
{
    /// <summary>
    /// General controller for the player
    /// </summary>
    public class CMStreetPlayerController : CMStreetEntityBase
    {
        private UnityEngine.AI.NavMeshAgent     _myNavMeshAgent;
        protected Animator                      _myAnimator;

        // Overrides
        public override void OnGameStart()
        {
            base.OnGameStart();

            _myNavMeshAgent     = GetComponent<UnityEngine.AI.NavMeshAgent>();
            _myAnimator         = GetComponent<Animator>();
        }

        public override void OnGameUpdate()
        {
            base.OnGameUpdate();

            // Sanity
            if (!CMStreetLogic.Get().CanPlayerControlAvatar())
                return;

            // Get X axis either from "Mouse"
            float lAxisX = Inputter.GetAxisHorizontalOrArrows();
            if (Inputter.GetMouseButton(0))
            {
                // Mouse x maps to -1 at the left edge, 0 at the centre and +1 at the right edge,
                // so holding the button overrides the keys.
                float lHalfWidth = Screen.width / 2.0f;
                Vector3 lMousePos = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.mousePosition;
                lAxisX = (lMousePos.x - lHalfWidth) / lHalfWidth;
            }

            // Sanity Check - should ignore any jitter
            if (lAxisX != 0.0f)
            {
                // Do we have a nav mesh?
                if (_myNavMeshAgent && _myNavMeshAgent.enabled)
                {
                    // Move along the nav mesh
                    Vector3 lTargetPos;
                    Vector3 lCurPos = transform.position;
                    // Y and Z are pinned to the spawn position, so the agent only steers along the
                    // street's X line.
                    lTargetPos = new Vector3(lCurPos.x, _SpawnPos.y, _SpawnPos.z);
                    // The target is 5 units ahead, scaled by the axis; at full axis the agent
                    // keeps chasing a point 5 units away.
                    lTargetPos += Vector3.right * 5.0f * lAxisX;
                    _myNavMeshAgent.SetDestination(lTargetPos);
                }
                else
                {
                    // Move along X
                    transform.position += Vector3.right * lAxisX * CMSceneLogic.Get().SceneTimeDelta * 5.0f;
                }
            }
            // Stop movement
            else if (_myNavMeshAgent && _myNavMeshAgent.enabled)
            {
                // Setting the destination to the current position brings the agent to a stop.
                _myNavMeshAgent.SetDestination(transform.position);
            }

            // Animate
            if (_myAnimator)
            {
                // Forward is velocity as a fraction of agent speed, 0..1; without an agent, the
                // axis that moves the player along X.
                _myAnimator.SetFloat("Forward", _myNavMeshAgent ? _myNavMeshAgent.velocity.magnitude / _myNavMeshAgent.speed : Mathf.Abs(lAxisX), 0.1f, Time.deltaTime);
                _myAnimator.SetFloat("Turn", 0.0f, 0.1f, Time.deltaTime);
                _myAnimator.SetBool("Crouch", false);
                _myAnimator.SetBool("OnGround", true);
            }
        }
    }
}

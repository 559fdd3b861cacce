/*
 * Scripted street character that stays still until the player comes near, plays a contemplating
 * clip for a set time, then falls forward or backward depending on the scenario's brother ending.
 * OnEnter disables navigation and makes the rigidbody kinematic, so physics does not move it while
 * it waits. OnUpdate runs a stage machine. Both fall stages hand the body to physics by clearing
 * isKinematic, and the forward fall also ramps its velocity in over a short time.
 */
using UnityEngine;
using UnityEngine.AI;


namespace Headliner.AI {
	public class CMHeadlinerEp2StreetAI_BrotherSuicide : CMStreetAI_Base {
		public enum EStage {
			Waiting,
			Contemplating,
			FallForward,
			FallBackward,
			Dead,
		}

		/// <summary>
		/// Distance to the player, in world units, below which the Waiting stage ends.
		/// </summary>
		public float _DistanceToPlayerToFall = 20;
		/// <summary>
		/// Seconds spent in Contemplating; OnUpdate counts this field itself down by the scene time
		/// delta.
		/// </summary>
		public float _ContemplateDuration = 3f;
		public Vector3 _FallForwardVelocity = new Vector3(-5f, 2f, 0f);
		public float _FallForwardVelocityRampupTime = 1f;

		[Header ("Animations")]
		public float _AnimFadeTime = 0.1f;
		public string _AnimContemplate = "Shrug";
		public string _AnimLoseBalanceFallName = "LoseBalanceFall";
		public string _AnimFallBackwards = "FallBackwards";

		protected EStage _Stage;
		protected float _StageStartTime;

		protected NavMeshAgent _myNavMeshAgent;
		protected Animator _myAnimator;
		protected Rigidbody _myRigidBody;
		protected string _AnimCurrent;

		/// <summary>
		/// Records the stage together with the scene time it began, which OnUpdate uses as the base
		/// for stageDur.
		/// </summary>
		protected void ChangeStage(EStage inStage) {
			_Stage = inStage;
			_StageStartTime = CMSceneLogic.Get ().SceneTime;
		}

		public override void OnEnter() {
			base.OnEnter();

			_myNavMeshAgent = GetComponent<NavMeshAgent>();
			_myAnimator = GetComponent<Animator> ();
			_myRigidBody = GetComponent<Rigidbody> ();

			if (_myNavMeshAgent) {
				_myNavMeshAgent.enabled = false;
			}
			_myRigidBody.isKinematic = true;
			
			ChangeStage (EStage.Waiting);
		}

		public override void OnUpdate() {
			base.OnUpdate();

			float stageDur = CMSceneLogic.Get ().SceneTime - _StageStartTime;

			if (_Stage == EStage.Waiting) {
				float dist = CMStreetLogic.Get ().DistanceToPlayer (gameObject);
				if (dist < _DistanceToPlayerToFall) {
					_Stage = EStage.Contemplating;
					SetAnim (_AnimContemplate);
				}
			} else if (_Stage == EStage.Contemplating) {
				_ContemplateDuration -= CMSceneLogic.Get ().SceneTimeDelta;
				if (_ContemplateDuration <= 0) {
					// Suicide gives the forward fall with the velocity ramp; any other ending
					// falls backward with no scripted velocity.
					if (HeadlinerEp2.CMHeadlinerEp2ScenarioProgress.Get ().Vars._BroEnding == HeadlinerEp2.CMHeadlinerEp2ScenarioVars.EBroEnding.Suicide) {
						ChangeStage (EStage.FallForward);
						_myRigidBody.isKinematic = false;
						SetAnim (_AnimLoseBalanceFallName);
					} else {
						_Stage = EStage.FallBackward;
						_myRigidBody.isKinematic = false;
						SetAnim (_AnimFallBackwards);
					}
				}
			} else if (_Stage == EStage.FallForward) {
				// Linear ramp: with a rampup time of 1 second and stageDur 0.5, velocity is half
				// of _FallForwardVelocity, (-2.5, 1, 0); from progress 1 on, velocity is no longer
				// set and physics carries the body.
				float progress = stageDur / _FallForwardVelocityRampupTime;
				if (progress < 1) {
					// Accelerate:
					_myRigidBody.velocity = _FallForwardVelocity * progress;
				}
			}
		}

		/// <summary>
		/// Cross-fades only when the name differs from the last one requested, so calling it every
		/// frame does not restart the fade.
		/// </summary>
		protected void SetAnim(string inName) {
			if (_myAnimator && _AnimCurrent != inName) {
				_AnimCurrent = inName;
				_myAnimator.CrossFade (inName, _AnimFadeTime);
			}
		}
	}
}

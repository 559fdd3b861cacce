/*
 * Keeps a camera on a target at a fixed base offset plus an extra offset that eases toward a goal
 * chosen each frame. The goal is a conversation offset while a conversation runs, a walking offset
 * once the player has walked long enough, and zero otherwise. The eased offset accelerates toward
 * the goal with a capped speed, slows inside the stopping distance and snaps on arrival. A shake
 * set through Shake, optionally fading over a duration, adds random x/y jitter on top. While
 * hijacked, the goal comes only from SetDesiredOffset, and two flags decide whether easing and
 * shake still run.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Headliner
{
	public class CMStreetCameraFollow : CMBaseBehaviour
	{
		public GameObject	_Target;
		/// <summary>
		/// Camera-to-target distance captured in Start, so the framing the scene starts with is
		/// kept.
		/// </summary>
		protected Vector3	_BaseOffset;
		protected Vector3	_CurrentOffset;
		protected Vector3	_DesiredOffset;
		/// <summary>
		/// Velocity of the eased offset, carried from frame to frame.
		/// </summary>
		protected Vector3	_Speed;

		public float		_MaxSpeed = 0.5f;
		public float		_Acceleration = 1.0f;
		public float		_StoppingDistance = 1.0f;

		[Header("Cutscene Control")]
		protected bool		_IsHijacked = false;
		public bool			_HijackUseDesiredOffset = true;
		public bool			_HijackUseShake = true;

		[Header("Offsets")]
		public bool			_WalkingOffsetOn = true;
		public Vector3		_WalkingOffset = new Vector3(0.0f, 0.0f, -20.0f);
		/// <summary>
		/// Seconds the player has kept moving; the cooldown holds this value for
		/// _WalkingOffsetStopDelay seconds after the player stops, then resets it.
		/// </summary>
		protected float		_TimeWalking = 0.0f;
		protected float		_TimeWalkingCooldown = 0.0f;
		public float		_WalkingOffsetDelay = 2.0f;
		public float		_WalkingOffsetStopDelay = 1.0f;	// how long between we first stopped walking and begin returning camera to normal
		public bool			_ConvoOffsetOn = true;
		public Vector3		_ConvoOffset = new Vector3(3.0f, 0.0f, 10.0f);

		[Header("Shake")]
		public bool			_EnableShake = true;
		public float		_ShakeOffset = 1.0f;
		public float		_ShakeDelay = 0.05f;
		protected Vector3	_ShakeCurrentOffset = Vector3.zero;
		protected float		_ShakeAmount = 0.0f;            // amount of shake to pretend for; once this reaches 0 shake is over
		protected float		_ShakeFadeRate = 0.0f;          // rate per second to remove in one go to 0
		protected float		_ShakeDelayTimer = 0.0f;		// timer until we pretend to shake again and reposition ourselves


		public bool IsHijacked()
		{
			return _IsHijacked;
		}


		public override void Start()
		{
			base.Start();
			// _Target must be set before Start runs.
			_BaseOffset = transform.position - _Target.transform.position;
		}


		/// <summary>
		/// inAmount scales the jitter. With a positive duration it fades linearly to 0, e.g. 2 over
		/// 4 seconds drops by 0.5 per second; otherwise it lasts until Shake is called again with
		/// 0.
		/// </summary>
		public void Shake(float inAmount, float inDuration = -1)
		{
			_ShakeAmount = inAmount;
			if (inDuration > 0.0f)
				_ShakeFadeRate = _ShakeAmount / inDuration;
			else
				_ShakeFadeRate = 0.0f;
		}


		public void SetDesiredOffset(Vector3 inOffset)
		{
			_DesiredOffset = inOffset;
		}


		public void SetIsHijacked(bool inIsIt)
		{
			_IsHijacked = inIsIt;
		}


		public override void Update()
		{
			base.Update();

			float deltaTime = CMSceneLogic.Get().SceneTimeDelta;

			// compute desired offset
			if (!_IsHijacked)
			{
				if (_ConvoOffsetOn && CMFungusFlowchartController.CurrentConvo)
				{
					// if custom, use custom offset otherwise use the generic
					_DesiredOffset = CMFungusFlowchartController.CurrentConvo._CameraCustomOffset ? CMFungusFlowchartController.CurrentConvo._CameraOffset : _ConvoOffset;
				}
				else if (_WalkingOffsetOn && CMStreetLogic.PlayerGO)
				{
					_DesiredOffset = Vector3.zero;

					NavMeshAgent nav = CMStreetLogic.PlayerGO.GetComponent<NavMeshAgent>();
					if (nav)
					{
						// Only whether this is above zero is used.
						float fSpeed = nav.velocity.magnitude / nav.speed;

						if (fSpeed > 0.0f)
						{
							_TimeWalking += deltaTime;
							_TimeWalkingCooldown = _WalkingOffsetStopDelay;
						}
						else
						{
							_TimeWalkingCooldown -= deltaTime;
							if (_TimeWalkingCooldown <= 0.0f)
							{
								_TimeWalkingCooldown = 0.0f;
								_TimeWalking = 0.0f;
							}
						}

						// With a 2 s delay, the walking offset starts after more than 2 s of
						// moving and stays until the player has stood still for the stop delay.
						if (_TimeWalking > _WalkingOffsetDelay)
							_DesiredOffset = _WalkingOffset;
					}
				}
				else
				{
					_DesiredOffset = new Vector3(0.0f, 0.0f, 0.0f);
				}
			}

			// move towards it
			if (!_IsHijacked || _HijackUseDesiredOffset)
			{
				if (_CurrentOffset != _DesiredOffset)
				{
					Vector3 diff = _DesiredOffset - _CurrentOffset;
					float diffAmount = diff.magnitude;
					_Speed += diff.normalized * _Acceleration * deltaTime;
					float speedRatio = 1.0f;
					// The current conversation's zoom multiplier scales the easing speed.
					float maxspeed = _MaxSpeed * (CMFungusFlowchartController.CurrentConvo == null ? 1.0f : CMFungusFlowchartController.CurrentConvo._CameraZoomMul);
					if (diffAmount < _StoppingDistance)
					{
						// Inside the stopping distance the speed cap shrinks in proportion, e.g.
						// 0.5 away with a distance of 1 allows half the max speed.
						speedRatio = diffAmount / _StoppingDistance;
					}

					if (_Speed.magnitude > maxspeed * speedRatio)
						_Speed = _Speed.normalized * maxspeed * speedRatio;

					// Snap when this step would overshoot, and zero the speed so it doesn't carry
					// into the next goal.
					if ((_Speed * deltaTime).magnitude > diffAmount)
					{
						_CurrentOffset = _DesiredOffset;
						_Speed = Vector3.zero;
					}
					else
					{
						_CurrentOffset += _Speed * deltaTime;
					}
				}

				// Rebuilding from the target each frame also drops the previous frame's shake.
				transform.position = _Target.transform.position + _BaseOffset + _CurrentOffset;
			}

			// shake
			if (_EnableShake && _ShakeAmount > 0.0f)
			{
				if (!_IsHijacked || _HijackUseShake)
				{
					if (_ShakeFadeRate > 0.0f)
					{
						_ShakeAmount -= _ShakeFadeRate * deltaTime;
						if (_ShakeAmount <= 0.0f)
						{
							_ShakeAmount = 0.0f;
							_ShakeFadeRate = 0.0f;
						}
					}

					_ShakeDelayTimer -= deltaTime;
					// New jitter is rolled only every _ShakeDelay seconds, and the same offset is
					// reapplied in between. Each axis spans ±_ShakeOffset/2 times the amount, e.g.
					// offset 1 and amount 0.4 give ±0.2.
					if (_ShakeDelayTimer <= 0.0f)
					{
						_ShakeCurrentOffset.x = UnityEngine.Random.Range(-_ShakeOffset / 2.0f, _ShakeOffset / 2.0f) * _ShakeAmount;
						_ShakeCurrentOffset.y = UnityEngine.Random.Range(-_ShakeOffset / 2.0f, _ShakeOffset / 2.0f) * _ShakeAmount;
						_ShakeDelayTimer = _ShakeDelay;
					}

					transform.position += _ShakeCurrentOffset;
				}
			}
		}

	}
}

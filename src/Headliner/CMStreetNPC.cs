/*
 * Drives a street NPC's movement and animation through its NavMeshAgent, and routes panic and idle
 * requests into its AI brain. Awake caches the agent, animator, brain and attacker from the same
 * GameObject and applies the walk speeds. OnGameStart enables the agent when allowed. Movement
 * goes through WalkTo, SetIsRunning and the rotate helpers, and OnGameUpdate feeds agent velocity
 * into animator parameters. ShouldNPCLogicSleep throttles a distance query so that components such
 * as the speaker can skip work for far-away NPCs.
 */
using System;
using Headliner.AI;
using UnityEngine;
using UnityEngine.AI;

namespace Headliner
{
	////////////////////////////////////////////////////////////////////////////////
	public class CMStreetNPC : CMStreetEntityBase
	{
		NavMeshAgent _myNavMeshAgent			= null;
		protected Animator _myAnimator			= null;
		protected CMStreetCompAIBrain _myBrain	= null;
		protected CMStreetCompAttacker _myAttacker	= null;

		/////
		protected float _IsEntityWithinActionableDistanceLastCheck	= 0;
		/// <summary>
		/// Starts true, so the NPC counts as awake until the first distance check.
		/// </summary>
		protected bool _IsEntityWithinActionableDistance			= true;


		public bool _EnableNavMeshAgent			= true;

		/////
		[Header("Behavior")]
		public bool _CanPanic					= true;
		public float _WalkSpeed					= 2f;
		public float _WalkAngularSpeed			= 360f;
		public float _RunSpeed					= 4f;
		public float _RunAngularSpeed			= 360f * 2;
		public float _NavMeshStoppingDistanceTreshold = 0.05f;
		public bool _AutoUpdateAnimator			= true;

		protected bool _IsRunning				= false;

		/////
		public CMStreetCompAIBrain MyBrain { get { return _myBrain; } }

		/////
		public bool ShouldNPCLogicSleep()
		{
			// Checks again only after a random 0.4 to 0.5 s, so checks of many NPCs drift apart
			// instead of lining up. Between checks the cached result is returned.
			if( ( Headliner.CMSceneLogic.Get().SceneTime - _IsEntityWithinActionableDistanceLastCheck ) >= UnityEngine.Random.Range( 0.4f, 0.5f ) )
			{
				this._IsEntityWithinActionableDistance = Headliner.CMStreetLogic.Get().IsEntityWithinActionableDistance( this.gameObject );
				this._IsEntityWithinActionableDistanceLastCheck = Headliner.CMSceneLogic.Get().SceneTime;
			}

			return ( this._IsEntityWithinActionableDistance == false );
		}

		/////
		public bool IsRunning { get { return _IsRunning; } }
		/// <summary>
		/// Swaps the agent's speed and turn rate between walk and run values; without an agent only
		/// the flag is stored.
		/// </summary>
		public void SetIsRunning( bool isIt )
		{
			_IsRunning = isIt;

			if( _myNavMeshAgent )
			{
				if( _IsRunning )
				{
					_myNavMeshAgent.speed = _RunSpeed;
					_myNavMeshAgent.angularSpeed = _RunAngularSpeed;
				}
				else
				{
					_myNavMeshAgent.speed = _WalkSpeed;
					_myNavMeshAgent.angularSpeed = _WalkAngularSpeed;
				}
			}
		}

		////////////////////////////////////////////////////////////////////////////////
		public void WalkTo( Vector3 inTarget, bool inShouldRun = false )
		{
			if( _myNavMeshAgent )
			{
				// isStopped is cleared so that an agent stopped earlier moves again toward the new
				// destination.
				_myNavMeshAgent.isStopped = false;
				_myNavMeshAgent.SetDestination( inTarget );
				SetIsRunning( inShouldRun );

				if( _myAnimator && _AutoUpdateAnimator )
				{
					UpdateAnimatorMovement();
				}
			}
		}
	
		////////////////////////////////////////////////////////////////////////////////
		public bool WalkReachedDestination()
		{
			if( _myNavMeshAgent )
			{
				// hasPath keeps an agent with no path from counting as arrived. Example: a
				// stopping distance of 0 and the 0.05 threshold mean arrival within 0.05 units.
				return ( _myNavMeshAgent.hasPath && ( _myNavMeshAgent.remainingDistance <= _myNavMeshAgent.stoppingDistance + _NavMeshStoppingDistanceTreshold ) );
			}

			return false;
		}
	
		////////////////////////////////////////////////////////////////////////////////
		public void	StopCurrentMovement()
		{
			if( _myNavMeshAgent )
			{
				// Stops by making the current position the destination, while Forward is damped
				// toward 0 over 0.1 s.
				_myNavMeshAgent.SetDestination( transform.position );
			}

			if( _myAnimator )
			{
				_myAnimator.SetFloat( "Forward", 0f, 0.1f, Time.deltaTime );
			}
		}

		////////////////////////////////////////////////////////////////////////////////
		public void RotateToIncremental( Vector3 inPos, float inAngularSpeed )
		{
			// inAngularSpeed is in radians per second, since RotateTowards takes radians; each
			// frame turns at most speed times the scene delta and never overshoots the target
			// direction.
			float rotAmount = inAngularSpeed * CMSceneLogic.Get().SceneTimeDelta;

			Vector3 dirToTarget = ( inPos - gameObject.transform.position ).normalized;
			Vector3 rotV = Vector3.RotateTowards( transform.forward, dirToTarget, rotAmount, 0f );
			UnityEngine.Debug.DrawRay( transform.position, rotV, Color.red );
			transform.rotation = Quaternion.LookRotation( rotV );
		}

		////////////////////////////////////////////////////////////////////////////////
		public void RotateToIncremental( Vector3 inPos )
		{
			// The agent's angular speed is divided by 360, so 720 gives 2; without an agent the
			// rate is 1.
			RotateToIncremental( inPos, _myNavMeshAgent ? _myNavMeshAgent.angularSpeed / 360f : 1f );
		}

		////////////////////////////////////////////////////////////////////////////////
		public void RotateToMatchTransform( Transform inTransform, float inAngularSpeed )
		{
			// Aims at a point one unit along inTransform.right, so this NPC turns to face along
			// that transform's right axis.
			RotateToIncremental( transform.position + inTransform.right, inAngularSpeed );
		}

		////////////////////////////////////////////////////////////////////////////////
		public void RotateToPlayerIncremental()
		{
			if( CMStreetLogic.PlayerGO )
			{
				RotateToIncremental( CMStreetLogic.PlayerGO.transform.position );
			}
		}

		////////////////////////////////////////////////////////////////////////////////
		public bool IsDead()
		{
			// An NPC without an attacker component is never reported dead.
			return( _myAttacker != null && _myAttacker.IsDyingOrDead() );
		}

		/////
		public override void Awake()
		{
			base.Awake();

			_myAnimator = GetComponent<Animator>();
			_myNavMeshAgent = GetComponent<NavMeshAgent>();
			_myBrain = GetComponent<CMStreetCompAIBrain>();
			_myAttacker = GetComponent<CMStreetCompAttacker>();

			// Pushes the initial walk or run speeds into the agent.
			SetIsRunning( _IsRunning );
		}
	
		public void PanicStart( Vector3 inSourcePos, float inDuration, float inRunawayDistance )
		{
			if( _CanPanic == false )
				return;

			if( _myBrain == null )
				return;
		
			// Try to go into panik state
			{
				// The panic state is entered first and then given its runaway distance and source.
				// Without a panic component only the message below is sent.
				CMStreetAI_Panic panic = GetComponent<CMStreetAI_Panic>();
				if( panic ) {
					_myBrain.ChangeState( panic );
					panic._RunawayDistance = inRunawayDistance;
					panic.SetPanicSource( inSourcePos, inDuration );
				}
			}

			// Stop Dialogue if we are talking
			SendMessage( "MsgPanicStart", SendMessageOptions.DontRequireReceiver );
		}

		/////
		public void SetToIdle( GameObject inObjectToFace )
		{
			// The request is ignored when the brain is in a state that cannot be interrupted.
			if( _myBrain == null || _myBrain.CanBeInterrupted() == false )
				return;

			CMStreetAI_Idle idleAI = GetComponent<CMStreetAI_Idle>();
			if( idleAI ) {
				// A null object leaves the idle state's previous facing settings as they were.
				if( inObjectToFace ) {
					idleAI._ShouldFaceObject = true;
					idleAI._ObjectToFace = inObjectToFace;
				}

				_myBrain.ChangeState( idleAI );
			}

			// Sent even when no idle component exists, as long as the brain allowed the
			// interruption.
			SendMessage( "MsgSetToidle", SendMessageOptions.DontRequireReceiver );
		}

		////////////////////////////////////////////////////////////////////////////////
		public override void OnGameStart()
		{
			base.OnGameStart();
		
			if( _myNavMeshAgent && _EnableNavMeshAgent ) {
				_myNavMeshAgent.enabled = true;
			}
		}

		////////////////////////////////////////////////////////////////////////////////
		public override void OnGameUpdate()
		{
			if( _AutoUpdateAnimator )
			{
				UpdateAnimatorMovement();
			}
		}
	
		////////////////////////////////////////////////////////////////////////////////
		public void UpdateAnimatorMovement()
		{
			if( _myAnimator && _myAnimator != null )
			{
				// Forward is actual speed over target speed, e.g. 2 m/s while running at 4 gives
				// 0.5; without an agent the NPC does not move.
				_myAnimator.SetFloat( "Forward", _myNavMeshAgent ? _myNavMeshAgent.velocity.magnitude / _myNavMeshAgent.speed : 0f, 0.1f, Time.deltaTime );
				_myAnimator.SetFloat( "Turn", 0f, 0.1f, Time.deltaTime );
				_myAnimator.SetBool( "IsRunning", _IsRunning );
				_myAnimator.SetBool( "Crouch", false );
				_myAnimator.SetBool( "OnGround", true );
			}
		}

		////////////////////////////////////////////////////////////////////////////////
		public void AnimCrossFadeOrRestart( string inStateName, float inCrossFadeTime = 0.1f )
		{
			if( _myAnimator )
			{
				// Restarts from the beginning when the state already plays on layer 0; otherwise
				// blends into it over inCrossFadeTime seconds.
				if( _myAnimator.GetCurrentAnimatorStateInfo( 0 ).IsName( inStateName ) ) 
				{
					_myAnimator.Play( inStateName, 0, 0.0f );
				}
				else
				{
					_myAnimator.CrossFade( inStateName, inCrossFadeTime );
				}
			}
		}

		////////////////////////////////////////////////////////////////////////////////
		public void AnimSetDefaultState( float inCrossFadeTime = 0.1f )
		{
			_myAnimator.CrossFade( "Idle", inCrossFadeTime );
		}
	}
}

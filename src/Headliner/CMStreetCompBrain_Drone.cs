/*
 * Lets a drone react to crimes reported by street logic, which it registers with on start and
 * leaves on destroy. For a crime close enough, it attacks the criminal with the ranged drone state
 * when it can; otherwise it sets the crime location as a wander rally point.
 */
using UnityEngine;
using Headliner.AI;

namespace Headliner
{
	public class CMStreetCompBrain_Drone : CMStreetEntityCompBase, CMStreetLogic.ICrimeCommitedMessageReceiver
	{
		//	Crime:
		[Header("Crime")]
		public bool		 _InvestigateCrime = true;
		/// <summary>
		/// Compared against full 3D distances, unlike the X-only range the attacker component uses.
		/// </summary>
		public float		_InvestigateDistance = 30.0f;

		//	Self references:
		protected CMStreetCompAIBrain  _myBrain;
		protected CMStreetCompAttacker _myAttacker;
		protected CMStreetCompBubbleSpeaker _myBubbleSpeaker;


		//	MonoBehaviour:
		public override void
				OnGameStart()
		{
			base.OnGameStart();

			_myBrain = GetComponent<CMStreetCompAIBrain>();
			_myAttacker = GetComponent<CMStreetCompAttacker>();


			// Registration happens only when a scene logic instance exists.
			if (CMSceneLogic.sInstance)
			{
				CMStreetLogic.Get().RegisterCrimeReceiver(this);
			}
		}

		public override void
				OnGameDestroy()
		{
			base.OnGameDestroy();

			if (CMSceneLogic.sInstance)
			{
				CMStreetLogic.Get().RemoveCrimeReceiver(this);
			}
		}


		public GameObject CrimeReceiver_GameObject()
		{
			return gameObject;
		}

		public void MsgCrimeCommited(CMStreetLogic.CCrimeInfo inCrimeInfo)
		{
			if (!_InvestigateCrime)
			{
				return;
			}

			float dist = (inCrimeInfo._Location - gameObject.transform.position).magnitude;
			if (dist > _InvestigateDistance)	{	return;	}


			// Needs an attacker component on the same object.
			if (_myAttacker._CanAttack && _myBrain.CanBeInterrupted() && !_myAttacker.IsFighting())
			{
				if (inCrimeInfo._Criminal != null)
				{
					CMStreetCompAttacker	criminalAttacker = inCrimeInfo._Criminal.GetComponent<CMStreetCompAttacker>();
					if (criminalAttacker)
					{
						if (_myAttacker.CanAttackTarget(criminalAttacker))
						{
							float	criminalDist = (inCrimeInfo._Criminal.transform.position - gameObject.transform.position).magnitude;
							// The crime location and the criminal's current position must both lie
							// within the distance.
							if (criminalDist < _InvestigateDistance)
							{
								// The target is set directly instead of through
								// ForceAttackReciprocal, so the criminal does not get this drone
								// as its target.
								_myAttacker._AttackTarget = criminalAttacker;
							
								CMStreetAI_AttackRanged_Drone	attackState = _myBrain.GetOrAddState<CMStreetAI_AttackRanged_Drone>();
								_myBrain.ChangeState(attackState);

								return;
							}
						}
					}
				}
			}

			// Reached whenever any attack condition fails; the wander state is added if missing
			// and given the rally point, but the brain is not switched to it here.
			CMStreetAI_Wander	wander = _myBrain.GetOrAddState<CMStreetAI_Wander>();
			if (wander)
			{
				K.Log.Msg("> Wander to Rally Point");
				wander.SetRallyPoint(inCrimeInfo._Location);
			}
		}
	}
}

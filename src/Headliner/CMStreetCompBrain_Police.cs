/*
 * Makes a police entity answer crimes reported by street logic: any crime within the investigate
 * distance switches its brain into the investigate state aimed at the crime location.
 */
using UnityEngine;
using Headliner.AI;

namespace Headliner
{
	public class CMStreetCompBrain_Police : CMStreetEntityCompBase, CMStreetLogic.ICrimeCommitedMessageReceiver
	{
		//	Crime:
		[Header("Crime")]
		public bool		 _InvestigateCrime = true;
		public float		_InvestigateDistance = 30.0f;

		//	Self references:
		protected CMStreetCompAIBrain  _myBrain;


		//	MonoBehaviour:
		public override void
				OnGameStart()
		{
			base.OnGameStart();

			_myBrain = GetComponent<CMStreetCompAIBrain>();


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
			if (dist > _InvestigateDistance)
			{
				return;
			}

			// Unlike the drone there is no interruptibility check, so any current state is
			// replaced.
			CMStreetAI_CS_Investigate	state = _myBrain.GetOrAddState<CMStreetAI_CS_Investigate>();
			_myBrain.ChangeState(state);

			state.SetInvestigationPoint(inCrimeInfo._Location);
		}
	}
}

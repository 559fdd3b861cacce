/*
 * Gives a street entity hit points, a faction and melee fighting. Each update it drops a target
 * that has died, refreshes whether its nav mesh agent is on the mesh, and on a jittered timer
 * picks the closest attackable candidate by X distance from a shared static list, then starts a
 * mutual fight that sets both sides' targets. ReceiveDamage lowers HP, may start a panic, and on
 * death switches the brain to the dead state and ends both sides' attacks. The shared list is
 * filled on start for flagged components, filled from every scene instance when empty, and emptied
 * by ClearCachedPossibleAttackers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Headliner.AI;

namespace Headliner
{
	public class CMStreetCompAttacker : CMStreetEntityCompBase
	{
		//	Config:
		public string	   _Faction = "npc";
		/// <summary>
		/// Forced to true by StartMutualAttack and by damage to a vulnerable entity, so an entity
		/// set up not to attack can still end up fighting.
		/// </summary>
		public bool		 _CanAttack;
		public bool		 _CanBeAttacked;
		public bool		 _IsInvloulnerable;
		/// <summary>
		/// Only flagged components join the shared list on start; if none are flagged,
		/// FindClosestTarget fills the list with every instance in the scene.
		/// </summary>
		public bool		 _CacheAsPossibleAttacker;

		//	Attack targets:
		public bool		 _ScanForTargets = true;
		public float		_FindTargetRange = 10.0f;
		/// <summary>
		/// Multiplied by a random 0.75 to 1.25 on start, so 5 becomes between 3.75 and 6.25 seconds
		/// and scans are spread out across NPCs.
		/// </summary>
		public float		_FindTargetInterval = 5.0f;
		/// <summary>
		/// Zero or below turns off the player-distance gate; otherwise scans run only while the X
		/// distance to the player is below this value.
		/// </summary>
		public float		_OnlyFightWhenPlayerDistance = 15.0f;

		[Header("Attack Targer")]
		public CMStreetCompAttacker	_AttackTarget;

		protected float				_FindTargetsTimer;
		protected CMStreetCompAIBrain  _myBrain;
		protected CMStreetCompNPCSpeaker _mySpeaker;
		private UnityEngine.AI.NavMeshAgent	_myNavMeshAgent;

		//	Logic:
		[Header("HP")]
		public float		_BaseHP = 1.0f;
		public float		_HP = 1.0f;

		[Header("Panic")]
		public bool		 _AttackCausesPanic = true;

		[Header("Damaged & Dying")]
		public string[]		_DyingAnimNames = new string[] {"Dying0"};

		protected static List<CMStreetCompAttacker> sPossibleAttackers = new List<CMStreetCompAttacker>();

		/// <summary>
		/// Stays -1 until death, when it is set to the scene time.
		/// </summary>
		protected float		_DeathTime = -1;

		public bool		 _IsMelee = true;
		[Header("Melee")]
		public float		_MeleeProximity = 1.0f;
		public float		_MeleeDamage = 0.25f;
		public string[]		_MeleeAnimNames = new string[] {"MeleeAttack0"};
		public float		_MeleeDamageInterval = 1.0f;

		protected bool		_IsOnNavMesh = true;

		static protected bool	sEnableTargetChecks = true;
		static protected float   sEnableTargetChecksTime = 0;

		static public void ClearCachedPossibleAttackers()
		{
			sPossibleAttackers.Clear();
		}

		public bool IsFighting()
		{
			return _AttackTarget != null; 
		}


		//	MonoBehaviour:
		public override void
				OnGameStart()
		{
			base.OnGameStart();

			if(_CacheAsPossibleAttacker)
			{
				if(!sPossibleAttackers.Contains(this))	{	sPossibleAttackers.Add(this);	}
			}

			_HP = _BaseHP;
			_myBrain = GetComponent<CMStreetCompAIBrain>();
			_mySpeaker = GetComponent<CMStreetCompNPCSpeaker>();
			_myNavMeshAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();

			_MeleeDamageInterval *= UnityEngine.Random.Range(0.75f, 1.25f);

			// The inspector value is only the default; the config key overrides it.
			_ScanForTargets = Globals.sCfg.GetBool("STREET.CompAttackerScanForTargets", _ScanForTargets);
			_FindTargetInterval *= UnityEngine.Random.Range(0.75f, 1.25f);
		}

		public override void
				OnGameDestroy()
		{
			base.OnGameDestroy();

			sPossibleAttackers.Remove(this);
		}

		public override void
				OnGameUpdate()
		{
			base.OnGameUpdate();
			if (_AttackTarget != null)
			{
				// A dead target ends the attack and skips the rest of this update, including the
				// scan.
				if (_AttackTarget.IsDyingOrDead())
				{
					EndAttack();
					return;
				}
			}

			{	//	check if we're on the navmesh right now (we might have been knocked off)
				_IsOnNavMesh = (_myNavMeshAgent.isActiveAndEnabled && _myNavMeshAgent.isOnNavMesh);
			}

			// Returning here also stops the scan timer, so it does not count down while the NPC
			// logic sleeps.
			if (_myNPC.ShouldNPCLogicSleep())
			{
				return;
			}

			//	Check for targets:
			if (_FindTargetsTimer > 0.0f)
			{
				_FindTargetsTimer -= CMSceneLogic.Get().SceneTimeDelta;
			}
			else
			{
				// The timer is reset before the checks below, so a scan whose conditions fail
				// still waits a full interval.
				_FindTargetsTimer = _FindTargetInterval;

				if (!IsDyingOrDead())
				{
					if (_CanAttack && _IsOnNavMesh && _ScanForTargets && _AttackTarget == null && _myBrain != null && _myBrain.CanBeInterrupted())
					{
						if (_OnlyFightWhenPlayerDistance <= 0 || CMStreetLogic.Get().DistanceXToPlayer(gameObject) < _OnlyFightWhenPlayerDistance)
						{
							CMStreetCompAttacker	target = FindClosestTarget();
							if (target != null)
							{
								// Gives the found target this entity as its own target, so the
								// fight is two-sided.
								ForceAttackReciprocal(target);
							}
						}
					}
				}
			}
		}


		//	AttackTarget interface:
		public bool IsDyingOrDead()
		{
			return _HP <= 0;
		}

		public bool CanAttackTarget(CMStreetCompAttacker inTarget)
		{
			if (!Globals.sCfg.GetBool("STREET.CompAttackerAllowAttacks", true))
			{
				return false;
			}

			// A melee attacker can only pick melee targets, while a non-melee attacker can pick
			// either kind.
			if (_IsMelee)
			{
				if (!inTarget._IsMelee)
				{
					return false;
				}
			}

			return _IsOnNavMesh && _CanAttack && inTarget._CanBeAttacked && CMStreetLogic.Get().CanFactionAttackFaction(_Faction, inTarget._Faction);
		}

		public void ForceAttackReciprocal(CMStreetCompAttacker inAttacker)
		{
			// Each side logs an error if it already has a target, but both still have their attack
			// flags set.
			StartMutualAttack(inAttacker);
			inAttacker.StartMutualAttack(this);
		}

		protected void StartMutualAttack(CMStreetCompAttacker inAttacker)
		{
			_CanBeAttacked = true;
			_CanAttack = true;

			if (_AttackTarget == null)
			{
				_AttackTarget = inAttacker;

				// Only melee entities change brain state here, and this needs a brain component.
				if (_IsMelee)
				{
					_myBrain.ChangeState<CMStreetAI_AttackMelee>();
				}
			}
			else
			{
				K.Log.Error(K.Unity.GetHierarchicalName(gameObject) + ": called StartAttack() but we already have an attack target: " + K.Unity.GetHierarchicalName(_AttackTarget.gameObject));
			}
		}

		public void
				EndAttack(bool inForceDefaultState = true)
		{
			_AttackTarget = null;
			// Half the interval means the next scan comes sooner, for example 2.5 seconds after an
			// interval of 5.
			_FindTargetsTimer = _FindTargetInterval / 2.0f;

			// Skipped while dying, so the dead state set by ReceiveDamage is not replaced.
			if (!IsDyingOrDead() && _myBrain.CanBeInterrupted())
			{
				_myBrain.ChangeState(null);
			}
		}

		public void
				MsgICommitedACime()
		{
			// Committing a crime makes this entity a valid target for others.
			_CanBeAttacked = true;
		}

		public void
				ReceiveDamage(float inDamage, string inType, CMStreetCompAttacker inAttacker)
		{
			// Damage after death is ignored, so the death steps run only once.
			if (IsDyingOrDead())
			{
				return;
			}

			if (_AttackCausesPanic)
			{
				// A null attacker counts as allowing panic; otherwise both sides must allow it.
				if (inAttacker == null || inAttacker._AttackCausesPanic)
				{
					CMStreetLogic.Get().PanicStart(gameObject.transform.position);
				}
			}

			// An invulnerable entity keeps its HP but still causes panic and plays the pain bark.
			if (!_IsInvloulnerable)
			{
				_CanAttack = true;
				_HP -= inDamage;
			}

			if (_HP <= 0)
			{
				_DeathTime = CMSceneLogic.Get().SceneTime;
				if (_mySpeaker)	{	_mySpeaker.PlayBark("die");	}
				_myBrain.ChangeState<CMStreetAI_Dead>();
				if (_AttackTarget)
				{
					// The opponent is released first; then this side's EndAttack keeps the dead
					// state because HP is already zero or below.
					_AttackTarget.EndAttack();
				}
				EndAttack(false);
			}
			else
			{	if (_mySpeaker) {_mySpeaker.PlayBark("pain");}	}
		}


		protected CMStreetCompAttacker
				FindClosestTarget()
		{
			CMStreetCompAttacker	rVal = null;
			float					bestDist = -1;


			if (sPossibleAttackers == null || sPossibleAttackers.Count == 0)
			{
				sPossibleAttackers = new List<CMStreetCompAttacker>(FindObjectsOfType<CMStreetCompAttacker>() );
			}


			foreach (var ea in sPossibleAttackers)
			{
				if (ea == this)	{	continue;	}

				if (!ea.gameObject.activeInHierarchy || ea.IsDyingOrDead())	{	continue;	}
				if (!CanAttackTarget(ea))	{	continue;	}
				// Skipping entities that are already fighting keeps each fight one-on-one.
				if (ea.IsFighting())	{	continue;	}

				float dist = Mathf.Abs((gameObject.transform.position.x - ea.gameObject.transform.position.x));

				if (dist > _FindTargetRange)	{	continue;	}

				// The null check takes the first valid candidate, because bestDist starts at -1.
				// For candidates at X distances 4, 2 and 12 with range 10, 12 is skipped and 2
				// wins.
				if (dist < bestDist || rVal == null)
				{
					rVal = ea;
					bestDist = dist;
				}
			}

			return rVal;
		}
	}
}

/*
 * Makes an NPC pick a molotov target near it along X, face it, and wait for the player to come
 * within _DistanceToStart on X. It then hands the target to the throw state marked as a crime. If
 * no target is in range, control goes back to the default state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using K;

namespace Headliner.AI
{
    public class CMStreetAI_CS_ThrowMolotovAtSomething : CMStreetAI_Base
    {
        protected NavMeshAgent _myNavMeshAgent;
        protected Animator _myAnimator;
        public CStreetMolotovTarget _ThrowTarget;
        protected bool _IsPlayerNearby;

        [Header("Settings")]
        public float _DistanceToStart = 10.0f;
        public float _MaxTargetDistance = 5.0f;

        public override void OnInitialize()
        {
            base.OnInitialize();
            _myAnimator = GetComponent<Animator>();
            _myNavMeshAgent = GetComponent<NavMeshAgent>();
        }

        public override void OnEnter()
        {
            base.OnEnter();
            _myNPC.StopCurrentMovement();

        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Find a Target
            if (_ThrowTarget == null)
            {
                // Searched only while no target is held, and distance is measured on X alone.
                CStreetMolotovTarget[] targets = FindObjectsOfType<CStreetMolotovTarget>();
                var possibles = new List<CStreetMolotovTarget>();
                foreach (var target in targets)
                {
                    var dist = Mathf.Abs(target.transform.position.x - gameObject.transform.position.x);
                    if (dist <= _MaxTargetDistance)
                        possibles.Add(target);
                }
                if (possibles.Count > 0)
                {
                    _ThrowTarget = Utils.ArrayRandomElement(possibles);
                    // Deactivating the chosen target keeps later FindObjectsOfType searches, which
                    // skip inactive objects, from offering it to another NPC. Its transform is
                    // still read below.
                    _ThrowTarget.gameObject.SetActive(false);
                }

                // With no candidate, the brain returns to the default state and the rest of this
                // update is skipped.
                if (_ThrowTarget == null)
                {
                    _myBrain.ChangeState(null);
                    return;
                }
            }

            // The NPC turns toward the target step by step on each update while waiting for the
            // player.
            _myNPC.RotateToIncremental(_ThrowTarget.transform.position);

            if (CMStreetLogic.Get().DistanceXToPlayer(gameObject) <= _DistanceToStart)
            {
                // The throw state is created on demand, flagged as a crime and given the target
                // before the switch, which the brain applies on its next update.
                var compThrow = _myBrain.GetOrAddState<CMStreetAI_Throw>();
                compThrow._IsCrime = true;
                compThrow.SetThrowTarget(_ThrowTarget.gameObject);
                _myBrain.ChangeState( compThrow);
            }
        }

        public override void OnExit()
        {
            base.OnExit();

        }
    }
}

/*
 * Steers one street entity's AI brain around Fungus conversations and scenario progress. At game
 * start it caches its Animator, NavMeshAgent, brain and spawn position, reads the scenario vars,
 * and moves the brain to the idle state if the current Dronno convo index is in a comma-separated
 * list. When a convo starts with this object as the speaker, the brain moves to a conversation
 * state. When such a convo ends, null is passed to ChangeState.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using Headliner;
using Headliner.AI;
using K;

namespace HeadlinerEp2
{
    public class CMHeadlinerEp2CompBrain_Dronno : CMStreetEntityCompBase
    {
        [Header("Conversation")]
        public bool _ConvoChangeAIState = true;

        public CMStreetAI_Base _ConvoAiState;

        [Header("Idle")]
        public string _BeIdleIfConvoIndex = string.Empty;

        public CMStreetAI_Base _IdleAiState;

        protected Animator _myAnimator;

        protected NavMeshAgent _myNavMeshAgent;

        protected CMHeadlinerEp2ScenarioVars _ScenarioVars;

        protected CMStreetCompAIBrain _myBrain;

        protected Vector3 _SpawnPos;

        public bool _DebugLog = false;

        public bool IsInConvo()
        {
            return
                CMFungusFlowchartController.CurrentConvo != null &&
                CMFungusFlowchartController.CurrentConvo.SpeakerGO == gameObject;
        }

        public override void OnGameStart()
        {
            base.OnGameStart();

            _myAnimator = Unity.GetChildComponentRecursive<Animator>(gameObject);
            _myNavMeshAgent = GetComponent<NavMeshAgent>();
            _myBrain = GetComponent<CMStreetCompAIBrain>();

            _ScenarioVars = CMHeadlinerEp2ScenarioProgress.Get().Vars;
            _SpawnPos = transform.position;

            // The brain's state is only changed here if the list is non-empty and an idle state is
            // assigned.
            if (!string.IsNullOrEmpty(_BeIdleIfConvoIndex) && _IdleAiState != null)
            {
                string[] splitConvoIndex = _BeIdleIfConvoIndex.Split(',');
                foreach (string convoIndex in splitConvoIndex)
                {
                    string trimmed = convoIndex.Trim().ToLower();

                    int parsedIndex = -1;
                    bool success = int.TryParse(trimmed, out parsedIndex);

                    // The first matching entry triggers the change, and break stops any further
                    // checks.
                    if (success && _ScenarioVars._DronnoConvoIndex == parsedIndex)
                    {
                        if (_DebugLog)
                            K.Log.Msg("Dronno changing to Idle state");

                        _myBrain.ChangeState(_IdleAiState);
                        break;
                    }
                }
            }
        }

        public override void OnGameUpdate()
        {
            base.OnGameUpdate();
        }

        //
        // Messages
        //

        public void MsgFungusConvoStarted(CMFungusFlowchartController.CConvoMessageParams inParams)
        {
            if (_DebugLog)
                K.Log.Msg("Dronno Convo Started!");

            // Convos spoken by other objects are ignored.
            if (inParams._SpeakerGO == gameObject && _ConvoChangeAIState == true)
            {
                // create convo state on the fly if needed
                if (_ConvoAiState == null)
                {
                    _ConvoAiState = _myBrain.GetOrAddState<HeadlinerEp2.AI.CMHeadlinerEp2StreetAI_Dog_Conversation>();
                    // If GetOrAddState returns null, conversation switching is turned off for this
                    // entity, so later start and end messages skip it as well.
                    _ConvoChangeAIState = _ConvoAiState != null;
                }

                _myBrain.ChangeState(_ConvoAiState);
            }
        }

        public void MsgFungusConvoEnded(CMFungusFlowchartController.CConvoMessageParams inParams)
        {
            if (_DebugLog)
                K.Log.Msg("Dronno Convo Finished!");

            if (inParams._SpeakerGO == gameObject && _ConvoChangeAIState == true)
            {
                // This uses the same speaker and flag check as the start handler, so only convos
                // that could change state on start reset it here.
                _myBrain.ChangeState(null);
            }
        }
    }
}

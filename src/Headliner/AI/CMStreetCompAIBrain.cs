/*
 * Runs a state machine whose states are CMStreetAI_Base components on the same GameObject. At game
 * start every state is disabled and initialized, a default is chosen (randomly from a list if
 * enabled), and the start or default state is queued. Requests only set a pending state. The next
 * OnGameUpdate exits and disables the current state, enables and enters the pending one, and skips
 * OnUpdate for that frame. After that, only the current state is updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Headliner.AI
{
    public class CMStreetCompAIBrain : CMStreetEntityCompBase
    {
        public CMStreetAI_Base _DefaultState;
        public CMStreetAI_Base _StartState;
        public bool _PickRandomDefaultState = true;
        public List<CMStreetAI_Base> _RandomDefaultStates = new List<CMStreetAI_Base>();

        public bool _DebugLog;

        protected CMStreetAI_Base _CurrentState;
        /// <summary>
        /// Holds the state components found at game start; states added later through GetOrAddState
        /// are not in this array.
        /// </summary>
        protected CMStreetAI_Base[] _States;
        /// <summary>
        /// Set by ChangeState and applied on the next OnGameUpdate; a later request in the same
        /// frame overwrites an earlier one.
        /// </summary>
        protected CMStreetAI_Base _PendingState;

        /// <summary>
        /// Added components are disabled and initialized here, matching what OnGameStart does for
        /// existing states, so they are ready for OnEnter.
        /// </summary>
        public T GetOrAddState<T>() where T : CMStreetAI_Base
        {
            T state = GetComponent<T>();
            if (state == null)
            {
                state = gameObject.AddComponent<T>();
                state.enabled = false;
                state.OnInitialize();
            }
            return state;
        }

        public virtual void SetDefaultState<T>() where T : CMStreetAI_Base
        {
            if (_DebugLog)
                Log("Setting Default state to " + typeof(T));
            // If no component of type T is attached, the default becomes null, and
            // ChangeState(null) then queues nothing.
            _DefaultState = GetComponent<T>();
        }

        public override void OnGameStart()
        {
            if (_DebugLog)
                Log("AI Brain Called OnGameStart");
            _States = GetComponents<CMStreetAI_Base>();
            for (int i = 0; i < _States.Length; i++)
            {
                _States[i].enabled = false;
                _States[i].OnInitialize();
            }
            // A random pick replaces any default set in the inspector.
            if (_PickRandomDefaultState && _RandomDefaultStates.Count > 0)
                _DefaultState = _RandomDefaultStates[UnityEngine.Random.Range(0, _RandomDefaultStates.Count)];
            // The start state is used only when a default exists; without one, nothing is queued.
            if (_DefaultState)
                ChangeState(_StartState == null ? _DefaultState : _StartState);
        }

        public override void OnGameUpdate()
        {
            base.OnGameUpdate();
            if (_PendingState)
            {
                // The outgoing state exits before being disabled, and the incoming one is enabled
                // before its OnEnter runs.
                if (_CurrentState)
                {
                    _CurrentState.OnExit();
                    _CurrentState.enabled = false;
                    if (_DebugLog)
                        Log("Transition State from " + _CurrentState.GetType() + " to " + _PendingState.GetType());
                }
                else if (_DebugLog)
                {
                    Log("Transition State from NULL to " + _PendingState.GetType());
                }
                _CurrentState = _PendingState;
                _PendingState = null;
                _CurrentState.enabled = true;
                _CurrentState.OnEnter();
            }
            else if (_CurrentState)
            {
                _CurrentState.OnUpdate();
            }
        }

        public virtual void ChangeState<T>() where T : CMStreetAI_Base
        {
            ChangeState(GetOrAddState<T>());
        }

        public virtual T ChangeAndAddState<T>() where T : CMStreetAI_Base
        {
            T state = GetOrAddState<T>();
            ChangeState(state);
            return state;
        }

        public virtual void ChangeState(CMStreetAI_Base inState)
        {
            if (_DebugLog)
                Log("ChangeState - Setting Pending state to " + (inState == null ? "NULL" : inState.GetType().ToString()));
            // A request for the current state is ignored, but null is swapped for the default only
            // after that check. So ChangeState(null) from inside the default state still exits and
            // re-enters it.
            if (_CurrentState == inState)
                return;
            _PendingState = inState == null ? _DefaultState : inState;
        }

        public virtual void ChangeStateToDefault()
        {
            if (_DebugLog)
                Log("ChangeState - Setting Pending state to DEFAUL");
            // Unlike ChangeState, this queues the default even when it is already current, so the
            // default state restarts.
            _PendingState = _DefaultState;
        }

        public virtual bool CanBeInterrupted()
        {
            // Returns true when there is no current state; otherwise the current state decides.
            return !_CurrentState || _CurrentState.CanBeInterrupted();
        }

        public bool IsState<T>() where T : CMStreetAI_Base
        {
            // Requires an exact type match, so a subclass of T does not count.
            return _CurrentState != null && _CurrentState.GetType() == typeof(T);
        }
    }
}

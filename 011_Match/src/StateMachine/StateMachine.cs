/*
 * Finite state machine over enum states and triggers, assembled with StateMachineBuilder.
 * Configure(state) returns a per-state builder that records entry, update and exit actions and
 * transitions into two dictionaries shared by all state builders. Build hands those same
 * dictionaries to the machine without copying, so configuring after Build still changes it. Fire
 * looks up (current state, trigger), takes the first target whose condition passes and runs exit,
 * transition action, state change and entry in that order; Update runs the current state's update
 * action.
 */
using System;
using System.Collections.Generic;

namespace Match.StateMachine
{
    public class StateMachine<TState, TTrigger> where TState : Enum where TTrigger : Enum
    {
        private readonly Dictionary<TransitionEntryPoint<TState, TTrigger>, List<TransitionEndPoint<TState>>> transitions;
        private readonly Dictionary<TState, StateActions<TState, TTrigger>> actions;

        public TState State
        {
            get;
            private set;
        }

        /// <summary>
        /// The initial state's entry action runs here; that state must have been configured, since
        /// the indexer throws KeyNotFoundException otherwise.
        /// </summary>
        public StateMachine(TState initialState,
            Dictionary<TransitionEntryPoint<TState, TTrigger>, List<TransitionEndPoint<TState>>> transitions,
            Dictionary<TState, StateActions<TState, TTrigger>> actions)
        {
            this.transitions = transitions;
            this.actions = actions;

            State = initialState;
            actions[State]?.OnEntry?.Invoke();
        }

        /// <summary>
        /// An unregistered (state, trigger) pair throws StateMachineException, while a registered
        /// pair whose conditions all fail does nothing. Targets are tried in registration order,
        /// and a null condition counts as true. Example: trigger Start registered to Run with a
        /// false condition, then to Walk with none, moves to Walk. A self-transition skips exit and
        /// entry and runs only the transition action.
        /// </summary>
        public void Fire(TTrigger trigger)
        {
            var key = new TransitionEntryPoint<TState, TTrigger>(State, trigger);
            if (transitions.TryGetValue(key, out List<TransitionEndPoint<TState>> endPoints))
            {
                foreach (var endPoint in endPoints)
                {
                    if (endPoint.Condition?.Invoke() ?? true)
                    {
                        bool sameState = State.Equals(endPoint.State);

                        // Both states need action entries; every configured state has one, but a
                        // target state never passed to Configure throws here.
                        StateActions<TState, TTrigger> exitActions = actions[State];
                        StateActions<TState, TTrigger> enterActions = actions[endPoint.State];

                        if (!sameState)
                        {
                            exitActions.OnExit?.Invoke();
                        }

                        if (exitActions.TransitionActions.TryGetValue((trigger, endPoint.State), out Action transitionAction))
                        {
                            transitionAction?.Invoke();
                        }

                        // State changes after the transition action, which therefore still sees
                        // the old state, and before the entry action, which sees the new one.
                        State = endPoint.State;

                        if (!sameState)
                        {
                            enterActions.OnEntry?.Invoke();
                        }

                        return;
                    }
                }
            }
            else
            {
                throw new StateMachineException($"Unregistered transition from state {State} by trigger {trigger}");
            }
        }

        /// <summary>
        /// Unlike Fire, a state without an actions entry is tolerated here.
        /// </summary>
        public void Update()
        {
            if (actions.TryGetValue(State, out StateActions<TState, TTrigger> stateActions))
            {
                stateActions.OnUpdate?.Invoke();
            }
        }
    }

    public class StateMachineBuilder<TState, TTrigger> where TState : Enum where TTrigger : Enum
    {
        private readonly Dictionary<TransitionEntryPoint<TState, TTrigger>, List<TransitionEndPoint<TState>>> transitions;
        private readonly Dictionary<TState, StateActions<TState, TTrigger>> actions;

        public StateMachineBuilder()
        {
            transitions = new Dictionary<TransitionEntryPoint<TState, TTrigger>, List<TransitionEndPoint<TState>>>(TransitionEntryPoint<TState, TTrigger>.EqualityComparer);
            actions = new Dictionary<TState, StateActions<TState, TTrigger>>();
        }

        public StateMachineStateBuilder Configure(TState state)
        {
            return new StateMachineStateBuilder(state, transitions, actions);
        }

        /// <summary>
        /// initializingAction runs before the machine is created, and so before the initial state's
        /// entry action.
        /// </summary>
        public StateMachine<TState, TTrigger> Build(TState initialState, Action initializingAction = null)
        {
            initializingAction?.Invoke();

            return new StateMachine<TState, TTrigger>(initialState, transitions, actions);
        }

        public class StateMachineStateBuilder
        {
            private readonly TState state;
            private readonly Dictionary<TransitionEntryPoint<TState, TTrigger>, List<TransitionEndPoint<TState>>> transitions;
            private readonly Dictionary<TState, StateActions<TState, TTrigger>> actions;

            /// <summary>
            /// The actions entry is created only the first time a state is configured, so
            /// configuring the same state again keeps its earlier settings.
            /// </summary>
            public StateMachineStateBuilder(TState state, Dictionary<TransitionEntryPoint<TState, TTrigger>, List<TransitionEndPoint<TState>>> transitions, Dictionary<TState, StateActions<TState, TTrigger>> actions)
            {
                this.state = state;
                this.transitions = transitions;
                this.actions = actions;

                if (!actions.ContainsKey(state))
                {
                    actions[state] = new StateActions<TState, TTrigger>
                    {
                        TransitionActions = new Dictionary<(TTrigger, TState), Action>(),
                    };
                }
            }

            public StateMachineStateBuilder OnEntry(Action entryAction)
            {
                actions[state].OnEntry = entryAction;
                return this;
            }

            public StateMachineStateBuilder OnUpdate(Action updateAction)
            {
                actions[state].OnUpdate = updateAction;
                return this;
            }

            public StateMachineStateBuilder OnExit(Action exitAction)
            {
                actions[state].OnExit = exitAction;
                return this;
            }

            /// <summary>
            /// Registering the same trigger again appends another end point, tried after the
            /// earlier ones. The action is stored per (trigger, target) pair, so a second
            /// transition to the same target replaces the first one's action.
            /// </summary>
            public StateMachineStateBuilder ConfigureTransition(TTrigger trigger, TState newState, Action action = null, Func<bool> condition = null)
            {
                var key = new TransitionEntryPoint<TState, TTrigger>(state, trigger);
                if (transitions.TryGetValue(key, out List<TransitionEndPoint<TState>> endPoints))
                {
                    endPoints.Add(new TransitionEndPoint<TState>(newState, condition));
                }
                else
                {
                    transitions[key] = new List<TransitionEndPoint<TState>> {new TransitionEndPoint<TState>(newState, condition)};
                }

                actions[state].TransitionActions[(trigger, newState)] = action;
                return this;
            }
        }
    }

    /// <summary>
    /// Key of the transitions table; the builder passes EqualityComparer so lookups compare state
    /// and trigger by EqualityComparer&lt;T&gt;.Default.
    /// </summary>
    public struct TransitionEntryPoint<TState, TTrigger> where TState : Enum where TTrigger : Enum
    {
        public TState State;
        public TTrigger Trigger;

        public TransitionEntryPoint(TState state, TTrigger trigger)
        {
            State = state;
            Trigger = trigger;
        }

        private sealed class EntryPointEqualityComparer : IEqualityComparer<TransitionEntryPoint<TState, TTrigger>>
        {
            public bool Equals(TransitionEntryPoint<TState, TTrigger> x, TransitionEntryPoint<TState, TTrigger> y)
            {
                return EqualityComparer<TState>.Default.Equals(x.State, y.State) && EqualityComparer<TTrigger>.Default.Equals(x.Trigger, y.Trigger);
            }

            public int GetHashCode(TransitionEntryPoint<TState, TTrigger> obj)
            {
                return HashCode.Combine(obj.State, obj.Trigger);
            }
        }

        public static IEqualityComparer<TransitionEntryPoint<TState, TTrigger>> EqualityComparer { get; } = new EntryPointEqualityComparer();
    }

    /// <summary>
    /// A null Condition makes this target always allowed.
    /// </summary>
    public struct TransitionEndPoint<TState> where TState : Enum
    {
        public TState State;
        public Func<bool> Condition;

        public TransitionEndPoint(TState state, Func<bool> condition)
        {
            State = state;
            Condition = condition;
        }
    }

    public class StateActions<TState, TTrigger> where TState : Enum where TTrigger : Enum
    {
        public Action OnEntry;
        public Action OnUpdate;
        public Action OnExit;
        /// <summary>
        /// Keyed by trigger and target state and stored on the source state's actions; Fire looks
        /// up the exiting state's table.
        /// </summary>
        public Dictionary<(TTrigger Trigger, TState State), Action> TransitionActions;

        public StateActions()
        {
            TransitionActions = new Dictionary<(TTrigger Trigger, TState State), Action>();
        }
    }

    public class StateMachineException : Exception
    {
        public StateMachineException(string message) : base(message) {}
    }
}

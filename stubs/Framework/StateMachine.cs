// Stand-in for the maker's state machine framework (DRAVATRO_StateMachine): int-keyed states, each with
// LOAD / UPDATE / FIXED_UPDATE / UNLOAD callbacks. SetState asks for a change; it takes place at the next
// OnUpdate or OnFixedUpdate, which then runs the new state's callbacks.
using System.Collections.Generic;

namespace DRAVATRO_StateMachine
{
    public class StateMachine
    {
        public enum CallbackType { LOAD, UPDATE, FIXED_UPDATE, UNLOAD }
        public delegate void StateMachineCallback();

        public const int NO_STATE = -1;

        private readonly Dictionary<int, Dictionary<CallbackType, List<StateMachineCallback>>> m_States = new Dictionary<int, Dictionary<CallbackType, List<StateMachineCallback>>>();

        public int CurrentState { get; private set; } = NO_STATE;
        public int NextState { get; private set; } = NO_STATE;
        public int PreviousState { get; private set; } = NO_STATE;

        public void AddState(int i_State)
        {
            if (!m_States.ContainsKey(i_State)) m_States[i_State] = new Dictionary<CallbackType, List<StateMachineCallback>>();
        }

        public void AddCallback(int i_State, CallbackType i_Type, StateMachineCallback i_Callback)
        {
            AddState(i_State);
            if (!m_States[i_State].TryGetValue(i_Type, out List<StateMachineCallback> list)) m_States[i_State][i_Type] = list = new List<StateMachineCallback>();
            list.Add(i_Callback);
        }

        public void SetState(int i_State) { NextState = i_State; }

        public void OnUpdate()
        {
            ChangeState();
            Call(CurrentState, CallbackType.UPDATE);
        }

        public void OnFixedUpdate()
        {
            ChangeState();
            Call(CurrentState, CallbackType.FIXED_UPDATE);
        }

        private void ChangeState()
        {
            while (NextState != NO_STATE)
            {
                int next = NextState;
                NextState = NO_STATE;
                Call(CurrentState, CallbackType.UNLOAD);
                PreviousState = CurrentState;
                CurrentState = next;
                Call(CurrentState, CallbackType.LOAD);
            }
        }

        private void Call(int i_State, CallbackType i_Type)
        {
            if (m_States.TryGetValue(i_State, out var callbacks) && callbacks.TryGetValue(i_Type, out List<StateMachineCallback> list))
            {
                foreach (StateMachineCallback callback in list.ToArray()) callback();
            }
        }
    }
}

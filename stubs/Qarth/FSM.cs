// Stand-in for the Qarth framework (namespace Qarth): small working replacement of its state
// machine: states made by a factory from registered types, the current one ticked by UpdateState.
using System;
using System.Collections.Generic;

namespace Qarth
{
    public abstract class FSMState<T>
    {
        public virtual void Enter(T owner) { }
        public virtual void Execute(T owner, float dt) { }
        public virtual void Exit(T owner) { }
    }

    public class FSMStateFactory<T>
    {
        readonly bool m_AlwaysCreate;
        readonly Dictionary<int, Type> m_Types = new Dictionary<int, Type>();
        readonly Dictionary<int, FSMState<T>> m_States = new Dictionary<int, FSMState<T>>();

        /// <summary>alwaysCreate: a new state object each time, else one kept per key.</summary>
        public FSMStateFactory(bool alwaysCreate) { m_AlwaysCreate = alwaysCreate; }

        public void RegisterState(int key, Type stateType) { m_Types[key] = stateType; }

        public FSMState<T> GetState(int key)
        {
            if (!m_AlwaysCreate && m_States.TryGetValue(key, out var s)) return s;
            if (!m_Types.TryGetValue(key, out var type)) return null;
            return m_States[key] = (FSMState<T>)Activator.CreateInstance(type);
        }
    }

    public class FSMStateMachine<T>
    {
        readonly T m_Owner;
        FSMState<T> m_Current;
        public FSMStateFactory<T> stateFactory;

        public FSMStateMachine(T owner) { m_Owner = owner; }

        public void SetCurrentStateByID(int key)
        {
            m_Current?.Exit(m_Owner);
            m_Current = stateFactory.GetState(key);
            m_Current?.Enter(m_Owner);
        }

        public void UpdateState(float dt) { m_Current?.Execute(m_Owner, dt); }
    }
}

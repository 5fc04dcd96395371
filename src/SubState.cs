using UnityEngine;

/// <summary>
/// Offers the same lifecycle hooks as State but is owned by a State rather than a MonoBehaviour;
/// each hook does nothing until overridden.
/// </summary>
public class SubState
{
    private State m_Owner = null;

    public State Owner
    {
        get { return m_Owner; }
    }

    public SubState(State owner)
    {
        m_Owner = owner;
    }

    public virtual void OnLoad() { }
    public virtual void OnEnter() { }
    public virtual void OnFixedUpdate() { }
    public virtual void OnUpdate() { }
    public virtual void OnLateUpdate() { }
    public virtual void OnExit() { }
    public virtual void OnUnload() { }
}

using UnityEngine;

/// <summary>
/// Base for states bound to a MonoBehaviour owner; each lifecycle hook is an empty virtual, so a
/// subclass overrides only the steps it needs.
/// </summary>
public class State
{
    private MonoBehaviour m_Owner = null;

    public MonoBehaviour Owner
    {
        get { return m_Owner; }
    }

    public State(MonoBehaviour owner)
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

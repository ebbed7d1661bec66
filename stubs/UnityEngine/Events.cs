// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvents with persistent (scene)
// and runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events;

public delegate void UnityAction();
public delegate void UnityAction<T0>(T0 arg0);
public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

public enum UnityEventCallState { Off, EditorAndRuntime, RuntimeOnly }

/// <summary>
/// An event: persistent calls (what a scene serializes; Instantiate re-targets them) then runtime
/// listeners.
/// </summary>
[Serializable]
public abstract class UnityEventBase
{
    class PersistentCall
    {
        public object target;
        public MethodInfo method;
        public int mode;
        public object argument;
        public UnityEventCallState state = UnityEventCallState.RuntimeOnly;
    }

    List<PersistentCall> m_Calls = new List<PersistentCall>();
    readonly List<Delegate> m_Listeners = new List<Delegate>();

    public int GetPersistentEventCount() => m_Calls.Count;
    public void SetPersistentListenerState(int index, UnityEventCallState state) => m_Calls[index].state = state;
    public void RemoveAllListeners() => m_Listeners.Clear();

    void AddCall(Delegate call, int mode, object argument)
    {
        m_Calls.Add(new PersistentCall { target = call.Target, method = call.Method, mode = mode, argument = argument });
    }
    public void AddPersistentListener(UnityAction call) => AddCall(call, 0, null);
    public void AddPersistentListener<A>(UnityAction<A> call, A argument) => AddCall(call, 2, argument);
    protected void AddDynamicListener(Delegate call) => AddCall(call, 1, null);

    protected void AddDelegate(Delegate call) => m_Listeners.Add(call);

    protected void InvokeAll(params object[] args)
    {
        var calls = m_Calls.ToArray();
        var listeners = m_Listeners.ToArray();
        // Unity skips a persistent call or runtime listener whose target is a destroyed Object;
        // this stub invokes every call and listener regardless of its target.
        foreach (var c in calls)
            if (c.state != UnityEventCallState.Off)
                c.method.Invoke(c.target, BindingFlags.DoNotWrapExceptions, null,
                    c.mode == 0 ? null : c.mode == 1 ? args : new[] { c.argument }, null);
        foreach (var l in listeners)
            l.Method.Invoke(l.Target, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    internal UnityEventBase Clone(Dictionary<Object, Object> map)
    {
        var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
        e.m_Calls = new List<PersistentCall>();
        foreach (var c in m_Calls)
            e.m_Calls.Add(new PersistentCall
            {
                target = c.target is Object o && map.TryGetValue(o, out var t) ? t : c.target,
                method = c.method,
                mode = c.mode,
                argument = c.argument is Object a && map.TryGetValue(a, out var b) ? b : c.argument,
                state = c.state
            });
        return e;
    }
}

[Serializable]
public class UnityEvent : UnityEventBase
{
    public void AddListener(UnityAction call) => AddDelegate(call);
    public void Invoke() => InvokeAll();
}

[Serializable]
public class UnityEvent<T0> : UnityEventBase
{
    public void AddListener(UnityAction<T0> call) => AddDelegate(call);
    public void AddPersistentListener(UnityAction<T0> call) => AddDynamicListener(call);
    public void Invoke(T0 arg0) => InvokeAll(arg0);
}

[Serializable]
public class UnityEvent<T0, T1> : UnityEventBase
{
    public void AddListener(UnityAction<T0, T1> call) => AddDelegate(call);
    public void Invoke(T0 arg0, T1 arg1) => InvokeAll(arg0, arg1);
}

[Serializable]
public class UnityEvent<T0, T1, T2> : UnityEventBase
{
    public void AddListener(UnityAction<T0, T1, T2> call) => AddDelegate(call);
    public void Invoke(T0 arg0, T1 arg1, T2 arg2) => InvokeAll(arg0, arg1, arg2);
}

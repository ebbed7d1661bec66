// Stand-in for UnityEngine: Object, GameObject, Component, Transform, RectTransform, Behaviour,
// MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine;

/// <summary>Base of every engine object; a destroyed object compares equal to null.</summary>
public class Object
{
    static int s_NextId;
    int m_InstanceID = ++s_NextId;
    string m_Name = "";
    internal bool m_Destroyed;

    public virtual string name { get => m_Name; set => m_Name = value; }
    public HideFlags hideFlags { get; set; }
    public int GetInstanceID() => m_InstanceID;
    public override string ToString() => name + " (" + GetType().FullName + ")";

    static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
    public static bool operator ==(Object a, Object b)
    {
        bool an = IsNull(a), bn = IsNull(b);
        return an || bn ? an && bn : ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !IsNull(o);

    internal virtual Object CloneObject()
    {
        var c = (Object)MemberwiseClone();
        c.m_InstanceID = ++s_NextId;
        return c;
    }

    public static void Destroy(Object obj, float t = 0f) { if (obj) Runtime.s_Destroys.Add((obj, Runtime.s_Time + t)); }

    public static void DestroyImmediate(Object obj)
    {
        if (!obj) return;
        if (obj is GameObject go)
        {
            go.Kill();
            go.m_Transform.SetParentRaw(null);
        }
        else if (obj is Component c)
        {
            c.Kill();
            c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
        }
        else obj.m_Destroyed = true;
    }

    public static Object Instantiate(Object original) => Clone(original, null, false);
    public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false);
    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        => (T)Clone(original, parent, worldPositionStays);

    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    public static Object FindObjectOfType(Type type)
        => Runtime.s_All.Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components).FirstOrDefault(c => type.IsInstanceOfType(c));

    static readonly object Skip = new object();
    static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

    static Object Clone(Object original, Transform parent, bool stays)
    {
        var go = original as GameObject ?? (original as Component)?.m_GameObject;
        if (go == null) return original.CloneObject();
        var map = new Dictionary<Object, Object>();
        var root = CloneTree(go, map);
        foreach (var pair in map)
            if (pair.Key is Component oc)
            {
                var cc = (Component)pair.Value;
                CopyFields(oc, cc, oc.GetType(), map, 0);
                if (oc is Behaviour ob) ((Behaviour)cc).m_Enabled = ob.m_Enabled;
            }
        root.name = go.name + "(Clone)";
        if (parent != null) root.m_Transform.SetParentRaw(parent, stays);
        root.Refresh();
        return map[original];
    }

    static GameObject CloneTree(GameObject o, Dictionary<Object, Object> map)
    {
        var c = new GameObject(o.name) { m_ActiveSelf = o.m_ActiveSelf, m_Tag = o.m_Tag, layer = o.layer };
        map[o] = c;
        map[o.m_Transform] = c.m_Transform;
        foreach (var oc in o.m_Components)
            if (!(oc is Transform)) map[oc] = c.AddRaw(oc.GetType());
        foreach (var child in o.m_Transform.m_Children)
            CloneTree(child.m_GameObject, map).m_Transform.SetParentRaw(c.m_Transform);
        return c;
    }

    internal static FieldInfo[] SerializedFields(Type t)
    {
        if (s_Fields.TryGetValue(t, out var f)) return f;
        var list = new List<FieldInfo>();
        for (var b = t; b != null; b = b.BaseType)
            list.InsertRange(0, b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(x => !x.IsInitOnly && !x.IsLiteral
                    && ((x.IsPublic && (x.Attributes & FieldAttributes.NotSerialized) == 0) || x.IsDefined(typeof(SerializeField), true))));
        return s_Fields[t] = list.ToArray();
    }

    static void CopyFields(object from, object to, Type t, Dictionary<Object, Object> map, int depth)
    {
        foreach (var f in SerializedFields(t))
        {
            var v = CopyValue(f.GetValue(from), map, depth);
            if (v != Skip) f.SetValue(to, v);
        }
    }

    internal static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
    {
        if (v == null) return null;
        if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
        if (v is UnityEventBase e) return e.Clone(map);
        var t = v.GetType();
        if (t.IsPrimitive || t.IsEnum || v is string) return v;
        if (depth >= 10 || v is Delegate) return Skip;
        if (v is Array a)
        {
            var n = Array.CreateInstance(t.GetElementType(), a.Length);
            for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
            return n;
        }
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            var n = (IList)Activator.CreateInstance(t);
            foreach (var x in (IList)v) n.Add(CopyValue(x, map, depth + 1));
            return n;
        }
        if (!t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("System"))
            return t.IsValueType ? v : Skip;
        if (!t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null)
            return Skip;
        var copy = t.IsValueType ? v : Activator.CreateInstance(t, true);
        CopyFields(v, copy, t, map, depth + 1);
        return copy;
    }
}

/// <summary>A scene object: a transform, components and children.</summary>
public class GameObject : Object
{
    internal readonly List<Component> m_Components = new List<Component>();
    internal Transform m_Transform;
    internal bool m_ActiveSelf = true;
    internal string m_Tag = "Untagged";

    public GameObject() : this("New Game Object") { }
    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        // Each GameObject here is built with a RectTransform, whereas Unity gives a new GameObject
        // a plain Transform.
        m_Transform = (Transform)AddRaw(typeof(RectTransform));
        Runtime.s_All.Add(this);
        Runtime.s_Roots.Add(this);
        foreach (var t in components) AddComponent(t);
    }

    public Transform transform => m_Transform;
    public GameObject gameObject => this;
    public bool activeInHierarchy
        => m_ActiveSelf && !m_Destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);
    public string tag { get => m_Tag; set => m_Tag = value; }
    public int layer { get; set; }
    public bool CompareTag(string tag) => m_Tag == tag;

    public void SetActive(bool value)
    {
        if (m_ActiveSelf == value) return;
        bool was = activeInHierarchy;
        m_ActiveSelf = value;
        if (was != activeInHierarchy) Refresh();
    }

    internal void Refresh()
    {
        if (Runtime.s_Loading) return;
        foreach (var c in m_Components.ToArray()) c.Sync();
        foreach (var t in m_Transform.m_Children.ToArray()) t.m_GameObject.Refresh();
    }

    internal Component AddRaw(Type type)
    {
        var c = (Component)Activator.CreateInstance(type, true);
        c.m_GameObject = this;
        m_Components.Add(c);
        return c;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type componentType)
    {
        var c = AddRaw(componentType);
        c.Sync();
        return c;
    }

    public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed);
    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
    public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();
    public T GetComponentInParent<T>()
    {
        var c = GetComponent(typeof(T));
        // No active check is made here, so a component on an inactive object is found, whereas
        // Unity's parameterless GetComponentInParent looks only on active objects.
        return c != null || m_Transform.m_Parent == null ? (T)(object)c : m_Transform.m_Parent.m_GameObject.GetComponentInParent<T>();
    }
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        => Walk().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.m_Components.OfType<T>()).ToArray();

    internal IEnumerable<GameObject> Walk()
    {
        yield return this;
        foreach (var t in m_Transform.m_Children.ToArray())
            foreach (var g in t.m_GameObject.Walk()) yield return g;
    }

    static IEnumerable<GameObject> ActiveObjects() => Runtime.s_Roots.ToArray().SelectMany(r => r.Walk()).Where(g => g.activeInHierarchy);

    public static GameObject Find(string name)
    {
        if (!name.Contains('/')) return ActiveObjects().FirstOrDefault(g => g.name == name);
        var parts = name.TrimStart('/').Split('/');
        var starts = name.StartsWith("/") ? Runtime.s_Roots.ToArray().Where(g => g.activeInHierarchy) : ActiveObjects();
        return starts.Select(g => Match(g, parts, 0)).FirstOrDefault(g => g != null);
    }

    static GameObject Match(GameObject g, string[] parts, int i)
    {
        if (g.name != parts[i] || !g.activeInHierarchy) return null;
        return i == parts.Length - 1 ? g : g.m_Transform.m_Children.Select(c => Match(c.m_GameObject, parts, i + 1)).FirstOrDefault(x => x != null);
    }

    /// <summary>
    /// A tag that matches no object gives null here even if it was never defined, unlike Unity,
    /// which throws for a tag missing from its tag list.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => ActiveObjects().FirstOrDefault(g => g.m_Tag == tag);

    internal void Kill()
    {
        foreach (var c in m_Components.ToArray()) c.Kill();
        foreach (var t in m_Transform.m_Children.ToArray()) t.m_GameObject.Kill();
        foreach (var c in m_Components) c.m_Destroyed = true;
        m_Destroyed = true;
        Runtime.s_All.Remove(this);
        Runtime.s_Roots.Remove(this);
    }
}

/// <summary>Base of everything attached to a GameObject.</summary>
public class Component : Object
{
    internal GameObject m_GameObject;
    internal bool m_Awoken, m_Live;

    public GameObject gameObject => m_GameObject;
    public Transform transform => m_GameObject.m_Transform;
    public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
    public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
    public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

    public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
    public T GetComponent<T>() => m_GameObject.GetComponent<T>();
    public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
    public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
    public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

    /// Runs Awake/OnEnable/OnDisable to match the current active and enabled state.
    internal void Sync()
    {
        if (Runtime.s_Loading || m_Destroyed) return;
        if (m_GameObject.activeInHierarchy && !m_Awoken)
        {
            m_Awoken = true;
            Runtime.Send(this, "Awake");
        }
        bool live = !m_Destroyed && m_GameObject.activeInHierarchy && (this as Behaviour)?.m_Enabled != false;
        if (!m_GameObject.activeInHierarchy && this is MonoBehaviour mb) mb.StopAllCoroutines();
        if (live == m_Live) return;
        m_Live = live;
        if (live)
        {
            Runtime.Send(this, "OnEnable");
            if (this is MonoBehaviour m && !m.m_Started) Runtime.s_StartQueue.Add(m);
        }
        else Runtime.Send(this, "OnDisable");
    }

    internal void Kill()
    {
        if (m_Live)
        {
            m_Live = false;
            Runtime.Send(this, "OnDisable");
        }
        if (m_Awoken) Runtime.Send(this, "OnDestroy");
        if (this is MonoBehaviour mb)
        {
            mb.StopAllCoroutines();
            mb.CancelInvoke();
        }
    }
}

/// <summary>Position in the hierarchy: parent, ordered children and local placement.</summary>
public class Transform : Component
{
    internal Transform m_Parent;
    internal readonly List<Transform> m_Children = new List<Transform>();
    [SerializeField] Vector3 m_LocalPosition;
    [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
    [SerializeField] Vector3 m_LocalScale = Vector3.one;

    public Transform parent { get => m_Parent; set => SetParent(value, true); }
    public Transform root => m_Parent == null ? this : m_Parent.root;
    public int childCount => m_Children.Count;
    public Transform GetChild(int index) => m_Children[index];

    public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
    public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
    public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
    public Vector3 position
    {
        // World position here is the parent's world position plus the local position, ignoring the
        // parent's rotation and scale, unlike Unity: a parent at (1, 0, 0) turned 90 degrees about
        // Y with a child at local (1, 0, 0) gives (2, 0, 0) here, where Unity gives (1, 0, -1).
        get => m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition;
        set => m_LocalPosition = m_Parent == null ? value : value - m_Parent.position;
    }
    public Quaternion rotation
    {
        get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
        set => m_LocalRotation = m_Parent == null ? value : Inverse(m_Parent.rotation) * value;
    }
    static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public void SetParent(Transform parent) => SetParent(parent, true);
    public void SetParent(Transform parent, bool worldPositionStays)
    {
        bool was = m_GameObject.activeInHierarchy;
        SetParentRaw(parent, worldPositionStays);
        if (was != m_GameObject.activeInHierarchy) m_GameObject.Refresh();
    }

    internal void SetParentRaw(Transform parent, bool worldPositionStays = false)
    {
        Vector3 pos = position;
        Quaternion rot = rotation;
        if (m_Parent != null) m_Parent.m_Children.Remove(this);
        else Runtime.s_Roots.Remove(m_GameObject);
        m_Parent = parent;
        if (parent != null) parent.m_Children.Add(this);
        else if (!m_Destroyed) Runtime.s_Roots.Add(m_GameObject);
        if (worldPositionStays)
        {
            position = pos;
            rotation = rot;
        }
    }

    public Transform Find(string name)
    {
        var t = this;
        foreach (var part in name.Split('/'))
            if ((t = t.m_Children.FirstOrDefault(c => c.name == part)) == null) return null;
        return t;
    }

    public int GetSiblingIndex() => m_Parent == null ? Runtime.s_Roots.IndexOf(m_GameObject) : m_Parent.m_Children.IndexOf(this);
    public void SetSiblingIndex(int index)
    {
        // Root objects keep their order here, as the index is ignored, whereas Unity reorders root
        // objects within their scene.
        if (m_Parent == null) return;
        m_Parent.m_Children.Remove(this);
        m_Parent.m_Children.Insert(Math.Max(0, Math.Min(index, m_Parent.m_Children.Count)), this);
    }
    public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
}

/// <summary>The transform of every object here: adds a size.</summary>
public class RectTransform : Transform
{
    [SerializeField] Vector2 m_SizeDelta;

    public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
    /// <summary>
    /// The rect here always starts at (0, 0) with sizeDelta as its size, whereas Unity places it by
    /// the pivot and sizes it from the anchors too, so a default centred pivot gives x of minus
    /// half the width there.
    /// </summary>
    public Rect rect => new Rect(0, 0, m_SizeDelta.x, m_SizeDelta.y);
}

/// <summary>A component that can be enabled and disabled.</summary>
public class Behaviour : Component
{
    internal bool m_Enabled = true;

    public bool enabled { get => m_Enabled; set { m_Enabled = value; Sync(); } }
    public bool isActiveAndEnabled => m_Enabled && m_GameObject.activeInHierarchy;
}

/// <summary>Base of the game's scripts: life cycle messages, coroutines and Invoke.</summary>
public class MonoBehaviour : Behaviour
{
    internal bool m_Started;

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (!m_GameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            return null;
        }
        var c = new Coroutine(this, routine);
        Runtime.s_Coroutines.Add(c);
        c.Step();
        return c;
    }
    public void StopCoroutine(Coroutine routine) => routine?.Stop();
    public void StopCoroutine(IEnumerator routine)
    {
        foreach (var c in Runtime.s_Coroutines.ToArray())
            if (c.m_Owner == this && c.m_Routine == routine) c.Stop();
    }
    public void StopAllCoroutines()
    {
        foreach (var c in Runtime.s_Coroutines.ToArray())
            if (c.m_Owner == this) c.Stop();
    }

    public void Invoke(string methodName, float time)
    {
        Runtime.s_Invokes.Add((this, methodName, Runtime.s_Time + time, Time.frameCount));
    }
    public void CancelInvoke() => Runtime.s_Invokes.RemoveAll(i => i.owner == this);

    public static void print(object message) => Debug.Log(message);
}

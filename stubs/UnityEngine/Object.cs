// Stand-in for the Unity engine: objects, game objects, components and their hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : m_Name; }
            set { m_Name = value; }
        }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }
        public static bool operator ==(Object a, Object b) { return a ? ReferenceEquals(a, b) : !b; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { Engine.s_PendingDestroy.Add(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = ((target as GameObject) ?? ((Component)target).gameObject).transform;
            while (t.parent != null)
                t = t.parent;
            t.gameObject.m_Keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Live().OfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Live().OfType<T>().ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject clone = null;
            Engine.Build(() => clone = Engine.Clone((GameObject)(Object)original, null));
            return (T)(Object)clone;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true, m_Keep;

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            m_Components.Add(transform);
            Engine.s_Objects.Add(this);
            foreach (Type t in components)
                AddComponent(t);
        }

        public Transform transform { get; private set; }
        public int layer { get; set; }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy { get { return m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(r.m_Type) == null)
                    AddComponent(r.m_Type);
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            Engine.SetDefaults(c, 0);
            m_Components.Add(c);
            Engine.Awaken(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component GetComponent(Type type) { return m_Components.FirstOrDefault(type.IsInstanceOfType); }
        public T GetComponent<T>() { return m_Components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>()
        {
            if (!activeInHierarchy)
                return new T[0];
            return m_Components.OfType<T>().Concat(transform.m_Children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public void SetActive(bool value)
        {
            bool tWas = activeInHierarchy;
            m_Active = value;
            if (tWas != activeInHierarchy)
                Engine.ActiveChanged(this, value);
        }
    }

    public class Component : Object
    {
        internal bool m_Awoken, m_Started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        internal virtual void Awake() { }
        internal virtual void Enable(bool aEnable) { }
        internal virtual void Tick() { }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> m_Children = new List<Transform>();
        Transform m_Parent;
        Vector3 m_Local;

        public Vector3 position
        {
            get { return m_Parent == null ? m_Local : m_Parent.position + m_Local; }
            set { m_Local = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public void SetParent(Transform p)
        {
            Vector3 tWorld = position;
            if (m_Parent != null)
                m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null)
                p.m_Children.Add(this);
            position = tWorld;
        }

        public void Translate(Vector3 translation) { position += translation; }
        public Vector3 TransformPoint(Vector3 point) { return position + point; }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Engine.Send(this, methodName)); }

        internal override void Awake() { Engine.Send(this, "Awake"); }

        internal override void Enable(bool aEnable)
        {
            Engine.Send(this, aEnable ? "OnEnable" : "OnDisable");
            if (!aEnable)
                Engine.s_Routines.RemoveAll(r => r.owner == this);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T tObject = (T)Activator.CreateInstance(typeof(T));
            Engine.SetDefaults(tObject, 0);
            return tObject;
        }
    }
}

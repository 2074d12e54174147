// Stand-in for the Unity engine (UnityEngine): the object model. Objects, GameObjects with their
// components, Transforms and Behaviours, with Unity's rule that a destroyed object equals null.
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
        private string m_Name = string.Empty;
        private static int s_NextId;
        private readonly int m_InstanceId = ++s_NextId;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }


        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return other is Object && this == (Object)other; }
        public override int GetHashCode() { return m_InstanceId; }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original); }

        public static void Destroy(Object obj) { PlayerLoop.DestroyAtEndOfFrame(obj); }
        public static void DestroyImmediate(Object obj) { PlayerLoop.DestroyNow(obj); }

        /// <summary>The first live component of the type on an active GameObject, as Unity returns it.</summary>
        public static Object FindObjectOfType(Type type)
        {
            return PlayerLoop.LiveComponents().FirstOrDefault(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type)
        {
            return PlayerLoop.LiveComponents().Where(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        private Transform m_Transform;

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            PlayerLoop.Register(this);
            PlayerLoop.Register(m_Transform);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any number is kept here; Unity accepts only layers 0 to 31 and logs an error for any
        /// other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// The tag is stored exactly as given and CompareTag just compares strings, while Unity
        /// throws when a tag not defined in the project is set and logs an error when CompareTag is
        /// given one.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_IsAsset || m_Destroyed) return false;
                var parent = m_Transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            var before = Subtree().Select(g => g.activeInHierarchy).ToList();
            m_ActiveSelf = value;
            ApplyActivation(before);
        }

        internal void ApplyActivation(List<bool> before)
        {
            var all = Subtree().ToList();
            for (int i = 0; i < all.Count; i++)
            {
                bool now = all[i].activeInHierarchy;
                if (now == before[i]) continue;
                foreach (var c in all[i].m_Components.ToArray())
                {
                    var b = c as Behaviour;
                    if (b == null) continue;
                    if (now) Lifecycle.Activate(b);
                    else if (b.m_Awoken)
                    {
                        if (b.enabled) Lifecycle.Call(b, "OnDisable");
                        Coroutines.StopAll(b as MonoBehaviour);
                    }
                }
            }
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in m_Transform.m_Children.ToArray())
                foreach (var g in child.gameObject.Subtree()) yield return g;
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type of each RequireComponent attribute is added in this stub;
                // Unity also adds the second and third types the attribute can name.
                var t = req.m_Type0;
                if (!t.IsAbstract && !t.IsAssignableFrom(type) && GetComponent(t) == null) AddComponent(t);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            PlayerLoop.Register(c);
            var b = c as Behaviour;
            if (b != null && activeInHierarchy) Lifecycle.Activate(b);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return m_Components.FirstOrDefault(c => !c.m_Destroyed && type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component[] GetComponents(Type type) { return m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentsInChildren(type, false).FirstOrDefault();
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return Subtree().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.GetComponents(type)).ToArray();
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed) received |= Lifecycle.Send(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (var g in Subtree().Where(x => x.activeInHierarchy).ToList())
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour && !c.m_Destroyed) received |= Lifecycle.Send(c, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string t) { return m_GameObject.CompareTag(t); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, parameter, options); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awoken;
        internal bool m_Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject == null || !m_GameObject.activeInHierarchy || !m_Awoken) return;
                Lifecycle.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Transform m_Parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }
        public void SetParent(Transform newParent) { SetParent(newParent, true); }
        /// <summary>
        /// With worldPositionStays only the world position is kept here; Unity also keeps world
        /// rotation and scale by adjusting the local values, and Unity refuses a new parent that is
        /// this transform or one of its descendants, which this stub does not check.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var go = gameObject;
            var before = go.Subtree().Select(g => g.activeInHierarchy).ToList();
            var world = position;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = newParent;
            if (newParent != null) newParent.m_Children.Add(this);
            if (worldPositionStays) position = world;
            // moving under an active or inactive parent changes activeInHierarchy as SetActive does
            go.ApplyActivation(before);
        }

        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }
        public Transform FindChild(string name) { return Find(name); }
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                t = t.m_Children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public bool IsChildOf(Transform other) { for (var t = this; t != null; t = t.m_Parent) if (t == other) return true; return false; }
        public IEnumerator GetEnumerator() { return m_Children.ToList().GetEnumerator(); }

        public Vector3 lossyScale
        {
            get { var s = localScale; return m_Parent == null ? s : Vector3.Scale(m_Parent.lossyScale, s); }
        }
        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        /// <summary>
        /// Points are mapped by position and lossy scale only, because this stub has no rotation:
        /// localEulerAngles never affects position, TransformPoint or InverseTransformPoint, unlike
        /// Unity.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale; var d = p - position;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }
    }
}

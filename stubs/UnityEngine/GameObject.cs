// Stand-in for Unity's UnityEngine.GameObject (engine not available here): components, tag, activation
// (Awake/OnEnable/OnDisable, stopping coroutines), SendMessage. Every object's transform is a RectTransform.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_Transform;
        bool m_ActiveSelf = true;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            this.components.Add(m_Transform);
            foreach (Type t in components) AddComponent(t);
        }

        // A bare object for Instantiate, which copies the components itself.
        internal GameObject(GameObject source)
        {
            name = source.name;
            m_Tag = source.m_Tag;
            m_ActiveSelf = source.m_ActiveSelf;
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        /// <summary>
        /// Any string is stored as the tag in this stub. Unity throws when the tag is not defined
        /// in its tag manager.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            ActiveChanged(was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return m_Transform;
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c;
            if (componentType.GetConstructor(Type.EmptyTypes) != null) c = (Component)Activator.CreateInstance(componentType);
            else c = (Component)RuntimeHelpers.GetUninitializedObject(componentType);
            c.m_GameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
                if (!Engine.loading && activeInHierarchy) mb.Wake(null);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public void SendMessage(string methodName) { Send(methodName, null, false); }
        public void SendMessage(string methodName, object value) { Send(methodName, value, true); }

        void Send(string methodName, object value, bool withValue)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                if (withValue && Engine.Send(mb, methodName, value)) received = true;
                else if (Engine.Send(mb, methodName)) received = true;
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// A tag nobody uses gives an empty array in this stub. Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.FindAll(o => !o.destroyed && o.m_Tag == tag && o.activeInHierarchy).ToArray();
        }

        /// <summary>
        /// A tag nobody uses gives null in this stub. Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.Find(o => !o.destroyed && o.m_Tag == tag && o.activeInHierarchy);
        }

        // Runs Awake/OnEnable on this object and its active children; `woken` collects the Awakes run.
        internal void Activate(List<MonoBehaviour> woken)
        {
            foreach (Component c in components.ToArray())
            {
                if (!activeInHierarchy) return;
                if (c is MonoBehaviour mb && mb.alive) mb.Wake(woken);
            }
            foreach (Transform t in m_Transform.children.ToArray())
                if (t.gameObject.m_ActiveSelf && activeInHierarchy) t.gameObject.Activate(woken);
        }

        // OnDisable and the end of every coroutine, on this object and its children.
        internal void Deactivate()
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb) mb.Sleep();
            foreach (Transform t in m_Transform.children.ToArray())
                if (t.gameObject.m_ActiveSelf) t.gameObject.Deactivate();
        }

        internal void ActiveChanged(bool was)
        {
            if (Engine.loading || destroyed) return;
            bool now = activeInHierarchy;
            if (!was && now) Activate(null);
            else if (was && !now) Deactivate();
        }

        internal void DestroyTree()
        {
            if (!Engine.loading && activeInHierarchy) Deactivate();
            if (m_Transform.m_Parent != null) m_Transform.m_Parent.children.Remove(m_Transform);
            m_Transform.m_Parent = null;
            MarkDestroyed();
        }

        void MarkDestroyed()
        {
            foreach (Transform t in m_Transform.children.ToArray()) t.gameObject.MarkDestroyed();
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.awoken) Engine.Send(mb, "OnDestroy");
                }
                c.destroyed = true;
            }
            destroyed = true;
        }
    }
}

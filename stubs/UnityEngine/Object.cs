// Stand-in for Unity's UnityEngine.Object (engine not available here): name, "== null once destroyed",
// Instantiate (clones a hierarchy and remaps references inside it) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        // False once destroyed; a component also needs an object (one made with plain `new` has none).
        internal virtual bool alive { get { return !destroyed; } }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null), yNull = ReferenceEquals(y, null);
            if (xNull && yNull) return true;
            if (yNull) return !x.alive;
            if (xNull) return !y.alive;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // Destroys at the end of the current (or next) frame, as in Unity.
        public static void Destroy(Object obj) { Engine.DestroyLater(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>
        /// The allowDestroyingAssets flag is ignored here and the object is always destroyed,
        /// whereas Unity refuses to destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, true, position, rotation);
        }

        static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (ReferenceEquals(source, null))
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.destroyed = false;
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (Object o in map.Values)
                if (o is Component c && !(c is Transform)) RemapFields(c, map);
            if (placed) { root.transform.position = position; root.transform.rotation = rotation; }
            if (parent != null) root.transform.Attach(parent);
            if (!Engine.loading && root.activeInHierarchy) root.Activate(null);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source);
            map[source] = go;
            foreach (Component c in source.components)
            {
                // MemberwiseClone copies every field, private unserialized ones included. Unity's
                // Instantiate copies only serialized fields.
                var copy = (Component)c.MemberwiseClone();
                copy.destroyed = false;
                copy.m_GameObject = go;
                if (copy is Transform t)
                {
                    t.m_Parent = null;
                    t.children = new List<Transform>();
                    go.m_Transform = t;
                }
                if (copy is MonoBehaviour mb)
                {
                    mb.awoken = mb.started = mb.enabledCalled = false;
                    Engine.behaviours.Add(mb);
                }
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.Attach(go.transform);
            return go;
        }

        // Field values are copied shallowly; references into the original hierarchy point at the clone's
        // parts; arrays and lists are copied (as Unity serializes them); events start without listeners.
        static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    object remapped = Remap(value, map);
                    if (value is UnityEventBase) remapped = Activator.CreateInstance(value.GetType());
                    else if (value is Array array)
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                        remapped = copy;
                    }
                    else if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        IList copy = (IList)Activator.CreateInstance(value.GetType(), value);
                        for (int i = 0; i < copy.Count; i++) copy[i] = Remap(copy[i], map);
                        remapped = copy;
                    }
                    if (!ReferenceEquals(remapped, value)) f.SetValue(c, remapped);
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            return value is Object o && map.TryGetValue(o, out mapped) ? mapped : value;
        }
    }
}

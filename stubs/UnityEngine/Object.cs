// Stand-in for the Unity engine's Object (UnityEngine): identity, destroyed-equals-null, Destroy, Instantiate, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private readonly int _id = ++_nextId;
        [NonSerialized] private string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && destroyed; }
        public override int GetHashCode() { return _id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                PlayerLoop.ScheduleDestroy(obj, t);
            }
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// This stub ignores the flag. Unity refuses to destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (obj)
            {
                obj.DestroyNow();
            }
        }
        internal virtual void DestroyNow() { destroyed = true; }

        /// <summary>
        /// This does nothing in this stub. In Unity, the object is kept when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in PlayerLoop.gameObjects.ToArray())
            {
                if (go && go.activeInHierarchy)
                {
                    if (type.IsInstanceOfType(go))
                    {
                        found.Add(go);
                    }
                    found.AddRange(go.components.Where(c => type.IsInstanceOfType(c)));
                }
            }
            return found.ToArray();
        }

        public static Object Instantiate(Object original) { return Clone(original); }

        /// <summary>A copy of the object's tree that stays inactive, as a prefab loaded from a bundle is.</summary>
        internal static GameObject CloneInactive(GameObject original) { return (GameObject)Clone(original, false); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

        // Clones the whole tree of a GameObject (or of a component's GameObject) with the serialized field values of
        // its components; references to objects inside the tree point at their clones. The clone is a root object.
        private static Object Clone(Object original, bool activate = true)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name;
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            if (source.activeSelf && activate)
            {
                root.SetActive(true);
            }
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, false);
            map[source] = go;
            map[source.transform] = go.transform;
            go.activeSelfField = parent != null && source.activeSelf;
            go.transform.CopyLocal(source.transform);
            if (parent != null)
            {
                go.transform.AttachTo(parent);
            }
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    Component clone = go.CreateComponent(c.GetType());
                    if (c is Behaviour b)
                    {
                        ((Behaviour)clone).enabledField = b.enabledField;
                    }
                    map[c] = clone;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        // The fields Unity serializes: public or [SerializeField] instance fields, not [NonSerialized]; fields of the
        // engine stand-in's own components are all copied.
        private static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (!_fields.TryGetValue(type, out fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    bool engine = t.Assembly == typeof(Object).Assembly;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsNotSerialized && !f.IsInitOnly && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = _fields[type] = list.ToArray();
            }
            return fields;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                object value;
                if (TryCopyValue(f.GetValue(from), f.FieldType, map, out value))
                {
                    f.SetValue(to, value);
                }
            }
        }

        private static bool TryCopyValue(object value, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (value == null || type.IsPrimitive || type.IsEnum || value is string)
            {
                return true;
            }
            if (value is Object u)
            {
                Object mapped;
                copy = map.TryGetValue(u, out mapped) ? mapped : u;
                return true;
            }
            if (type.IsValueType)
            {
                return true;
            }
            if (value is Array array)
            {
                Type elementType = type.GetElementType();
                Array result = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element;
                    if (!TryCopyValue(array.GetValue(i), elementType, map, out element))
                    {
                        return false;
                    }
                    result.SetValue(element, i);
                }
                copy = result;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type elementType = type.GetGenericArguments()[0];
                IList result = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object element;
                    if (!TryCopyValue(item, elementType, map, out element))
                    {
                        return false;
                    }
                    result.Add(element);
                }
                copy = result;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && !(value is IEnumerable))
            {
                copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map);
                return true;
            }
            return false;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.Object), not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static int nextId;
        [NonSerialized] readonly int id = ++nextId;
        [NonSerialized] internal bool destroyed;
        string objName;

        public string name
        {
            get => this is Component c ? c.gameObject.name : objName;
            set { if (this is Component c) c.gameObject.name = value; else objName = value; }
        }

        public int GetInstanceID() => id;

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static implicit operator bool(Object exists) => Alive(exists);

        public static bool operator ==(Object x, Object y)
        {
            if (ReferenceEquals(x, null)) return !Alive(y);
            if (ReferenceEquals(y, null)) return !Alive(x);
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, true, position, rotation);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Clone(original, true, position, rotation);

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (Alive(obj)) EngineHost.destroys.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.sceneData = SceneManagement.SceneManager.dontDestroy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in EngineHost.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (var c in go.components)
                    if (c is T t && !c.destroyed) found.Add(t);
            }
            return found.ToArray();
        }

        // Instantiate: a GameObject or Component clones its whole object tree; other objects field by field.
        static Object Clone(Object original, bool setPose, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.objName = original.name + "(Clone)";
                return copy;
            }
            var source = original as GameObject ?? ((Component)original).gameObject;
            EngineHost.assetDepth++;
            GameObject root;
            try { root = CloneTree(source, null, map); }
            finally { EngineHost.assetDepth--; }
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            root.name = source.name + "(Clone)";
            if (setPose)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            root.MakeLive();
            if (root.activeInHierarchy) root.Activate();
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { active = source.active, layer = source.layer, tag = source.tag };
            map[source] = go;
            if (source.transform is RectTransform) go.AddComponent(typeof(RectTransform));
            map[source.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var c in source.components)
                if (!(c is Transform)) map[c] = go.AddBare(c.GetType());
            foreach (Transform child in source.transform) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Every instance field of the type and its bases, but [NonSerialized] ones.
        internal static FieldInfo[] CopiedFields(Type type)
        {
            // Private and readonly fields are copied too, with or without [SerializeField], while
            // Unity copies a private field only when it has [SerializeField] and never copies a
            // readonly one, so a clone here can keep values that Unity would leave at their
            // initial value.
            if (fieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized) list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in CopiedFields(from.GetType()))
            {
                var v = f.GetValue(from);
                if (Copyable(f.FieldType, v)) f.SetValue(to, CopyValue(v, map));
            }
        }

        // Unity's rule: Object references, arrays, lists and [Serializable] classes are serialized;
        // other reference types (dictionaries, delegates, plain classes) keep the new instance's own value.
        static bool Copyable(Type type, object v)
        {
            if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            // A null array, list or [Serializable] object leaves the clone's own value here, while
            // Unity's serializer writes no null for these and gives the clone an empty one.
            if (v == null) return false;
            // Decides by the value's runtime type, so a field declared as a base class or as
            // object that holds a [Serializable] subclass is copied whole here, while Unity
            // serializes by the declared type and drops the subclass's part.
            return v is Object || v is Array || IsList(v.GetType()) || IsSerializableClass(v.GetType());
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static bool IsSerializableClass(Type t) =>
            t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && t != typeof(string) && !(t.Namespace ?? "").StartsWith("System");

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            if (v is Object) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (IsList(v.GetType()))
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                map[v] = nl;
                foreach (var item in (IList)v) nl.Add(CopyValue(item, map));
                return nl;
            }
            if (IsSerializableClass(v.GetType()))
            {
                var copy = Activator.CreateInstance(v.GetType(), true);
                map[v] = copy;
                CopyFields(v, copy, map);
                return copy;
            }
            return v;
        }
    }
}

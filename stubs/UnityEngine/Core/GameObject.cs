// Stand-in for the Unity engine (UnityEngine.GameObject), not the engine itself.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform tr;
        [NonSerialized] internal bool asset;           // a prefab's (or a clone under construction): not live
        [NonSerialized] internal SceneData sceneData;
        internal bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            asset = true;
            tr = new Transform { go = this };
            components.Add(tr);
            if (EngineHost.assetDepth == 0) MakeLive();
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept here, while Unity rejects a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here, while Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;

        // Active up the parent chain, whether live or a prefab's (the component searches use this).
        internal bool activeChain => active && (tr.parentT is null || tr.parentT.gameObject.activeChain);
        public bool activeInHierarchy => !asset && !destroyed && activeChain;


        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Refresh(was);
        }

        internal void Refresh(bool was)
        {
            bool now = activeInHierarchy;
            if (now && !was) Activate();
            else if (was && !now) Deactivate();
        }

        // This object and its active children just became active in the hierarchy: Awake, OnEnable.
        internal void Activate()
        {
            foreach (var c in components.ToArray())
            {
                if (!activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) mb.Activate();
            }
            foreach (var child in tr.children.ToArray())
                if (child.gameObject.active && activeInHierarchy) child.gameObject.Activate();
        }

        // This object and its active children just left the hierarchy: OnDisable, coroutines stop.
        internal void Deactivate()
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb) { mb.Disable(); EngineHost.StopCoroutines(mb, null); }
            foreach (var child in tr.children.ToArray())
                if (child.gameObject.active) child.gameObject.Deactivate();
        }

        internal void MakeLive()
        {
            asset = false;
            if (sceneData == null) sceneData = tr.parentT is not null ? tr.parentT.gameObject.sceneData : SceneManager.current;
            EngineHost.objects.Add(this);
            foreach (var c in components)
                if (c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
            foreach (var child in tr.children) child.gameObject.MakeLive();
        }

        internal Component AddBare(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform)) tr.ReplaceWith(new RectTransform());
                return tr;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (!asset && c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (!r.required.IsAbstract && GetComponent(r.required) == null) AddComponent(r.required);
            var c = AddBare(componentType);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.Activate();
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T[] GetComponents<T>() => Cast<T>(Collect(typeof(T), 0, true));

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var all = Collect(typeof(T), 1, includeInactive);
            return all.Count > 0 ? (T)(object)all[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => Cast<T>(Collect(typeof(T), 1, includeInactive));

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            Collect(type, 1, includeInactive).ToArray();

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

        public Component GetComponentInParent(Type type)
        {
            var all = Collect(type, -1, false);
            return all.Count > 0 ? all[0] : null;
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) =>
            Collect(type, -1, includeInactive).ToArray();

        static T[] Cast<T>(List<Component> list)
        {
            var a = new T[list.Count];
            for (int i = 0; i < a.Length; i++) a[i] = (T)(object)list[i];
            return a;
        }

        // direction 0: this object; 1: itself and its children depth-first; -1: itself and its parents.
        internal List<Component> Collect(Type type, int direction, bool includeInactive)
        {
            var found = new List<Component>();
            if (direction == 0) { Add(found, type); return found; }
            if (!includeInactive && !activeChain) return found;
            if (direction > 0) AddInChildren(found, type, includeInactive);
            else for (var t = tr; t is not null; t = t.parentT) t.gameObject.Add(found, type);
            return found;
        }

        void Add(List<Component> found, Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c)) found.Add(c);
        }

        void AddInChildren(List<Component> found, Type type, bool includeInactive)
        {
            Add(found, type);
            foreach (var child in tr.children)
                if (includeInactive || child.gameObject.active) child.gameObject.AddInChildren(found, type, includeInactive);
        }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && mb.Call(methodName, value)) received = true;
            if (!received) Debug.LogError("SendMessage: nothing on " + name + " receives " + methodName);
        }

        /// <summary>
        /// Compares the whole name only, while Unity treats a name containing '/' as a path down
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in EngineHost.objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }
}

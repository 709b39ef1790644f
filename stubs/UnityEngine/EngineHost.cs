// Stand-in for the Unity engine: the host's own API (Unity has no such class). It holds the settings,
// the scene table and the input state, and runs the frames: Awake/Start, updates, collisions,
// coroutines, animation events, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string dataPath = AppContext.BaseDirectory.TrimEnd('/');
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "engine-host-save");
        public static string version = "1.0";
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<int> mouseDown = new HashSet<int>();
        public static int touchCount;
        // The texts that GUI.Label showed in this frame's OnGUI, in call order.
        public static readonly List<string> labels = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static readonly List<AsyncOperation> sceneOps = new List<AsyncOperation>();
        internal static int assetDepth;

        // A scene root: created inactive, T added, set run, placeholders filled, then activated.
        public static T Build<T>(string name, Action<T> set = null) where T : Component
        {
            var go = new GameObject(name) { active = false };
            var c = go.AddComponent<T>();
            set?.Invoke(c);
            foreach (var k in go.components.ToArray()) Fill(k);
            go.SetActive(true);
            return c;
        }

        // Placeholders for what a scene or prefab would hold, in every serialized field still null;
        // data assets (ScriptableObjects) stay null, for the scene table or the prefab's data to set.
        public static void Fill(object target) { Fill(target, (target as Component)?.gameObject, 0, new HashSet<Type> { target.GetType() }); }

        static void Fill(object target, GameObject owner, int depth, HashSet<Type> making)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                var type = f.FieldType;
                var v = f.GetValue(target);
                if (v == null)
                {
                    if (type == typeof(string)) v = "";
                    else if (type.IsArray) v = Array.CreateInstance(type.GetElementType(), 0);
                    else if (Object.IsList(type)) v = Activator.CreateInstance(type);
                    else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                    {
                        if (owner != null && depth < 3 && !type.IsAbstract && !making.Contains(type)) v = Child(owner, f.Name, type, depth, making);
                    }
                    else if (typeof(Object).IsAssignableFrom(type))
                    {
                        if (!type.IsAbstract && !typeof(ScriptableObject).IsAssignableFrom(type)) v = Blank(type, f.Name);
                    }
                    else if (Object.IsSerializableClass(type) && !type.IsAbstract && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                        v = Activator.CreateInstance(type, true);
                    if (v != null) f.SetValue(target, v);
                }
                // Nested serializable classes are filled only to depth 3, while Unity's serializer
                // goes to depth 10.
                if (v != null && depth < 3 && Object.IsSerializableClass(v.GetType())) Fill(v, owner, depth + 1, making);
            }
        }

        static Object Blank(Type type, string name)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        // The owner's child named after the field (made if missing) with that component, itself filled.
        static object Child(GameObject owner, string name, Type type, int depth, HashSet<Type> making)
        {
            var t = owner.transform.Find(name);
            if (t == null)
            {
                t = new GameObject(name).transform;
                t.SetParent(owner.transform, false);
            }
            if (type == typeof(GameObject)) return t.gameObject;
            var c = t.gameObject.GetComponent(type);
            if (c != null) return c;
            c = t.gameObject.AddComponent(type);
            making.Add(type);
            foreach (var k in t.gameObject.components.ToArray()) Fill(k, t.gameObject, depth + 1, making);
            making.Remove(type);
            return c;
        }

        static readonly Dictionary<Type, List<FieldInfo>> serialized = new Dictionary<Type, List<FieldInfo>>();

        static List<FieldInfo> SerializedFields(Type type)
        {
            if (serialized.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            foreach (var f in Object.CopiedFields(type))
                if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    list.Add(f);
            return serialized[type] = list;
        }

        /// <summary>
        /// All marked methods run at once, in the order reflection lists them, with no regard to
        /// the load type that Unity uses to run them in phases such as before or after the first
        /// scene load.
        /// </summary>
        public static void RunInitializeOnLoadMethods(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
                foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
                    {
                        try { m.Invoke(null, null); }
                        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    }
        }

        // Raises OnApplicationFocus on every active behaviour.
        public static void ApplicationFocus(bool hasFocus)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.isActiveAndEnabled) mb.Call("OnApplicationFocus", hasFocus);
        }

        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            // The delta is used as given, with no cap by Time.maximumDeltaTime as Unity applies.
            Time.udt = deltaTime;
            Time.dt = deltaTime * Time.timeScale;
            Time.t += Time.dt;
            Time.ut += deltaTime;

            // A scene load finishes all at once at the start of the first frame that allows
            // activation, not over several frames as in Unity.
            foreach (var op in sceneOps.ToArray())
            {
                if (!op.allowSceneActivation) continue;
                sceneOps.Remove(op);
                op.work();
                op.done = true;
            }
            foreach (var mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    mb.Call("Start");
                }
            // FixedUpdate runs exactly once per frame here, whatever the delta, while Unity runs
            // it zero or more times to keep a fixed timestep.
            Message("FixedUpdate");
            Physics.Step();
            Message("Update");
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.waitFrame < Time.frameCount && Ready(c)) Step(c);
            coroutines.RemoveAll(c => c.done);
            Animation.SampleAll();
            DG.Tweening.TweenEngine.Update(Time.deltaTime, deltaTime);
            Message("LateUpdate");
            labels.Clear();
            // OnGUI is called once per frame, not once for each GUI event such as layout, repaint
            // or input as in Unity.
            Message("OnGUI");

            foreach (var d in destroys.ToArray())
                if (d.at <= Time.time)
                {
                    destroys.Remove(d);
                    DestroyNow(d.obj);
                }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            keysDown.Clear();
            mouseDown.Clear();
        }

        static void Message(string name)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) mb.Call(name);
        }

        public static void Reset()
        {
            // Play ends: live objects get OnDisable and OnDestroy, as when the player quits.
            DestroyRoots(go => true);
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            Object.nextId = 0;
            coroutines.Clear();
            destroys.Clear();
            sceneOps.Clear();
            assetDepth = 0;
            Time.dt = Time.udt = Time.t = Time.ut = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            keysDown.Clear();
            mouseDown.Clear();
            touchCount = 0;
            Animation.playing.Clear();
            Physics.Reset();
            labels.Clear();
            PlayerPrefs.Forget();
            Resources.Clear();
            SceneManager.Reset();
            DG.Tweening.TweenEngine.Reset();
        }

        // The root objects that match go newest first, so what reaches an older root while it goes still finds it.
        internal static void DestroyRoots(Func<GameObject, bool> which)
        {
            var live = objects.ToArray();
            for (int i = live.Length - 1; i >= 0; i--)
                if (live[i].tr.parentT == null && which(live[i])) DestroyNow(live[i]);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) go.Deactivate();
                DestroyTree(go);
                go.tr.parentT?.children.Remove(go.tr);
            }
            else if (obj is Transform) Debug.LogError("Destroy: a Transform is removed only with its GameObject");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) Finish(mb, true);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) Finish(mb, false);
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (var child in go.tr.children.ToArray()) DestroyTree(child.gameObject);
        }

        static void Finish(MonoBehaviour mb, bool disable)
        {
            if (disable) mb.Disable();
            StopCoroutines(mb, null);
            if (mb.awoken) mb.Call("OnDestroy");
        }

        // Coroutines: run at once to the first yield, then resumed once per frame after Update.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("StartCoroutine: " + owner.name + " is inactive, so the coroutine does not start");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (var c in coroutines)
                if (c.owner == owner && (methodName == null || c.methodName == methodName)) c.done = true;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.waitFor)
            {
                case WaitForSeconds _: return Time.time >= c.waitUntil;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    c.done = true;
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                var y = e.Current;
                if (y is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitFor = y;
                c.waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
                return;
            }
        }
    }
}

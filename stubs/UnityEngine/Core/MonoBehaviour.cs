// Stand-in for the Unity engine (UnityEngine.MonoBehaviour), not the engine itself.
// Messages are found by reflection on the concrete type: the most-derived declaration of the name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, onEnabled;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
            return methods[(type, name)] = found;
        }

        // Calls a message if the class declares it (false when not); exceptions are logged and the loop goes on.
        internal bool Call(string message, object arg = null)
        {
            var m = FindMethod(GetType(), message);
            if (m == null) return false;
            try
            {
                var result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine) StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (enabled && !onEnabled && !destroyed && gameObject.activeInHierarchy)
            {
                onEnabled = true;
                Call("OnEnable");
            }
        }

        internal void Disable()
        {
            if (!onEnabled) return;
            onEnabled = false;
            Call("OnDisable");
        }

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("StartCoroutine: " + GetType().Name + " has no method " + methodName);
                return null;
            }
            return EngineHost.StartCoroutine(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, methodName); }


        public static void print(object message) { Debug.Log(message); }
    }
}

// Stand-in for the Unity engine (UnityEngine.SceneManagement), not the engine itself.
// A scene is what EngineHost.scenes builds for its name; loads happen at a later EngineHost.Frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        public string name;
        public bool loaded;
    }

    public struct Scene
    {
        internal SceneData data;

        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
    }

    public static class SceneManager
    {
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static SceneData active, building;
        internal static SceneData dontDestroy = new SceneData { name = "DontDestroyOnLoad", loaded = true };
        internal static SceneData current => building ?? active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager() { Reset(); }

        internal static void Reset()
        {
            loaded.Clear();
            dontDestroy = new SceneData { name = "DontDestroyOnLoad", loaded = true };
            active = new SceneData { name = "", loaded = true };
            loaded.Add(active);
            building = null;
            sceneLoaded = null;
        }

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) =>
            Queue(() => Load(sceneName, mode));

        public static AsyncOperation UnloadSceneAsync(Scene scene) => Queue(() => Unload(scene.data));

        public static Scene GetActiveScene() => new Scene { data = active };

        public static Scene GetSceneByName(string name) => new Scene { data = loaded.Find(s => s.name == name) };

        public static void MoveGameObjectToScene(GameObject go, Scene scene) { go.sceneData = scene.data; }

        static AsyncOperation Queue(Action work)
        {
            var op = new AsyncOperation { work = work };
            EngineHost.sceneOps.Add(op);
            return op;
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var old in loaded.ToArray()) Unload(old);
            var scene = new SceneData { name = name, loaded = true };
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || active == null || !active.loaded) active = scene;
            building = scene;
            try
            {
                if (EngineHost.scenes.TryGetValue(name, out var build)) build();
                else Debug.Log("Scene '" + name + "' is not in the host's scene table: loaded empty");
            }
            catch (Exception e) { Debug.LogException(e); }
            finally { building = null; }
            sceneLoaded?.Invoke(new Scene { data = scene }, mode);
        }

        static void Unload(SceneData scene)
        {
            if (scene == null || !scene.loaded) return;
            scene.loaded = false;
            loaded.Remove(scene);
            EngineHost.DestroyRoots(go => go.sceneData == scene);
            if (active == scene && loaded.Count > 0) active = loaded[0];
        }
    }
}

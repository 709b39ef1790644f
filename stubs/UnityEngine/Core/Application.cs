// Stand-in for the Unity engine (Application, Screen, SystemInfo), not the engine itself.
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        public static string version => EngineHost.version;
        public static string dataPath => EngineHost.dataPath;
        public static string streamingAssetsPath => EngineHost.dataPath + "/StreamingAssets";
        public static string persistentDataPath => EngineHost.persistentDataPath;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        /// <summary>
        /// Always LinuxPlayer here, whatever system runs it.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static void LoadLevel(string name) { SceneManager.LoadScene(name); }

        public static bool UnloadLevel(string scenePath)
        {
            var scene = SceneManager.GetSceneByName(scenePath);
            if (!scene.isLoaded) return false;
            SceneManager.UnloadSceneAsync(scene);
            return true;
        }

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 here, while Unity reports the actual screen or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class SystemInfo
    {
        public static bool supportsInstancing => true;
    }
}

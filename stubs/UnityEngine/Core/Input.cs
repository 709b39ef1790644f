// Stand-in for the Unity engine (UnityEngine.Input, KeyCode), not the engine itself.
// The state is what EngineHost holds; nothing is pressed unless a host or test sets it.
namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Menu,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => EngineHost.keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => EngineHost.mouseDown.Contains(button);
        public static int touchCount => EngineHost.touchCount;
    }
}

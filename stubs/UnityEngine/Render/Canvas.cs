// Stand-in for the Unity engine (UnityEngine.Canvas, CanvasGroup), not the engine itself.
// Nothing is laid out or drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

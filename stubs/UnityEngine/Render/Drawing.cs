// Stand-in for the Unity engine (UnityEngine.Gizmos, GL, Graphics, GUI), not the engine itself.
// Nothing is drawn: every call does nothing, but GUI.Label keeps its text for the host to show.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color;
        public static Matrix4x4 matrix;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
    }

    public static class Graphics
    {
        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices, int count,
            MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows, int layer) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public class GUI
    {
        public static Color color;
        public static Matrix4x4 matrix;

        public static void Label(Rect position, string text) { EngineHost.labels.Add(text); }
    }
}

// Stand-in for the Unity engine (UnityEngine.Mesh, BoneWeight), not the engine itself. The mesh
// holds its arrays (copied in and out, as in Unity); nothing is computed or drawn.
namespace UnityEngine
{
    public struct BoneWeight
    {
        public int boneIndex0;
    }

    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        int[] m_Triangles = new int[0];
        BoneWeight[] m_BoneWeights = new BoneWeight[0];

        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = (Vector3[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])m_Uv.Clone(); set => m_Uv = (Vector2[])value.Clone(); }
        public int[] triangles { get => (int[])m_Triangles.Clone(); set => m_Triangles = (int[])value.Clone(); }
        public BoneWeight[] boneWeights { get => (BoneWeight[])m_BoneWeights.Clone(); set => m_BoneWeights = (BoneWeight[])value.Clone(); }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Uv = new Vector2[0];
            m_Triangles = new int[0];
            m_BoneWeights = new BoneWeight[0];
        }

        public void MarkDynamic() { }

        public void RecalculateNormals() { }

        public void RecalculateBounds() { }
    }
}

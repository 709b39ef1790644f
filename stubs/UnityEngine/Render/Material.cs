// Stand-in for the Unity engine (UnityEngine.Material, MaterialPropertyBlock, Shader), not the
// engine itself. Nothing is drawn: the named shader properties are not kept.
namespace UnityEngine
{
    public class Shader : Object
    {
        public static int globalMaximumLOD;

        Shader() { }

        /// <summary>
        /// A new Shader with the given name is returned for any name. Unity instead returns null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;
        public int renderQueue = -1;

        internal Material() { }

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            renderQueue = source.renderQueue;
        }

        public void SetFloat(string name, float value) { }

        public void SetColor(string name, Color value) { }

        public void SetTextureOffset(string name, Vector2 value) { }
    }

    public class MaterialPropertyBlock
    {
        public void SetTexture(string name, Texture value) { }
    }
}

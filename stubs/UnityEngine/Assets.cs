// Stand-in for Unity's asset types (UnityEngine): Texture, Texture2D, RenderTexture, Material, Shader,
// Sprite and their enums. Blank: sizes, names and settings only, no pixels. Each has a public
// parameterless constructor (Resources makes blank named assets).
namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum RenderTextureFormat { ARGB32 }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// <summary>
        /// ReadPixels and Apply do nothing in this stub; Unity copies pixels from the active render
        /// target and uploads them.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture() { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }

        public bool Create() { return true; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unlike Unity, which gives null for an unknown shader name, this stub always returns a
        /// new Shader.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;

        public Material() { }
        public Material(Shader shader) { name = shader.name; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }
}

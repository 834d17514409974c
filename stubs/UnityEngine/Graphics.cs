// Stand-in for Unity's Graphics (UnityEngine): nothing is drawn.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
    }
}

// Stand-in for Unity's Renderer family (UnityEngine): Renderer, SpriteRenderer, LineRenderer,
// TrailRenderer, MeshRenderer and ParticleSystemRenderer. Nothing is drawn; they keep their values.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        // a renderer in a scene always has a material
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = { new Vector3(0, 0, 0), new Vector3(0, 0, 1) };

        public int numPositions { get { return positions.Length; } set { Array.Resize(ref positions, value); } }
        public void SetVertexCount(int count) { numPositions = count; }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
        public void SetPositions(Vector3[] points) { Array.Copy(points, positions, Math.Min(points.Length, positions.Length)); }
    }

    public class TrailRenderer : Renderer
    {
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }
}

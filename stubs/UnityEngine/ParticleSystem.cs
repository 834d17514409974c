// Stand-in for Unity's ParticleSystem (UnityEngine): no particles; the (old-style) settings keep their values.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1;
        public float startRotation { get; set; }
        public float emissionRate { get; set; } = 10;
        public bool enableEmission { get; set; } = true;

        public void Simulate(float t, bool withChildren, bool restart) { }
    }
}

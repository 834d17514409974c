// Stand-in for Unity's Rigidbody2D (UnityEngine): no physics simulation; the body keeps its values.
namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1;
        public float drag { get; set; }
        public bool simulated { get; set; } = true;
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        // forces would act in a physics step, which is not simulated
        public void AddForce(Vector2 force) { }
        public void AddTorque(float torque) { }
        public void Sleep() { }
        public void WakeUp() { }
    }
}

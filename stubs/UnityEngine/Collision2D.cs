// Stand-in for Unity's Collision2D and ContactPoint2D (UnityEngine): what a collision message carries.
// The host builds one for the other object of its `hit` command, with one contact at that object's position.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public Collider2D collider => gameObject.GetComponent<Collider2D>();
        public ContactPoint2D[] contacts { get; }

        public Collision2D(GameObject other)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint2D { point = other.transform.position } };
        }
    }
}

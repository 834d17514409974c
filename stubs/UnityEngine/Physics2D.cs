// Stand-in for Unity's 2D colliders and Physics2D (UnityEngine): no simulation; colliders keep their
// values and RaycastAll is a point test against box and circle bounds (offset, size/radius, scale).
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        internal abstract bool Contains(Vector2 p);

        internal Vector2 Center(Vector3 scale)
        {
            Vector3 pos = transform.position;
            return new Vector2(pos.x + offset.x * scale.x, pos.y + offset.y * scale.y);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool Contains(Vector2 p)
        {
            Vector3 s = transform.lossyScale;
            Vector2 c = Center(s);
            // The box is tested as axis-aligned and the object's rotation is ignored, while
            // Unity's box turns with the transform.
            return System.Math.Abs(p.x - c.x) <= System.Math.Abs(size.x * s.x) / 2f
                && System.Math.Abs(p.y - c.y) <= System.Math.Abs(size.y * s.y) / 2f;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool Contains(Vector2 p)
        {
            Vector3 s = transform.lossyScale;
            Vector2 c = Center(s);
            float r = radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.y));
            return (p.x - c.x) * (p.x - c.x) + (p.y - c.y) * (p.y - c.y) <= r * r;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        public static void IgnoreLayerCollision(int layer1, int layer2) { }

        // The enabled colliders of active objects that contain the origin (the direction is not used).
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            var hits = new List<RaycastHit2D>();
            foreach (GameObject root in Engine.roots.ToArray())
                foreach (Collider2D c in root.GetComponentsInChildren<Collider2D>())
                    if (c.enabled && c.Contains(origin)) hits.Add(new RaycastHit2D { collider = c });
            return hits.ToArray();
        }
    }
}

// Stand-in for the Unity engine: 2D physics types, held as plain values for now.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        public RigidbodyConstraints2D constraints;
        public Vector2 position { get { return transform.position; } }

        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            return default;
        }

        internal static void Simulate()
        {
        }
    }
}

// Stand-in for the Unity engine: plain 2D physics. Bodies fall and move in fixed steps, boxes are
// axis-aligned and never rotate, solid boxes push bodies out, and trigger overlaps send messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2 }

    public class Rigidbody2D : Component
    {
        internal Vector2 force;
        internal float torque;
        internal float angularVelocity;
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        public RigidbodyConstraints2D constraints;
        public Vector2 position { get { return transform.position; } }

        /// <summary>
        /// The force is applied in the next step; off the body's position it also turns the body.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
            this.force += force;
            torque += (position.x - this.position.x) * force.y - (position.y - this.position.y) * force.x;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    /// <summary>
    /// An axis-aligned box the size of its transform's world scale, centred on its position.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        internal Vector2 center { get { return transform.position; } }

        internal Vector2 half
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector2(Mathf.Abs(scale.x) / 2, Mathf.Abs(scale.y) / 2);
            }
        }

        /// <summary>
        /// How deep two boxes overlap along each axis; both are positive only when they overlap.
        /// </summary>
        internal Vector2 Overlap(BoxCollider2D other)
        {
            return Depth(center, half, other.center, other.half);
        }

        internal static Vector2 Depth(Vector2 center, Vector2 half, Vector2 otherCenter, Vector2 otherHalf)
        {
            Vector2 size = half + otherHalf;
            return new Vector2(size.x - Mathf.Abs(center.x - otherCenter.x), size.y - Mathf.Abs(center.y - otherCenter.y));
        }

        internal Rigidbody2D body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D found = t.GetComponent<Rigidbody2D>();
                    if (found != null)
                    {
                        return found;
                    }
                }
                return null;
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        internal static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        public static Vector2 gravity = new Vector2(0, -9.81f);

        /// <summary>
        /// The first box on a layer in the mask that the segment touches; triggers count, and so
        /// does a start inside a box.
        /// </summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            foreach (BoxCollider2D box in Host.colliders)
            {
                if ((layerMask & (1 << box.gameObject.layer)) != 0 && IsLive(box) && Crosses(box, start, end))
                {
                    return new RaycastHit2D { collider = box };
                }
            }
            return default;
        }

        private static bool Crosses(BoxCollider2D box, Vector2 start, Vector2 end)
        {
            Vector2 min = box.center - box.half;
            Vector2 max = box.center + box.half;
            float enter = 0;
            float leave = 1;
            float[] from = { start.x, start.y };
            float[] step = { end.x - start.x, end.y - start.y };
            float[] low = { min.x, min.y };
            float[] high = { max.x, max.y };
            for (int axis = 0; axis < 2; axis++)
            {
                if (step[axis] == 0)
                {
                    if (from[axis] < low[axis] || from[axis] > high[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float a = (low[axis] - from[axis]) / step[axis];
                float b = (high[axis] - from[axis]) / step[axis];
                enter = System.Math.Max(enter, System.Math.Min(a, b));
                leave = System.Math.Min(leave, System.Math.Max(a, b));
            }
            return enter <= leave;
        }

        private static bool IsLive(BoxCollider2D box)
        {
            return !box.destroyed && box.enabled && box.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// One fixed step: gravity and forces, motion, push-out from solid boxes, then trigger
        /// messages.
        /// </summary>
        internal static void Simulate()
        {
            float dt = Time.fixedDeltaTime;
            List<BoxCollider2D> boxes = Host.colliders.FindAll(IsLive);
            List<BoxCollider2D> solids = boxes.FindAll(b => !b.isTrigger);
            List<Rigidbody2D> bodies = Host.bodies.FindAll(b => !b.destroyed && b.gameObject.activeInHierarchy);
            Dictionary<BoxCollider2D, Rigidbody2D> owners = new Dictionary<BoxCollider2D, Rigidbody2D>();
            foreach (BoxCollider2D box in boxes)
            {
                owners[box] = box.body;
            }
            foreach (Rigidbody2D body in bodies)
            {
                BoxCollider2D own = solids.Find(b => owners[b] == body);
                Vector2 velocity = body.velocity + (gravity * body.gravityScale + body.force / body.mass) * dt;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
                {
                    velocity.x = 0;
                }
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
                {
                    velocity.y = 0;
                }
                // A box's moment of inertia about its centre.
                Vector2 half = own == null ? new Vector2(1, 1) : own.half;
                float inertia = body.mass * (half.x * half.x + half.y * half.y) / 3;
                // Boxes never turn here, so nothing else resists a spin: it is damped to let a
                // tilt settle.
                body.angularVelocity = (body.angularVelocity + body.torque / inertia * Mathf.Rad2Deg * dt) / (1 + 5 * dt);
                body.force = Vector2.zero;
                body.torque = 0;
                body.velocity = velocity;
                body.transform.position += (Vector3)(velocity * dt);
                body.transform.eulerAngles += new Vector3(0, 0, body.angularVelocity * dt);
                if (own == null)
                {
                    continue;
                }
                // Between two bodies the later one gives way, so a player stands on a boat without
                // pressing it down.
                foreach (BoxCollider2D other in solids)
                {
                    Rigidbody2D otherBody = owners[other];
                    if (otherBody != body && (otherBody == null || bodies.IndexOf(otherBody) < bodies.IndexOf(body)))
                    {
                        PushOut(body, own, other, otherBody);
                    }
                }
            }
            Triggers(boxes, owners);
        }

        /// <summary>
        /// Moves the body out along the shallower axis and drops its velocity into the other box,
        /// relative to that box's body, if it has one.
        /// </summary>
        private static void PushOut(Rigidbody2D body, BoxCollider2D own, BoxCollider2D other, Rigidbody2D otherBody)
        {
            Vector2 carried = otherBody == null ? Vector2.zero : otherBody.velocity;
            Vector2 depth = own.Overlap(other);
            if (depth.x <= 0 || depth.y <= 0)
            {
                return;
            }
            Vector3 position = body.transform.position;
            Vector2 velocity = body.velocity;
            if (depth.x < depth.y)
            {
                float side = own.center.x < other.center.x ? -1 : 1;
                position.x += side * depth.x;
                velocity.x = (velocity.x - carried.x) * side < 0 ? carried.x : velocity.x;
            }
            else
            {
                float side = own.center.y < other.center.y ? -1 : 1;
                position.y += side * depth.y;
                velocity.y = (velocity.y - carried.y) * side < 0 ? carried.y : velocity.y;
            }
            body.transform.position = position;
            body.velocity = velocity;
        }

        /// <summary>
        /// Pairs of overlapping boxes where one is a trigger and one belongs to a body send
        /// OnTriggerExit2D, then OnTriggerEnter2D and OnTriggerStay2D, to both sides' scripts.
        /// </summary>
        private static void Triggers(List<BoxCollider2D> boxes, Dictionary<BoxCollider2D, Rigidbody2D> owners)
        {
            HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            Vector2[] centers = boxes.ConvertAll(b => b.center).ToArray();
            Vector2[] halves = boxes.ConvertAll(b => b.half).ToArray();
            for (int i = 0; i < boxes.Count; i++)
            {
                BoxCollider2D a = boxes[i];
                if (owners[a] == null)
                {
                    continue;
                }
                for (int j = 0; j < boxes.Count; j++)
                {
                    BoxCollider2D b = boxes[j];
                    Rigidbody2D other = owners[b];
                    bool counted = other != null && j < i;
                    Vector2 depth = BoxCollider2D.Depth(centers[i], halves[i], centers[j], halves[j]);
                    if (other != owners[a] && !counted && (a.isTrigger || b.isTrigger) && depth.x > 0 && depth.y > 0)
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((BoxCollider2D a, BoxCollider2D b) in touching)
            {
                if (!now.Contains((a, b)))
                {
                    Pair(a, b, "OnTriggerExit2D");
                }
            }
            foreach ((BoxCollider2D a, BoxCollider2D b) in now)
            {
                if (!touching.Contains((a, b)))
                {
                    Pair(a, b, "OnTriggerEnter2D");
                }
                Pair(a, b, "OnTriggerStay2D");
            }
            touching = now;
        }

        private static void Pair(BoxCollider2D a, BoxCollider2D b, string message)
        {
            if (a != null && b != null)
            {
                Notify(a, message, b);
                Notify(b, message, a);
            }
        }

        /// <summary>
        /// A box on a child of a body also reports to the body's object, as a compound collider does.
        /// </summary>
        private static void Notify(BoxCollider2D box, string message, BoxCollider2D other)
        {
            Host.Send(box.gameObject, message, other);
            Rigidbody2D body = box.body;
            if (body != null && body.gameObject != box.gameObject)
            {
                Host.Send(body.gameObject, message, other);
            }
        }
    }
}

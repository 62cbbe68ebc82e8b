// A stand-in for the Unity engine: plain 2D physics. Gravity and impulses move the bodies; circle
// and polygon colliders are pushed apart with collision messages, triggers get OnTriggerEnter2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        private float angle;

        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1;
        public RigidbodyType2D bodyType { get; set; }
        public Vector2 centerOfMass { get; set; }
        public float angularVelocity { get; set; }

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        /// <summary>Degrees about z, not wrapped.</summary>
        public float rotation
        {
            get { return angle; }
            set { angle = value; transform.rotation = Quaternion.Euler(0, 0, value); }
        }

        public void MoveRotation(float angle) { rotation = angle; }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // Every body has a mass of 1.
            if (bodyType == RigidbodyType2D.Dynamic)
                velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    /// <summary>A convex outline; points are in local space.</summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
    }

    public class Collision2D
    {
        public Collision2D(GameObject other) { gameObject = other; }

        public GameObject gameObject { get; private set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
    }

    public static class Physics2D
    {
        /// <summary>How near two solid colliders count as touching.</summary>
        private const float ContactDistance = 0.01f;

        public static Vector2 gravity = new Vector2(0, -9.81f);

        private static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignoredLayers.Add((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
        }

        internal static void Reset() { contacts.Clear(); }

        private static List<T> active<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var go in Engine.objects)
                if (go.activeInHierarchy)
                    foreach (var component in go.components)
                        if (component is T c && (!(component is Behaviour b) || b.enabled))
                            list.Add(c);
            return list;
        }

        private static bool moves(Rigidbody2D body) { return body != null && body.bodyType != RigidbodyType2D.Static; }
        private static bool dynamic(Rigidbody2D body) { return body != null && body.bodyType == RigidbodyType2D.Dynamic; }

        internal static void Step(float dt)
        {
            foreach (var body in active<Rigidbody2D>())
            {
                if (dynamic(body))
                {
                    body.velocity += gravity * body.gravityScale * dt;
                    body.rotation += body.angularVelocity * dt;
                }
                if (moves(body))
                    body.transform.position = body.transform.position + (Vector3)(body.velocity * dt);
            }

            var colliders = active<Collider2D>();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            var messages = new List<(Collider2D, string, object)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                var a = colliders[i];
                var bodyA = a.attachedRigidbody;
                if (!moves(bodyA))
                    continue;
                for (int j = 0; j < colliders.Count; j++)
                {
                    var b = colliders[j];
                    var bodyB = b.attachedRigidbody;
                    if (bodyB == bodyA || (moves(bodyB) && j < i))
                        continue;
                    if (ignoredLayers.Contains((Math.Min(a.gameObject.layer, b.gameObject.layer), Math.Max(a.gameObject.layer, b.gameObject.layer))))
                        continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !dynamic(bodyA) && !dynamic(bodyB))
                        continue;
                    if (!separation(a, b, out float gap, out Vector2 normal) || gap >= (trigger ? 0 : ContactDistance))
                        continue;

                    var pair = (a, b);
                    touching.Add(pair);
                    bool known = contacts.Contains(pair);
                    if (trigger)
                    {
                        if (!known)
                        {
                            messages.Add((a, "OnTriggerEnter2D", b));
                            messages.Add((b, "OnTriggerEnter2D", a));
                        }
                        continue;
                    }
                    pushApart(bodyA, bodyB, gap, normal);
                    string name = known ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                    messages.Add((a, name, new Collision2D(b.gameObject)));
                    messages.Add((b, name, new Collision2D(a.gameObject)));
                }
            }
            foreach (var pair in contacts)
            {
                if (!touching.Contains(pair) && !pair.Item1.isTrigger && !pair.Item2.isTrigger)
                {
                    messages.Add((pair.Item1, "OnCollisionExit2D", new Collision2D(pair.Item2.gameObject)));
                    messages.Add((pair.Item2, "OnCollisionExit2D", new Collision2D(pair.Item1.gameObject)));
                }
            }
            contacts = touching;

            foreach (var (target, name, argument) in messages)
                if (target.gameObject.activeInHierarchy)
                    foreach (var component in target.gameObject.components.ToArray())
                        if (component is MonoBehaviour)
                            Engine.Send(component, name, argument);
        }

        /// <summary>Moves the dynamic bodies out of each other and takes away their speed into each other.</summary>
        private static void pushApart(Rigidbody2D a, Rigidbody2D b, float gap, Vector2 normal)
        {
            bool moveA = dynamic(a), moveB = dynamic(b);
            float depth = Math.Max(0, -gap) / (moveA && moveB ? 2 : 1);
            if (moveA)
            {
                a.transform.position = a.transform.position + (Vector3)(normal * depth);
                float into = Vector2.Dot(a.velocity, normal);
                if (into < 0)
                    a.velocity -= normal * into;
            }
            if (moveB)
            {
                b.transform.position = b.transform.position - (Vector3)(normal * depth);
                float into = Vector2.Dot(b.velocity, -normal);
                if (into < 0)
                    b.velocity += normal * into;
            }
        }

        /// <summary>The gap between two colliders (negative when they overlap) and the normal from b to a.</summary>
        private static bool separation(Collider2D a, Collider2D b, out float gap, out Vector2 normal)
        {
            gap = 0;
            normal = Vector2.up;
            if (a is CircleCollider2D circleA && b is CircleCollider2D circleB)
            {
                Vector2 d = a.transform.position - b.transform.position;
                gap = d.magnitude - circleA.radius - circleB.radius;
                if (d.magnitude > 1e-6f)
                    normal = d.normalized;
                return true;
            }
            if (a is CircleCollider2D circle && b is PolygonCollider2D polygon)
                return circleToPolygon(circle, polygon, out gap, out normal);
            if (b is CircleCollider2D circle2 && a is PolygonCollider2D polygon2)
            {
                bool found = circleToPolygon(circle2, polygon2, out gap, out normal);
                normal = -normal;
                return found;
            }
            return false;
        }

        private static bool circleToPolygon(CircleCollider2D circle, PolygonCollider2D polygon, out float gap, out Vector2 normal)
        {
            Vector2 center = circle.transform.position;
            Vector2 origin = polygon.transform.position;
            var points = polygon.points;
            gap = 0;
            normal = Vector2.up;
            if (points.Length < 3)
                return false;

            bool inside = false;
            float nearest = float.MaxValue;
            Vector2 closest = center;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                Vector2 p = origin + points[j], q = origin + points[i];
                if ((p.y > center.y) != (q.y > center.y) && center.x < (q.x - p.x) * (center.y - p.y) / (q.y - p.y) + p.x)
                    inside = !inside;
                Vector2 edge = q - p;
                float t = Mathf.Clamp01(Vector2.Dot(center - p, edge) / Math.Max(1e-9f, Vector2.Dot(edge, edge)));
                Vector2 onEdge = p + edge * t;
                float distance = (center - onEdge).magnitude;
                if (distance < nearest)
                {
                    nearest = distance;
                    closest = onEdge;
                }
            }
            Vector2 away = inside ? closest - center : center - closest;
            if (away.magnitude > 1e-6f)
                normal = away.normalized;
            gap = (inside ? -nearest : nearest) - circle.radius;
            return true;
        }

        /// <summary>The nearest polygon edge that the ray crosses on the mask's layers.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            direction = direction.normalized;
            float best = distance;
            foreach (var collider in active<Collider2D>())
            {
                if (!(collider is PolygonCollider2D polygon) || ((1 << collider.gameObject.layer) & layerMask) == 0)
                    continue;
                Vector2 offset = polygon.transform.position;
                var points = polygon.points;
                for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
                {
                    Vector2 p = offset + points[j], edge = points[i] - points[j];
                    float cross = direction.x * edge.y - direction.y * edge.x;
                    if (Math.Abs(cross) < 1e-9f)
                        continue;
                    Vector2 w = p - origin;
                    float t = (w.x * edge.y - w.y * edge.x) / cross;
                    float s = (w.x * direction.y - w.y * direction.x) / cross;
                    if (t < 0 || t > best || s < 0 || s > 1)
                        continue;
                    best = t;
                    var normal = new Vector2(-edge.y, edge.x).normalized;
                    hit.collider = collider;
                    hit.point = origin + direction * t;
                    hit.normal = Vector2.Dot(normal, direction) > 0 ? -normal : normal;
                }
            }
            return hit;
        }
    }
}

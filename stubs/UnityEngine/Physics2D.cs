// Stand-in for Unity's 2D physics (UnityEngine): layers, Rigidbody2D integrated under gravity each frame, box and
// circle colliders (other shapes by their box), and OnCollisionEnter2D / OnTriggerEnter2D (and the Exit messages)
// sent once when two colliders of layers that collide start (or stop) to overlap. There is no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask() { names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI"; }
        public int value;
        /// <summary>Layers are project settings: the host names them with LayerMask.Define.</summary>
        public static void Define(int layer, string name) => names[layer] = name;
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum RigidbodyConstraints2D { FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public float gravityScale = 1f;
        public float drag;
        public bool simulated = true;
        public bool freezeRotation;
        public RigidbodyConstraints2D constraints;
        public Vector2 velocity;
        public float angularVelocity;

        public bool isKinematic
        {
            get => bodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }

        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public float rotation { get => transform.eulerAngles.z; set => transform.eulerAngles = new Vector3(0, 0, value); }

        internal void Integrate(float dt)
        {
            if (!simulated || bodyType == RigidbodyType2D.Static) return;
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += Physics2D.gravity * gravityScale * dt;
                if (drag > 0) velocity *= 1f / (1f + dt * drag);
            }
            Vector2 v = velocity;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
            if (v != Vector2.zero) transform.position += (Vector3)(v * dt);
            if (angularVelocity != 0 && !freezeRotation && (constraints & RigidbodyConstraints2D.FreezeRotation) == 0)
                transform.Rotate(0, 0, angularVelocity * dt);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        /// <summary>The world box around the collider (its shape's box, through the transform).</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 half = LocalSize / 2;
                var pts = new[] { new Vector2(-half.x, -half.y), new Vector2(half.x, -half.y), new Vector2(-half.x, half.y), new Vector2(half.x, half.y) }
                    .Select(p => transform.TransformPoint(p + offset)).ToArray();
                Vector3 min = pts.Aggregate(Vector3.Min), max = pts.Aggregate(Vector3.Max);
                var b = new Bounds((min + max) / 2, max - min);
                b.center = new Vector3(b.center.x, b.center.y, transform.position.z);
                return b;
            }
        }

        protected abstract Vector2 LocalSize { get; }
        internal virtual bool IsCircle => false;
        internal Vector2 WorldCenter => transform.TransformPoint(offset);
        internal float WorldRadius => LocalSize.x / 2 * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));
        /// <summary>
        /// Unlike Unity, which gives the closest point on the collider's actual shape (on the
        /// circle for a circle collider), this stub gives the closest point on the world bounds
        /// box.
        /// </summary>
        public Vector2 ClosestPoint(Vector2 p) => bounds.ClosestPoint(new Vector3(p.x, p.y, bounds.center.z));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        protected override Vector2 LocalSize => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        protected override Vector2 LocalSize => new Vector2(radius * 2, radius * 2);
        internal override bool IsCircle => true;
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        protected override Vector2 LocalSize => size;
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        protected override Vector2 LocalSize =>
            points.Length == 0 ? Vector2.one : Vector2.Max(points.Aggregate(Vector2.Max), -points.Aggregate(Vector2.Min)) * 2;
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        protected override Vector2 LocalSize =>
            points.Length == 0 ? Vector2.one : Vector2.Max(points.Aggregate(Vector2.Max), -points.Aggregate(Vector2.Min)) * 2;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; } = new ContactPoint2D[0];
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static Physics2D() { Host.ResetStatics += () => { touching.Clear(); }; }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a.IsCircle && b.IsCircle) return (a.WorldCenter - b.WorldCenter).magnitude <= a.WorldRadius + b.WorldRadius;
            if (a.IsCircle || b.IsCircle)
            {
                var circle = a.IsCircle ? a : b;
                var box = a.IsCircle ? b : a;
                Vector2 c = circle.WorldCenter;
                Vector2 closest = box.bounds.ClosestPoint(new Vector3(c.x, c.y, box.bounds.center.z));
                return (closest - c).magnitude <= circle.WorldRadius;
            }
            // Two non-circle colliders are tested by their axis-aligned world boxes, so a rotated
            // box counts as the larger box around it, unlike Unity, which tests the rotated shape.
            Bounds ba = a.bounds, bb = b.bounds;
            return ba.min.x <= bb.max.x && ba.max.x >= bb.min.x && ba.min.y <= bb.max.y && ba.max.y >= bb.min.y;
        }

        static List<Collider2D> Colliders() =>
            Host.FindObjects(typeof(Collider2D)).Cast<Collider2D>().ToList();

        /// <summary>One step: moves the bodies, then sends the enter and exit messages of the pairs that changed.</summary>
        internal static void Step(float dt)
        {
            foreach (var body in Host.FindObjects(typeof(Rigidbody2D)).Cast<Rigidbody2D>()) body.Integrate(dt);
            var all = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra != null && ReferenceEquals(ra, rb)) continue;
                    if (ra != null && !ra.simulated || rb != null && !rb.simulated) continue;
                    if (!Overlap(a, b)) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now.Add(key);
                }
            var previous = touching;
            touching = now;
            // Only Enter and Exit messages are sent; unlike Unity, no OnCollisionStay2D or
            // OnTriggerStay2D comes while a pair keeps touching.
            foreach (var pair in now) if (!previous.Contains(pair)) Send(pair.Item1, pair.Item2, true);
            foreach (var pair in previous)
                if (!now.Contains(pair) && pair.Item1 && pair.Item2) Send(pair.Item1, pair.Item2, false);
        }

        static void Send(Collider2D a, Collider2D b, bool enter)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            Message(a, b, trigger, enter);
            if (a && b && a.enabled && b.enabled) Message(b, a, trigger, enter);
        }

        static void Message(Collider2D self, Collider2D other, bool trigger, bool enter)
        {
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            string name = (trigger ? "OnTrigger" : "OnCollision") + (enter ? "Enter2D" : "Exit2D");
            // The Collision2D carries one contact, at the closest point on the other collider's
            // bounds, and its normal is left zero, unlike Unity, which fills in the contact
            // normal.
            object arg = trigger ? (object)other : new Collision2D
            {
                collider = other, otherCollider = self,
                relativeVelocity = (other.attachedRigidbody?.velocity ?? Vector2.zero) - (body?.velocity ?? Vector2.zero),
                contacts = new[] { new ContactPoint2D { point = other.ClosestPoint(self.WorldCenter) } },
            };
            foreach (var go in targets)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Host.Call(mb, name, new[] { arg });
        }
    }
}

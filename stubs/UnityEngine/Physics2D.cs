// Stand-in for the engine's 2D physics, plain: bodies integrated each fixed step, colliders as boxes, trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyConstraints2D { None = 0, FreezeRotation = 4 }
    public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }

    /// <summary>Each fixed step moves the bodies, then finds overlaps between enabled colliders on active objects where at
    /// least one has a Rigidbody2D (on its object or a parent) and the two are not on the same body. A new overlap sends
    /// OnTriggerEnter2D (either collider a trigger; then OnTriggerStay2D each step and OnTriggerExit2D when they part) or,
    /// when at least one body is dynamic, OnCollisionEnter2D, to both colliders' objects (and their bodies' objects).
    /// No collision response.</summary>
    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        static Dictionary<(int, int), (Collider2D a, Collider2D b, bool trigger)> contacts = new Dictionary<(int, int), (Collider2D, Collider2D, bool)>();

        internal static void Reset()
        {
            gravity = new Vector2(0, -9.81f);
            contacts.Clear();
        }

        /// <summary>The axis-aligned box around a w x h box at offset, scaled by the lossy scale and turned with the transform.</summary>
        internal static Bounds Box(Transform t, float w, float h, Vector2 offset)
        {
            Vector3 s = t.lossyScale;
            w = Math.Abs(w * s.x);
            h = Math.Abs(h * s.y);
            double a = t.eulerAngles.z * Math.PI / 180;
            float cos = (float)Math.Abs(Math.Cos(a)), sin = (float)Math.Abs(Math.Sin(a));
            Vector3 centre = t.position + t.rotation * Vector3.Scale(offset, s);
            return new Bounds(centre, new Vector3(w * cos + h * sin, w * sin + h * cos, 0));
        }

        internal static void Step(float dt)
        {
            var bodies = new List<Rigidbody2D>();
            var colliders = new List<Collider2D>();
            Engine.ForEach<Component>(c =>
            {
                if (c is Rigidbody2D rb) bodies.Add(rb);
                else if (c is Collider2D col) colliders.Add(col);
            });
            bodies.ForEach(b => b.Integrate(dt));

            var boxes = colliders.Select(c => (c, box: c.bounds, body: c.attachedRigidbody)).ToArray();
            var now = new Dictionary<(int, int), (Collider2D a, Collider2D b, bool trigger)>();
            var enter = new List<(Collider2D, Collider2D, bool)>();
            var stay = new List<(Collider2D, Collider2D, bool)>();
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    var (a, ba, ra) = boxes[i];
                    var (b, bb, rb) = boxes[j];
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynamic = (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic);
                    if ((!trigger && !dynamic) || !ba.Overlaps2D(bb)) continue;
                    var key = a.instanceId < b.instanceId ? (a.instanceId, b.instanceId) : (b.instanceId, a.instanceId);
                    now[key] = (a, b, trigger);
                    if (!contacts.ContainsKey(key)) enter.Add((a, b, trigger));
                    else if (trigger) stay.Add((a, b, trigger));
                }
            }
            var exit = contacts.Where(kv => kv.Value.trigger && !now.ContainsKey(kv.Key)).Select(kv => kv.Value).ToList();
            contacts = now;
            enter.ForEach(p => Notify(p, p.Item3 ? "OnTriggerEnter2D" : "OnCollisionEnter2D"));
            stay.ForEach(p => Notify(p, "OnTriggerStay2D"));
            exit.ForEach(p => Notify(p, "OnTriggerExit2D"));
        }

        static bool Alive(Collider2D c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        static void Notify((Collider2D a, Collider2D b, bool trigger) p, string message)
        {
            if (!Alive(p.a) || !Alive(p.b))
            {
                if (message != "OnTriggerExit2D") return;
            }
            To(p.a, p.b, message, p.trigger);
            To(p.b, p.a, message, p.trigger);
        }

        static void To(Collider2D self, Collider2D other, string message, bool trigger)
        {
            object arg = trigger ? (object)other : new Collision2D(other);
            Engine.Send(self.gameObject, message, true, t => arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                Engine.Send(body.gameObject, message, true, t => arg, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public sealed class Collision2D
    {
        internal Collision2D(Collider2D other) { collider = other; }
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
    }

    /// <summary>Moves its object each fixed step: velocity from gravity * gravityScale, forces / mass, drag; a kinematic
    /// body just keeps its velocity. Torque turns it about z unless rotation is frozen. Rotation is in degrees.</summary>
    public sealed class Rigidbody2D : Component
    {
        Vector2 v;
        public float angularVelocity, gravityScale = 1, mass = 1, drag, angularDrag = 0.05f;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;
        public RigidbodyInterpolation2D interpolation;
        [NonSerialized] Vector2 force;
        [NonSerialized] float torque;
        [NonSerialized] bool sleeping;

        public Vector2 velocity { get => v; set { v = value; sleeping = false; } }
        public float rotation => transform.eulerAngles.z;

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            sleeping = false;
            if (mode == ForceMode2D.Impulse) v += f / mass; else force += f;
        }

        public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            sleeping = false;
            if (mode == ForceMode2D.Impulse) angularVelocity += t / Inertia * 180f / Mathf.PI; else torque += t;
        }

        public void MoveRotation(float angle)
        {
            Vector3 e = transform.eulerAngles;
            transform.rotation = Quaternion.Euler(e.x, e.y, angle);
        }

        public void WakeUp() => sleeping = false;
        /// <summary>A body put to sleep stops: no velocity, no spin, until something wakes it.</summary>
        public void Sleep()
        {
            v = Vector2.zero;
            angularVelocity = 0;
            sleeping = true;
        }

        /// <summary>The box's moment of inertia, mass * (w² + h²) / 12, from the collider on the object (mass alone without one).</summary>
        float Inertia
        {
            get
            {
                Collider2D c = GetComponent<Collider2D>();
                Vector3 size = c != null ? c.bounds.size : Vector3.zero;
                float i = mass * (size.x * size.x + size.y * size.y) / 12;
                return i > 0 ? i : Math.Max(mass, 1e-4f);
            }
        }

        internal override void EngineDisable()
        {
            v = Vector2.zero;
            angularVelocity = 0;
        }

        internal void Integrate(float dt)
        {
            if (sleeping) return;
            if (!isKinematic)
            {
                v += (Physics2D.gravity * gravityScale + force / mass) * dt;
                v *= 1 / (1 + drag * dt);
                angularVelocity += torque / Inertia * dt * 180f / Mathf.PI;
                angularVelocity *= 1 / (1 + angularDrag * dt);
            }
            force = Vector2.zero;
            torque = 0;
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0) angularVelocity = 0;
            if (v != Vector2.zero) transform.position += (Vector3)(v * dt);
            if (angularVelocity != 0) MoveRotation(rotation + angularVelocity * dt);
        }
    }

    /// <summary>Every collider is an axis-aligned box: its own size if set (BoxCollider2D.size, CircleCollider2D.radius),
    /// else the size of the sprite on its object, times the lossy scale.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal virtual Vector2 OwnSize => Vector2.zero;

        public Bounds bounds
        {
            get
            {
                Vector2 size = OwnSize;
                Sprite sprite = GetComponent<SpriteRenderer>()?.sprite;
                if (size == Vector2.zero && sprite != null) size = new Vector2(sprite.width, sprite.height);
                return Physics2D.Box(transform, size.x, size.y, offset);
            }
        }

        /// <summary>The Rigidbody2D on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; }
        internal override Vector2 OwnSize => size;
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; }
        internal override Vector2 OwnSize => new Vector2(radius * 2, radius * 2);
    }

    public sealed class PolygonCollider2D : Collider2D { }
}

// Stand-in for the Unity engine's Physics2D: the queries the project calls (overlaps, line, box
// and circle casts) on the colliders' shapes, with layer masks, and the step that runs after each
// FixedUpdate: it moves the bodies, pushes dynamic bodies out of solid colliders and sends the
// trigger and collision messages (Enter, Stay, Exit). Shapes are axis-aligned boxes rounded by a
// radius (boxes, circles, capsules): a collider's rotation and a query's angle are left out.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>The 2D physics: queries on the colliders and the step after each FixedUpdate.</summary>
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        const float ContactOffset = 0.01f;
        /// <summary>
        /// Gravity is a fixed constant here. In Unity, Physics2D.gravity is a settable property
        /// that defaults to this value, and scripts and the project's physics settings can change
        /// it.
        /// </summary>
        static readonly Vector2 Gravity = new Vector2(0f, -9.81f);

        /// <summary>The pairs in contact after the last step, and whether each is a trigger contact.</summary>
        static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        [ModuleInitializer]
        internal static void Hook() { Runtime.AfterFixedUpdate += Step; }

        /// <summary>An axis-aligned box of half extents half, grown by radius: a box, a circle, a capsule or a point.</summary>
        internal readonly struct Shape
        {
            public readonly Vector2 center, half;
            public readonly float radius;

            public Shape(Vector2 center, Vector2 half, float radius) { this.center = center; this.half = half; this.radius = radius; }

            public Vector2 Closest(Vector2 p)
            {
                var q = new Vector2(Mathf.Clamp(p.x, center.x - half.x, center.x + half.x), Mathf.Clamp(p.y, center.y - half.y, center.y + half.y));
                var d = p - q;
                float m = d.magnitude;
                return m > radius ? q + d / m * radius : p;
            }
        }

        // ---- queries -----------------------------------------------------------------------

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            return Cast(new Shape(start, Vector2.zero, 0f), end - start, (end - start).magnitude, layerMask).FirstOrDefault();
        }

        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(new Shape(origin, size * 0.5f, 0f), direction, distance, layerMask).FirstOrDefault();
        }

        public static int BoxCastNonAlloc(Vector2 origin, Vector2 size, float angle, Vector2 direction, RaycastHit2D[] results, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Fill(Cast(new Shape(origin, size * 0.5f, 0f), direction, distance, layerMask), results);
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(new Shape(origin, Vector2.zero, radius), direction, distance, layerMask).FirstOrDefault();
        }

        public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Fill(Cast(new Shape(origin, Vector2.zero, radius), direction, distance, layerMask), results);
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return Overlap(new Shape(point, Vector2.zero, 0f), layerMask).FirstOrDefault();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Overlap(new Shape(point, Vector2.zero, radius), layerMask).FirstOrDefault();
        }

        public static int OverlapBoxNonAlloc(Vector2 point, Vector2 size, float angle, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            return Fill(Overlap(new Shape(point, size * 0.5f, 0f), layerMask).ToList(), results);
        }

        /// <summary>The colliders that overlap the given one and pass the filter; not itself nor those of its body.</summary>
        public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, Collider2D[] results)
        {
            var body = collider.attachedRigidbody;
            var shape = collider.Shape();
            var found = Colliders().Where(c => c != collider && (body == null || c.attachedRigidbody != body) && contactFilter.Keeps(c) && Overlaps(shape, c.Shape(), 0f));
            return Fill(found.ToList(), results);
        }

        static int Fill<T>(List<T> found, T[] results)
        {
            int n = Mathf.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i];
            return n;
        }

        static IEnumerable<Collider2D> Colliders()
        {
            foreach (Collider2D c in Runtime.FindObjects(typeof(Collider2D), false))
            {
                var body = c.attachedRigidbody;
                if (c.enabled && (body == null || body.simulated)) yield return c;
            }
        }

        static bool InMask(Collider2D c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }

        static IEnumerable<Collider2D> Overlap(Shape shape, int layerMask)
        {
            return Colliders().Where(c => InMask(c, layerMask) && Overlaps(shape, c.Shape(), 0f));
        }

        /// <summary>Sweeps the shape along direction for distance; the hits ordered by distance. A collider the shape starts in is hit at 0.</summary>
        static List<RaycastHit2D> Cast(Shape a, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders())
            {
                if (!InMask(c, layerMask)) continue;
                var b = c.Shape();
                if (!Sweep(a, dir, b, out float t, out var normal) || t > distance) continue;
                var centroid = a.center + dir * t;
                hits.Add(new RaycastHit2D
                {
                    collider = c, centroid = centroid, point = b.Closest(centroid), normal = normal, distance = t,
                    fraction = distance > 0f && !float.IsInfinity(distance) ? t / distance : 0f
                });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        // ---- shape geometry ----------------------------------------------------------------

        /// <summary>The gap between the two shapes' boxes on each axis (zero where they overlap), from a towards b.</summary>
        static Vector2 Gap(Shape a, Shape b)
        {
            var d = b.center - a.center;
            return new Vector2(Mathf.Max(Mathf.Abs(d.x) - a.half.x - b.half.x, 0f) * Mathf.Sign(d.x),
                               Mathf.Max(Mathf.Abs(d.y) - a.half.y - b.half.y, 0f) * Mathf.Sign(d.y));
        }

        static bool Overlaps(Shape a, Shape b, float skin) { return Gap(a, b).magnitude <= a.radius + b.radius + skin; }

        /// <summary>How deep a sinks into b, and the direction from a to b to push them apart along.</summary>
        static bool Penetration(Shape a, Shape b, out Vector2 normal, out float depth)
        {
            var gap = Gap(a, b);
            float r = a.radius + b.radius, m = gap.magnitude;
            if (m > 0f)
            {
                normal = gap / m;
                depth = r - m;
                return depth > 0f;
            }
            var d = b.center - a.center;
            float ox = a.half.x + b.half.x - Mathf.Abs(d.x), oy = a.half.y + b.half.y - Mathf.Abs(d.y);
            if (ox < oy) { normal = new Vector2(Mathf.Sign(d.x), 0f); depth = ox + r; }
            else { normal = new Vector2(0f, Mathf.Sign(d.y)); depth = oy + r; }
            return depth > 0f;
        }

        /// <summary>
        /// Where a, moving along the unit direction, first touches b: a ray from a's centre against
        /// b grown by a (two boxes and, when rounded, a circle at each corner).
        /// </summary>
        static bool Sweep(Shape a, Vector2 dir, Shape b, out float t, out Vector2 normal)
        {
            var h = a.half + b.half;
            float r = a.radius + b.radius;
            var o = a.center - b.center;
            t = float.PositiveInfinity;
            normal = Vector2.zero;
            if (Overlaps(a, b, 0f))
            {
                t = 0f;
                normal = Penetration(a, b, out var n, out _) ? -n : -dir;
                return true;
            }
            if (dir == Vector2.zero) return false;
            RayBox(o, dir, h + new Vector2(r, 0f), ref t, ref normal);
            if (r > 0f)
            {
                RayBox(o, dir, h + new Vector2(0f, r), ref t, ref normal);
                for (int sx = -1; sx <= 1; sx += 2)
                    for (int sy = -1; sy <= 1; sy += 2)
                        RayCircle(o, dir, new Vector2(h.x * sx, h.y * sy), r, ref t, ref normal);
            }
            return !float.IsPositiveInfinity(t);
        }

        static void RayBox(Vector2 o, Vector2 d, Vector2 e, ref float best, ref Vector2 normal)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            var n = Vector2.zero;
            for (int i = 0; i < 2; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (Mathf.Abs(o[i]) > e[i]) return;
                    continue;
                }
                float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
                if (Mathf.Min(t1, t2) > near)
                {
                    near = Mathf.Min(t1, t2);
                    n = Vector2.zero;
                    n[i] = d[i] > 0f ? -1f : 1f;
                }
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            if (near > far || near < 0f || near >= best) return;
            best = near;
            normal = n;
        }

        static void RayCircle(Vector2 o, Vector2 d, Vector2 c, float r, ref float best, ref Vector2 normal)
        {
            var m = o - c;
            float b = Vector2.Dot(m, d), disc = b * b - (m.sqrMagnitude - r * r);
            if (disc < 0f) return;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f || t >= best) return;
            best = t;
            normal = (m + d * t) / r;
        }

        // ---- the step ----------------------------------------------------------------------

        static RigidbodyType2D Kind(Rigidbody2D body) { return body == null ? RigidbodyType2D.Static : body.bodyType; }

        static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b) { return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a); }

        internal static bool Touching(Collider2D a, Collider2D b) { return contacts.ContainsKey(Key(a, b)); }

        /// <summary>Moves the bodies, separates dynamic ones from solid colliders, then sends the contact messages.</summary>
        static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody2D body in Runtime.FindObjects(typeof(Rigidbody2D), false))
            {
                if (!body.simulated || body.bodyType == RigidbodyType2D.Static) continue;
                if (body.bodyType == RigidbodyType2D.Dynamic) body.velocity += Gravity * body.gravityScale * dt;
                if (body.moveTarget.HasValue) body.position = body.moveTarget.Value;
                else if (body.velocity != Vector2.zero) body.position += body.velocity * dt;
                body.moveTarget = null;
            }
            var colliders = Colliders().ToList();
            Separate(colliders);

            var shapes = colliders.Select(c => c.Shape()).ToList();
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra != null && ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    RigidbodyType2D ka = Kind(ra), kb = Kind(rb);
                    if (trigger ? ka == RigidbodyType2D.Static && kb == RigidbodyType2D.Static
                                : ka != RigidbodyType2D.Dynamic && kb != RigidbodyType2D.Dynamic) continue;
                    if (Overlaps(shapes[i], shapes[j], trigger ? 0f : ContactOffset)) now[Key(a, b)] = trigger;
                }
            }
            var before = contacts;
            contacts = now;
            foreach (var kv in now) Send(kv.Key, kv.Value, before.ContainsKey(kv.Key) ? "Stay" : "Enter");
            foreach (var kv in before) if (!now.ContainsKey(kv.Key)) Send(kv.Key, kv.Value, "Exit");
        }

        /// <summary>Pushes each dynamic body's solid colliders out of the solid colliders they sink into, and stops its motion into them.</summary>
        static void Separate(List<Collider2D> colliders)
        {
            foreach (var a in colliders)
            {
                var ra = a.attachedRigidbody;
                if (a.isTrigger || Kind(ra) != RigidbodyType2D.Dynamic) continue;
                foreach (var b in colliders)
                {
                    var rb = b.attachedRigidbody;
                    if (b == a || b.isTrigger || rb == ra) continue;
                    if (!Penetration(a.Shape(), b.Shape(), out var n, out float depth)) continue;
                    // The push ignores mass, and no friction or bounciness is applied: against
                    // another dynamic body each body moves half the depth whatever their masses.
                    // Unity's solver weighs the response by the bodies' masses and their physics
                    // materials.
                    ra.position -= n * (Kind(rb) == RigidbodyType2D.Dynamic ? depth * 0.5f : depth);
                    float into = Vector2.Dot(ra.velocity, n);
                    if (into > 0f) ra.velocity -= n * into;
                }
            }
        }

        static void Send((Collider2D, Collider2D) pair, bool trigger, string phase)
        {
            Tell(pair.Item1, pair.Item2, trigger, phase);
            Tell(pair.Item2, pair.Item1, trigger, phase);
        }

        /// <summary>Sends the message to the collider's object, and to its body's object when that is another one.</summary>
        static void Tell(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            if (self == null) return;
            object arg = other;
            if (!trigger)
            {
                var point = other.Shape().Closest(self.Shape().center);
                var normal = (self.Shape().center - point).normalized;
                arg = new Collision2D
                {
                    collider = other, otherCollider = self,
                    relativeVelocity = Velocity(other) - Velocity(self),
                    contacts = new[] { new ContactPoint2D { point = point, normal = normal, collider = other, otherCollider = self } }
                };
            }
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            Runtime.Broadcast(self.gameObject, message, arg);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Runtime.Broadcast(body.gameObject, message, arg);
        }

        static Vector2 Velocity(Collider2D c)
        {
            var body = c.attachedRigidbody;
            return body != null ? body.velocity : Vector2.zero;
        }
    }
}

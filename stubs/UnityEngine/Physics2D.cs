// Part of the stand-in for the Unity engine: plain 2D physics. Rays are cast against the bounds of the
// enabled colliders on active objects. At each fixed step a body moves by its velocity, which gravity
// changes unless the body is kinematic; a dynamic body falling onto a solid (non-trigger) collider
// stops on its top, and nothing else is solved. Contacts come from the colliders' bounds: pairs that
// start touching, go on touching or part get their collision or trigger messages, as a pair with a
// body would in Unity (a collision needs a dynamic body). The host may also say that two colliders touch.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>How near two boxes count as touching, so a body resting on a top touches it.</summary>
        private const float ContactOffset = 0.01f;

        public static Vector2 gravity = new Vector2(0f, -9.81f);

        // The pairs of colliders that touched at the last fixed step.
        private static HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
        }

        /// <summary>Every collider the ray enters within the distance, nearest first; one it starts inside is hit at its origin.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0 && Enters(origin, d, collider.bounds, out float t) && t <= distance)
                {
                    hits.Add(new RaycastHit2D { collider = collider, point = origin + d * t, distance = t });
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>Where along the ray it enters the box (slab test on x and y).</summary>
        private static bool Enters(Vector2 origin, Vector2 direction, Bounds box, out float near)
        {
            near = 0f;
            float far = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? origin.x : origin.y;
                float d = axis == 0 ? direction.x : direction.y;
                float min = axis == 0 ? box.min.x : box.min.y;
                float max = axis == 0 ? box.max.x : box.max.y;
                if (d == 0f)
                {
                    if (o < min || o > max)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min - o) / d;
                float t2 = (max - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far;
        }

        /// <summary>
        /// One fixed step: the bodies move, a falling dynamic body stops on the solid top it crosses, then
        /// the contacts are sent (Enter, Stay, Exit) with the velocities the bodies had before the step.
        /// </summary>
        internal static void Simulate(float step)
        {
            Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
            var velocities = new Dictionary<Rigidbody2D, Vector2>();
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                velocities[body] = body.velocity;
                if (!body.isKinematic)
                {
                    body.velocity += gravity * (body.gravityScale * step);
                }
                Vector2 move = body.velocity * step;
                if (move.x == 0f && move.y == 0f)
                {
                    continue;
                }
                Collider2D[] own = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body).ToArray();
                Bounds[] before = own.Select(c => c.bounds).ToArray();
                body.transform.position += new Vector3(move.x, move.y, 0f);
                if (!body.isKinematic && move.y < 0f)
                {
                    Land(body, own, before, colliders);
                }
            }

            var now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
            Dictionary<Collider2D, Bounds> bounds = colliders.ToDictionary(c => c, c => c.bounds);
            foreach (Collider2D a in colliders.Where(c => c.attachedRigidbody != null))
            {
                foreach (Collider2D b in colliders)
                {
                    if (a == b || a.attachedRigidbody == b.attachedRigidbody || (b.attachedRigidbody != null && b.GetInstanceID() < a.GetInstanceID()))
                    {
                        continue;
                    }
                    bool dynamic = !a.attachedRigidbody.isKinematic || (b.attachedRigidbody != null && !b.attachedRigidbody.isKinematic);
                    if ((a.isTrigger || b.isTrigger || dynamic) && Touch(bounds[a], bounds[b]))
                    {
                        now.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
                    }
                }
            }
            HashSet<KeyValuePair<Collider2D, Collider2D>> last = touching;
            touching = now;
            foreach (KeyValuePair<Collider2D, Collider2D> pair in now)
            {
                Contact(pair.Key, pair.Value, last.Contains(pair) ? "Stay" : "Enter", velocities);
            }
            foreach (KeyValuePair<Collider2D, Collider2D> pair in last.Where(p => !now.Contains(p) && p.Key && p.Value))
            {
                Contact(pair.Key, pair.Value, "Exit", velocities);
            }
        }

        /// <summary>Puts the body on the highest solid top that one of its colliders crossed this step, and stops its fall.</summary>
        private static void Land(Rigidbody2D body, Collider2D[] own, Bounds[] before, Collider2D[] colliders)
        {
            float raise = 0f;
            for (int i = 0; i < own.Length; i++)
            {
                Bounds after = own[i].bounds;
                foreach (Collider2D other in colliders)
                {
                    if (other.isTrigger || other.attachedRigidbody == body)
                    {
                        continue;
                    }
                    Bounds box = other.bounds;
                    if (before[i].min.y >= box.max.y - ContactOffset && after.min.y < box.max.y && after.max.x > box.min.x && after.min.x < box.max.x)
                    {
                        raise = Math.Max(raise, box.max.y - after.min.y);
                    }
                }
            }
            if (raise > 0f)
            {
                body.transform.position += new Vector3(0f, raise, 0f);
                body.velocity = new Vector2(body.velocity.x, 0f);
            }
        }

        private static bool Touch(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x + ContactOffset && b.min.x <= a.max.x + ContactOffset && a.min.y <= b.max.y + ContactOffset && b.min.y <= a.max.y + ContactOffset;
        }

        internal static void Reset()
        {
            touching.Clear();
            gravity = new Vector2(0f, -9.81f);
        }

        /// <summary>
        /// Host: the two colliders start touching ("Enter"), go on touching ("Stay") or part ("Exit").
        /// The active scripts on each collider's object get OnTrigger{phase}2D with the other collider
        /// when either is a trigger, else OnCollision{phase}2D with a Collision2D.
        /// </summary>
        public static void Contact(Collider2D a, Collider2D b, string phase)
        {
            Contact(a, b, phase, null);
        }

        private static void Contact(Collider2D a, Collider2D b, string phase, Dictionary<Rigidbody2D, Vector2> velocities)
        {
            Send(a, b, phase, velocities);
            Send(b, a, phase, velocities);
        }

        /// <summary>The message goes to the collider's object and, as in Unity, to its body's object when that is another.</summary>
        private static void Send(Collider2D self, Collider2D other, string phase, Dictionary<Rigidbody2D, Vector2> velocities)
        {
            if (!self || !other)
            {
                return;
            }
            bool trigger = self.isTrigger || other.isTrigger;
            object message = trigger ? (object)other : new Collision2D(self, other, VelocityOf(other, velocities) - VelocityOf(self, velocities));
            Rigidbody2D body = self.attachedRigidbody;
            foreach (GameObject target in body != null && body.gameObject != self.gameObject ? new[] { self.gameObject, body.gameObject } : new[] { self.gameObject })
            {
                PlayerLoop.SendMessageToActive(target, (trigger ? "OnTrigger" : "OnCollision") + phase + "2D", message);
            }
        }

        private static Vector2 VelocityOf(Collider2D collider, Dictionary<Rigidbody2D, Vector2> velocities)
        {
            Rigidbody2D body = collider.attachedRigidbody;
            if (body == null)
            {
                return Vector2.zero;
            }
            return velocities != null && velocities.TryGetValue(body, out Vector2 velocity) ? velocity : body.velocity;
        }
    }
}

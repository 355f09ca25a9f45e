// Part of the stand-in for the Unity engine: 2D physics queries and contacts. Rays are cast against
// the bounds of the enabled colliders on active objects. Contacts are not simulated: the host says
// when two colliders touch, and the scripts get their collision or trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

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
        /// Host: the two colliders start touching ("Enter"), go on touching ("Stay") or part ("Exit").
        /// The active scripts on each collider's object get OnTrigger{phase}2D with the other collider
        /// when either is a trigger, else OnCollision{phase}2D with a Collision2D.
        /// </summary>
        public static void Contact(Collider2D a, Collider2D b, string phase)
        {
            Send(a, b, phase);
            Send(b, a, phase);
        }

        private static void Send(Collider2D self, Collider2D other, string phase)
        {
            if (self.isTrigger || other.isTrigger)
            {
                PlayerLoop.SendMessageToActive(self.gameObject, "OnTrigger" + phase + "2D", other);
            }
            else
            {
                PlayerLoop.SendMessageToActive(self.gameObject, "OnCollision" + phase + "2D", new Collision2D(self, other));
            }
        }
    }
}

// Stand-in for the Unity engine: simple raycasts, overlaps, contact messages and mouse messages over box and sphere colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        internal static readonly HashSet<KeyValuePair<Collider, Collider>> ignored = new HashSet<KeyValuePair<Collider, Collider>>();
        static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
        static Collider hovered, pressed;

        public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
        public static void IgnoreCollision(Collider a, Collider b, bool ignore)
        {
            if (ignore) { ignored.Add(Pair(a, b)); ignored.Add(Pair(b, a)); }
            else { ignored.Remove(Pair(a, b)); ignored.Remove(Pair(b, a)); }
        }

        static KeyValuePair<Collider, Collider> Pair(Collider a, Collider b) { return new KeyValuePair<Collider, Collider>(a, b); }

        static IEnumerable<Collider> Live()
        {
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
                if (c.enabled) yield return c;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
        {
            // The mask is -1, so every layer is hit, unlike Unity's default mask, which leaves out
            // the Ignore Raycast layer.
            return Raycast(new Ray(origin, direction), out hit, distance, -1);
        }

        /// The nearest collider that the ray meets within distance, on a layer in the mask.
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
        {
            hit = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Collider c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // A box hit from inside gives 0 and a sphere its exit point, so a ray that starts
                // within a collider hits it, unlike Unity, which does not report colliders that
                // contain the ray's origin.
                float t = c.isSphere ? HitSphere(ray, c.center, c.halfExtents.x) : HitBox(ray, c.center, c.halfExtents);
                if (t >= 0f && t <= distance && t < best)
                {
                    best = t;
                    hit.collider = c;
                    hit.distance = t;
                    hit.point = ray.GetPoint(t);
                }
            }
            return hit.collider != null;
        }

        static float HitSphere(Ray ray, Vector3 center, float radius)
        {
            Vector3 oc = ray.origin - center;
            float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - radius * radius;
            float disc = b * b - c;
            if (disc < 0f) return -1f;
            float s = (float)Math.Sqrt(disc);
            return -b - s >= 0f ? -b - s : -b + s;
        }

        static float HitBox(Ray ray, Vector3 center, Vector3 half)
        {
            float tMin = 0f, tMax = float.PositiveInfinity;
            float[] o = { ray.origin.x - center.x, ray.origin.y - center.y, ray.origin.z - center.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] h = { half.x, half.y, half.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f) { if (Math.Abs(o[i]) > h[i]) return -1f; continue; }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return -1f;
            }
            return tMin;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = b.center - a.center;
            if (a.isSphere && b.isSphere) return d.magnitude <= a.halfExtents.x + b.halfExtents.x;
            if (a.isSphere || b.isSphere)
            {
                Collider s = a.isSphere ? a : b, box = a.isSphere ? b : a;
                Vector3 h = box.halfExtents, p = s.center - box.center;
                Vector3 closest = new Vector3(Mathf.Clamp(p.x, -h.x, h.x), Mathf.Clamp(p.y, -h.y, h.y), Mathf.Clamp(p.z, -h.z, h.z));
                return (p - closest).magnitude <= s.halfExtents.x;
            }
            Vector3 ha = a.halfExtents, hb = b.halfExtents;
            return Math.Abs(d.x) <= ha.x + hb.x && Math.Abs(d.y) <= ha.y + hb.y && Math.Abs(d.z) <= ha.z + hb.z;
        }

        // As Unity: two static colliders send no contact messages; one needs a Rigidbody or to be a CharacterController.
        static bool Moving(Collider c) { return c is CharacterController || c.attachedRigidbody != null; }

        internal static IEnumerable<Collider> Overlapping(Collider c)
        {
            return Live().Where(o => o != c && o.gameObject != c.gameObject && !ignored.Contains(Pair(c, o)) && Overlap(c, o));
        }

        /// The fixed step: rigidbodies move, then overlapping colliders of different hierarchies, one of them moving, get OnTriggerEnter/Stay or OnCollisionEnter.
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody r in Object.FindObjectsOfType(typeof(Rigidbody))) r.Integrate(dt);
            Collider[] all = Live().ToArray();
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.transform.root == b.transform.root || ignored.Contains(Pair(a, b)) || !Overlap(a, b)) continue;
                    if (!Moving(a) && !Moving(b)) continue;
                    var pair = Pair(a, b);
                    now.Add(pair);
                    bool entered = !touching.Contains(pair);
                    // No OnTriggerExit, OnCollisionStay or OnCollisionExit is ever sent here,
                    // unlike Unity.
                    if (a.isTrigger || b.isTrigger)
                    {
                        string message = entered ? "OnTriggerEnter" : "OnTriggerStay";
                        Messages.Send(a.gameObject, message, b);
                        if (b) Messages.Send(b.gameObject, message, a);
                    }
                    else if (entered)
                    {
                        Messages.Send(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
                        if (b) Messages.Send(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
                    }
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        /// OnMouseEnter, OnMouseDown, OnMouseDrag and OnMouseUp for the collider under the mouse through the main camera.
        internal static void MouseMessages()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            RaycastHit hit;
            Collider under = Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, -1) ? hit.collider : null;
            // OnMouseEnter alone is sent on hover; Unity also sends OnMouseOver each frame and
            // OnMouseExit on leaving, which this stub never does.
            if (under != null && under != hovered) Messages.Send(under.gameObject, "OnMouseEnter", null);
            hovered = under;
            if (Input.GetMouseButtonDown(0) && under != null) { pressed = under; Messages.Send(under.gameObject, "OnMouseDown", null); }
            else if (Input.GetMouseButton(0) && pressed) Messages.Send(pressed.gameObject, "OnMouseDrag", null);
            if (Input.GetMouseButtonUp(0) && pressed) { Messages.Send(pressed.gameObject, "OnMouseUp", null); pressed = null; }
        }
    }
}

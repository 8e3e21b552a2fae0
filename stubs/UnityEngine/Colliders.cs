// Stand-in for the Unity engine: colliders, Rigidbody and the contact records, as plain shapes.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        /// The Rigidbody of this object or of the nearest parent that has one.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        internal Vector3 center { get { return transform.position; } }

        /// Half extents of the shape's box in world units (a sphere's radius on each axis).
        internal virtual Vector3 halfExtents { get { return Vector3.zero; } }
        internal virtual bool isSphere { get { return false; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal override Vector3 halfExtents
        {
            get { Vector3 s = transform.worldScale; return new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z)) * 0.5f; }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal float worldRadius
        {
            get { Vector3 s = transform.worldScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }
        internal override Vector3 halfExtents { get { float r = worldRadius; return new Vector3(r, r, r); } }
        internal override bool isSphere { get { return true; } }
    }

    /// A sphere of its radius that moves by Move and reports what it then touches.
    public class CharacterController : SphereCollider
    {
        public void Move(Vector3 motion)
        {
            transform.position += motion;
            foreach (Collider other in Physics.Overlapping(this).ToArray())
            {
                if (other.isTrigger) continue;
                ControllerColliderHit hit = new ControllerColliderHit();
                hit.collider = other;
                Messages.Send(gameObject, "OnControllerColliderHit", hit);
            }
        }
    }

    /// Integrated in the fixed step: forces change velocity, drag slows it, velocity moves the transform. Mass is 1; no gravity.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        public float mass = 1f;

        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }

        internal void Integrate(float dt)
        {
            velocity = velocity * Math.Max(0f, 1f - drag * dt);
            transform.position += velocity * dt;
        }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }
}

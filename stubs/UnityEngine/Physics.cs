//stand-in for the unity engine: sphere colliders, rigidbodies, rays and agents that walk straight, with no navigation mesh
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public enum ForceMode
    {
        VelocityChange
    }

    //keeps a velocity that the frame moves it by
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        /// <summary>
        /// The mode is ignored and the force is added straight to the velocity. Unity does the same
        /// for VelocityChange, the one mode declared here, but scales its other modes by mass or
        /// time.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { velocity = velocity + force; }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        //the nearest collider along the ray, leaving out one the ray starts inside
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float nearest = float.MaxValue;
            // Only sphere colliders are tested here, whereas Unity's raycast checks colliders of
            // every shape.
            foreach (SphereCollider sphere in Object.FindObjectsOfType<SphereCollider>())
            {
                Vector3 toCentre = sphere.transform.position - ray.origin;
                float along = Vector3.Dot(toCentre, ray.direction);
                float square = sphere.radius * sphere.radius;
                float apart = Vector3.Dot(toCentre, toCentre);
                float aside = apart - along * along;
                if (apart <= square || aside > square)
                {
                    continue;
                }
                float distance = along - (float)Math.Sqrt(square - aside);
                if (distance >= 0 && distance < nearest)
                {
                    nearest = distance;
                    hitInfo.collider = sphere;
                }
            }
            return hitInfo.collider != null;
        }
    }
}

namespace UnityEngine.AI
{
    //walks straight toward its destination and stops there
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f;
        private Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            // Always returns true because there is no navigation mesh to consult, whereas Unity's
            // agent returns false when the destination cannot be requested.
            return true;
        }

        internal void Walk(float seconds)
        {
            if (destination == null)
            {
                return;
            }
            Vector3 way = destination.Value - transform.position;
            if (way.magnitude <= speed * seconds)
            {
                transform.position = destination.Value;
                destination = null;
            }
            else
            {
                // Moves at full speed from the first step along a straight line, without the
                // acceleration, turning or path around obstacles that Unity's agent has.
                transform.position = transform.position + way.normalized * (speed * seconds);
            }
        }
    }
}

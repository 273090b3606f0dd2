// Stand-in for Unity's 2D and 3D physics that the scripts use. It is not Unity: Engine.cs moves the
// bodies (gravity, velocity), and a ray hits the 2D colliders whose bounds hold its point.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Impulse = 1 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;

        public int attachedColliderCount => GetComponents<Collider2D>().Length;

        public int GetAttachedColliders(Collider2D[] results)
        {
            Collider2D[] colliders = GetComponents<Collider2D>();
            Array.Copy(colliders, results, Math.Min(colliders.Length, results.Length));
            return colliders.Length;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public float mass = 1f;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass;
    }

    /// <summary>A box of the given size around its object's position.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public Bounds bounds => new Bounds(transform.position, size);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Vector2 point, normal;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance, int layerMask) => Engine.Live<Collider2D>()
            .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
            .Where(c => Math.Abs(ray.origin.x - c.bounds.center.x) <= c.bounds.extents.x && Math.Abs(ray.origin.y - c.bounds.center.y) <= c.bounds.extents.y)
            .Select(c => new RaycastHit2D { collider = c, point = ray.origin, normal = -ray.direction, distance = c.transform.position.z - ray.origin.z })
            .Where(h => h.distance <= distance).OrderBy(h => h.distance).ToArray();
    }
}

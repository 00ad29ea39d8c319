// Stand-in for the game engine's physics (the engine is not on these machines): axis-aligned boxes,
// rays against them, and wheels that look for the ground under them. No rigidbodies.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        // The world box around the turned box, aligned with the axes.
        public Bounds bounds
        {
            get
            {
                Quaternion r = transform.rotation;
                Vector3 ex = r * new Vector3(size.x / 2, 0, 0), ey = r * new Vector3(0, size.y / 2, 0), ez = r * new Vector3(0, 0, size.z / 2);
                var extents = new Vector3(
                    Math.Abs(ex.x) + Math.Abs(ey.x) + Math.Abs(ez.x),
                    Math.Abs(ex.y) + Math.Abs(ey.y) + Math.Abs(ez.y),
                    Math.Abs(ex.z) + Math.Abs(ey.z) + Math.Abs(ez.z));
                return new Bounds(transform.position + r * center, extents * 2);
            }
        }
    }

    public struct WheelHit
    {
        public Collider collider;
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.3f;

        // True when a box lies within reach under the wheel.
        public bool GetGroundHit(out WheelHit hit)
        {
            bool grounded = Physics.Raycast(new Ray(transform.position, Vector3.down), out RaycastHit ground, radius + 0.1f);
            hit = new WheelHit { collider = ground.collider };
            return grounded;
        }
    }

    public static class Physics
    {
        // The nearest box on the ray within the distance; a box the ray starts in is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (BoxCollider box in Engine.Active<BoxCollider>())
            {
                Bounds b = box.bounds;
                if (b.Contains(ray.origin) || !Enter(b, ray, out float distance) || distance > maxDistance) continue;
                if (found && distance >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { collider = box, distance = distance, point = ray.origin + ray.direction * distance };
                found = true;
            }
            return found;
        }

        static bool Enter(Bounds b, Ray ray, out float distance)
        {
            float near = 0, far = float.MaxValue;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = ray.origin[axis], d = ray.direction[axis], min = b.min[axis], max = b.max[axis];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < min || o > max) near = float.MaxValue;
                    continue;
                }
                float t1 = (min - o) / d, t2 = (max - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }
}

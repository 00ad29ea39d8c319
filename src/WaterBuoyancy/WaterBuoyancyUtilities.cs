/*
 * Static helpers: a raycast test for whether a point lies inside a collider, small debug crosses
 * drawn at points, and vector text with three decimals.
 */
using UnityEngine;

namespace WaterBuoyancy
{
    public static class ColliderUtils
    {
        // http://wiki.unity3d.com/index.php?title=PointInsideCollider

        public static bool IsPointInsideCollider(Vector3 point, Collider collider, ref Bounds colliderBounds)
        {
            // Caps the ray length at the bounds diagonal, about 1.73 for a 1-unit cube.
            float maxDistance = colliderBounds.size.magnitude;

            // use some racasting since it works for all colliders.
            Ray ray = new Ray(point, collider.transform.position - point);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, maxDistance))
            {
                if (hit.collider == collider)
                {
                    // we have inside hit: first hit is backface.

                    return false;
                }
                else
                {
                    // we have outside hit, first hit is frontface.

                    return true;
                }
            }

            // ok we got nothing.
            return true;
        }
    }

    public static class DebugUtils
    {
        // Debug drawing
        public static void DrawPoint(Vector3 point)
        {
            DrawPoint(point, Color.white);
        }
        public static void DrawPoint(Vector3 point, Color color)
        {
            // Each axis gets a 0.2-unit line centred on the point; with no duration given,
            // Debug.DrawLine shows it for one frame.
            Debug.DrawLine(point - Vector3.right * 0.1f, point + Vector3.right * 0.1f, color);
            Debug.DrawLine(point - Vector3.up * 0.1f, point + Vector3.up * 0.1f, color);
            Debug.DrawLine(point - Vector3.forward * 0.1f, point + Vector3.forward * 0.1f, color);
        }
        public static void DrawPoint(float x, float y, float z)
        {
            DrawPoint(new Vector3(x, y, z));
        }
        public static void DrawPoint(float x, float y, float z, Color color)
        {
            DrawPoint(new Vector3(x, y, z), color);
        }
    }

    public static class StringUtils
    {
        // https://msdn.microsoft.com/en-us/library/389sdt1c(v=vs.110).aspx
        public static string Vector3ToString(Vector3 vector)
        {
            // f3 gives three decimals, so (1.5, 0, -2) becomes "(1.500, 0.000, -2.000)".
            return string.Format("({0:f3}, {1:f3}, {2:f3})", vector.x, vector.y, vector.z);
        }
    }

}

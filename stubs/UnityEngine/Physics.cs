// Stands in for the Unity engine (UnityEngine): Physics.Raycast against collider bounds, RaycastHit, ForceMode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        /// <summary>Nearest enabled collider on an active object in the mask whose world bounds the ray crosses.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Ray ray = new Ray(origin, direction);
            float best = maxDistance;
            bool hit = false;
            List<GameObject> all = Host.AllObjects();
            for (int i = 0; i < all.Count; i++)
            {
                GameObject go = all[i];
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    float d;
                    // Each collider is tested as its world axis-aligned bounds, so a ray can hit
                    // an empty corner of a sphere or rotated box that Unity, which tests the real
                    // shape, would miss.
                    if (!c.enabled || !c.bounds.IntersectRay(ray, out d) || d > best) continue;
                    best = d;
                    hit = true;
                    hitInfo.collider = c;
                    hitInfo.distance = d;
                    hitInfo.point = ray.GetPoint(d);
                }
            }
            return hit;
        }
    }
}

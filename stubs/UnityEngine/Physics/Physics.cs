// Part of the Unity engine stand-in: Physics queries against the enabled colliders of active scene objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        static IEnumerable<Collider> Candidates(int layerMask)
        {
            return Collider.All.ToArray().Where(c => c.Queryable && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        // Every collider the sphere (radius 0 = a ray) sweeps into within maxDistance, nearest first.
        static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, bool overlapsAtStart)
        {
            var hits = new List<RaycastHit>();
            var d = direction.normalized;
            if (d == Vector3.zero) return hits;
            foreach (var c in Candidates(layerMask))
            {
                float t; Vector3 n;
                if (c.Enter(origin, d, radius, out t, out n))
                {
                    if (t <= maxDistance) hits.Add(new RaycastHit { collider = c, distance = t, normal = n, point = origin + d * t - n * radius });
                }
                else if (overlapsAtStart && (c.Closest(origin) - origin).sqrMagnitude <= radius * radius)
                    hits.Add(new RaycastHit { collider = c, distance = 0, normal = -d, point = Vector3.zero });
            }
            // Hits are sorted nearest first here; Unity's RaycastAll and SphereCastAll return them
            // in no set order.
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = Cast(origin, 0, direction, maxDistance, layerMask, false);
            hitInfo = hits.FirstOrDefault();
            return hits.Count > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, 0, direction, maxDistance, layerMask, false).ToArray();
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, radius, direction, maxDistance, layerMask, true).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return Candidates(layerMask).Where(c => (c.Closest(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }
    }
}

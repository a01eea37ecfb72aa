// Part of the Unity engine stand-in: Collider, the shape the physics queries test (world space through its transform).
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        internal static readonly List<Collider> All = new List<Collider>();

        public bool enabled = true;
        public bool isTrigger;

        internal override void EngineAwake() { All.Add(this); }
        internal override void EngineDestroyed() { All.Remove(this); }

        internal bool Queryable { get { return enabled && !_destroyed && gameObject.activeInHierarchy; } }

        // Distance along the ray (unit dir) where it enters the shape grown by 'grow'; false when it misses or starts inside.
        internal abstract bool Enter(Vector3 origin, Vector3 dir, float grow, out float t, out Vector3 normal);
        // Nearest point of the shape to p (p itself when inside).
        internal abstract Vector3 Closest(Vector3 p);

        internal static float MaxAbs(float a, float b) { return Mathf.Max(Mathf.Abs(a), Mathf.Abs(b)); }

        internal static bool SphereEnter(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            t = 0;
            var oc = o - c;
            float b = Vector3.Dot(oc, d), cc = oc.sqrMagnitude - r * r;
            if (cc <= 0) return false;
            float h = b * b - cc;
            if (b > 0 || h < 0) return false;
            t = -b - Mathf.Sqrt(h);
            return true;
        }
    }
}

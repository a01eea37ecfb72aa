// Part of the Unity engine stand-in: SphereCollider.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(MaxAbs(s.x, s.y), Mathf.Abs(s.z)); } }

        internal override bool Enter(Vector3 o, Vector3 d, float grow, out float t, out Vector3 normal)
        {
            var c = WorldCenter;
            bool hit = SphereEnter(o, d, c, WorldRadius + grow, out t);
            normal = hit ? (o + d * t - c).normalized : Vector3.zero;
            return hit;
        }

        internal override Vector3 Closest(Vector3 p)
        {
            var c = WorldCenter;
            float r = WorldRadius;
            return (p - c).sqrMagnitude <= r * r ? p : c + (p - c).normalized * r;
        }
    }
}

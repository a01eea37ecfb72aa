// Part of the Unity engine stand-in: CapsuleCollider (direction 0 = X, 1 = Y, 2 = Z axis).
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        void World(out Vector3 a, out Vector3 b, out float r)
        {
            var s = transform.lossyScale;
            var axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float along = Mathf.Abs(s[direction]);
            r = radius * MaxAbs(s[(direction + 1) % 3], s[(direction + 2) % 3]);
            float half = Mathf.Max(0, height * along / 2 - r);
            var c = transform.TransformPoint(center);
            var w = transform.TransformDirection(axis) * half;
            a = c - w; b = c + w;
        }

        static Vector3 OnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            var ab = b - a;
            float l = ab.sqrMagnitude;
            return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }

        internal override bool Enter(Vector3 o, Vector3 d, float grow, out float t, out Vector3 normal)
        {
            Vector3 a, b; float r;
            World(out a, out b, out r);
            r += grow;
            t = float.MaxValue; normal = Vector3.zero;
            if ((o - OnSegment(o, a, b)).sqrMagnitude <= r * r) return false;
            float s;
            if (SphereEnter(o, d, a, r, out s)) t = s;
            if (SphereEnter(o, d, b, r, out s) && s < t) t = s;
            // the side: distance to the axis line, solved in the plane across it
            var ax = (b - a).normalized;
            if (ax.sqrMagnitude > 0)
            {
                var dp = d - ax * Vector3.Dot(d, ax);
                var op = (o - a) - ax * Vector3.Dot(o - a, ax);
                float qa = dp.sqrMagnitude, qb = Vector3.Dot(op, dp), qc = op.sqrMagnitude - r * r, h = qb * qb - qa * qc;
                if (qa > 1e-12f && h >= 0)
                {
                    s = (-qb - Mathf.Sqrt(h)) / qa;
                    float y = Vector3.Dot(o + d * s - a, ax);
                    if (s >= 0 && y >= 0 && y <= (b - a).magnitude && s < t) t = s;
                }
            }
            if (t == float.MaxValue) return false;
            var p = o + d * t;
            normal = (p - OnSegment(p, a, b)).normalized;
            return true;
        }

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 a, b; float r;
            World(out a, out b, out r);
            var c = OnSegment(p, a, b);
            return (p - c).sqrMagnitude <= r * r ? p : c + (p - c).normalized * r;
        }
    }
}

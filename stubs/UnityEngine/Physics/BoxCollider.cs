// Part of the Unity engine stand-in: BoxCollider (an oriented box through its transform).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        Vector3 Half
        {
            get { var s = transform.lossyScale; return new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f; }
        }

        internal override bool Enter(Vector3 o, Vector3 d, float grow, out float t, out Vector3 normal)
        {
            var rot = transform.rotation;
            var inv = Quaternion.Inverse(rot);
            Vector3 lo = inv * (o - transform.TransformPoint(center)), ld = inv * d, h = Half;
            t = 0; normal = Vector3.zero;
            float tin = float.MinValue, tout = float.MaxValue;
            int axis = 0;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                float e = h[i] + grow;
                if (Mathf.Abs(lo[i]) >= e) inside = false;
                if (Mathf.Abs(ld[i]) < 1e-9f) { if (Mathf.Abs(lo[i]) > e) return false; continue; }
                float t1 = (-e - lo[i]) / ld[i], t2 = (e - lo[i]) / ld[i];
                if (t1 > t2) { var x = t1; t1 = t2; t2 = x; }
                if (t1 > tin) { tin = t1; axis = i; }
                tout = Mathf.Min(tout, t2);
            }
            if (inside || tin > tout || tin < 0) return false;
            t = tin;
            var n = Vector3.zero;
            n[axis] = ld[axis] > 0 ? -1 : 1;
            normal = rot * n;
            return true;
        }

        internal override Vector3 Closest(Vector3 p)
        {
            var c = transform.TransformPoint(center);
            var rot = transform.rotation;
            Vector3 l = Quaternion.Inverse(rot) * (p - c), h = Half;
            for (int i = 0; i < 3; i++) l[i] = Mathf.Clamp(l[i], -h[i], h[i]);
            return c + rot * l;
        }
    }
}

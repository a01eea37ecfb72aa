// Part of the Unity engine stand-in: Renderer, a plain data holder (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Plain field; Unity's getter clones the shared material on first read.
        /// </summary>
        public Material material;

        public Bounds bounds
        {
            get
            {
                var f = GetComponent<MeshFilter>();
                if (f == null || f.mesh == null) return new Bounds(transform.position, Vector3.zero);
                var b = f.mesh.bounds;
                var r = new Bounds(transform.TransformPoint(b.min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    r.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z)));
                return r;
            }
        }
    }
}

// Part of the Unity engine stand-in: Rigidbody, its settings only (no simulation).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;
    }
}

// Part of the Unity engine stand-in: NavMeshHit, a point found on the nav mesh.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }
}

// Part of the Unity engine stand-in: NavMeshPath, the corners of a calculated path.
namespace UnityEngine.AI
{
    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }
}

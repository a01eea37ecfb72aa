// Part of the Unity engine stand-in: NavMesh over an open flat floor at y = 0 with no obstacles (area 0, "Walkable").
namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            float distance = Mathf.Abs(sourcePosition.y);
            if ((areaMask & 1) == 0 || distance > maxDistance) return false;
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new Vector3[0];
            if ((areaMask & 1) == 0) return false;
            path.corners = new[] { new Vector3(sourcePosition.x, 0, sourcePosition.z), new Vector3(targetPosition.x, 0, targetPosition.z) };
            return true;
        }
    }
}

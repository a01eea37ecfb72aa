using UnityEngine;

namespace TPC_Controller.AI
{
    /// <summary>
    /// Walks the body to Point along PathFinderHelper's path; ends within 1 unit.
    /// </summary>
    public class MoveToPointAIJob : AbstractAIJob
    {
        public Vector3 Point { get; set; }

        public override void Update(float deltaTime)
        {
            if (DistanceTo(Point) < 1)
                Break();
            else
                WalkTo(Point);
        }
    }
}

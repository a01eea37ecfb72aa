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
            throw new System.NotImplementedException("#6");
        }
    }
}

using UnityEngine;
using TPC_Controller.DZInteractiveObject;

namespace TPC_Controller.AI
{
    /// <summary>
    /// One task of an AI body; AIController gives it the Human and runs Update each fixed step
    /// until the job ends.
    /// </summary>
    public abstract class AbstractAIJob
    {
        private bool _isEnded;

        public Human Human { get; set; }

        public bool IsEnded
        {
            get { return _isEnded; }
        }

        /// <summary>
        /// Stops the move axes and any block, and ends the job; later calls do nothing.
        /// </summary>
        public void Break()
        {
            if (_isEnded)
                return;
            _isEnded = true;
            if (Human == null)
                return;

            var move = Human.Actions.Moving.Move;
            if (move != null)
            {
                move.ForwardAxis = 0;
                move.TurnAxis = 0;
                move.StrafeAxis = 0;
            }
            if (Human.Actions.Attacks.BlockStop != null)
                Human.Actions.Attacks.BlockStop.StartAction(null);
        }

        public abstract void Update(float deltaTime);

        private PathFinderHelper _pathFinder;

        /// <summary> Steers toward the point along PathFinderHelper's path. </summary>
        protected void WalkTo(Vector3 point)
        {
            if (_pathFinder == null)
                _pathFinder = new PathFinderHelper(Human.ObjTransform);
            Steer(_pathFinder.GetNavMoveDirectionToPoint(point), 1);
        }

        /// <summary>
        /// Turns toward the direction and walks at most at forward while facing it; zero stops.
        /// </summary>
        protected void Steer(Vector3 direction, float forward)
        {
            var move = Human.Actions.Moving.Move;
            if (move == null)
                return;
            Vector3 local = Human.ObjTransform.InverseTransformDirection(direction).normalized;
            move.TurnAxis = local.z > 0 ? local.x : local.x > 0 ? 1 : -1;
            if (local == Vector3.zero)
                move.TurnAxis = 0;
            move.ForwardAxis = forward * Mathf.Max(0, local.z);
            move.StrafeAxis = 0;
        }

        /// <summary> Distance to the point along the ground. </summary>
        protected float DistanceTo(Vector3 point)
        {
            return Vector3.ProjectOnPlane(point - Human.ObjTransform.position, Human.ObjTransform.up).magnitude;
        }
    }
}

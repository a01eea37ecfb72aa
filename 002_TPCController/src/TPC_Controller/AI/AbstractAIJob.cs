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
    }
}

using UnityEngine;
using TPC_Controller.DZInteractiveObject;

namespace TPC_Controller.AI
{
    /// <summary>
    /// Runs one AI job at a time on this body's Human; a new job breaks the old one.
    /// </summary>
    public class AIController : MonoBehaviour
    {
        private Human _human;
        private AbstractAIJob _activeJob;

        public Human Human
        {
            get
            {
                if (_human == null)
                    _human = InteractiveObject.Get(transform) as Human;
                return _human;
            }
        }

        public AbstractAIJob ActiveJob
        {
            get { return _activeJob; }
            set
            {
                if (_activeJob != null && _activeJob != value)
                    _activeJob.Break();
                _activeJob = value;
                if (_activeJob != null)
                    _activeJob.Human = Human;
            }
        }

        void FixedUpdate()
        {
            if (_activeJob == null)
                return;
            if (!_activeJob.IsEnded)
                _activeJob.Update(Time.fixedDeltaTime);
            // The step may have ended the job, or someone broke it since the last step.
            if (_activeJob != null && _activeJob.IsEnded)
                _activeJob = null;
        }

        void OnDestroy()
        {
            if (_activeJob != null)
                _activeJob.Break();
        }
    }
}

/*
 * Base of every relation between a master and a submessive object. Start registers it with both
 * objects, or once when they are the same object, and then runs VirtualStart. Break works in the
 * other order: it runs VirtualBreak first and then removes the interaction from both lists.
 * Subclasses add behaviour through the two hooks and Update.
 */
namespace TPC_Controller.DZInteractiveObject {
    /// <summary>
    /// A running relation between two objects, listed in both objects' active interactions from
    /// Start until Break.
    /// </summary>
    public abstract class Interaction {
        private InteractiveObject _masterObject;
        private InteractiveObject _submessiveObject;
        /// <summary>
        /// Set by the first Break, so later calls return at once and VirtualBreak and the removals
        /// run at most once.
        /// </summary>
        private bool _broken;

        protected Interaction(InteractiveObject masterObject, InteractiveObject submessiveObject) {
            _masterObject = masterObject;
            _submessiveObject = submessiveObject;
        }

        public InteractiveObject MasterObject {
            get {
                return _masterObject;
            }
        }

        public InteractiveObject SubmessiveObject {
            get {
                return _submessiveObject;
            }
        }

        public void Start() {
            _masterObject.AddActiveInteraction(this);
            // Skipped when both ends are one object, so it is not listed twice on it.
            if (_submessiveObject != _masterObject) {
                _submessiveObject.AddActiveInteraction(this);
            }
            VirtualStart();
        }

        public void Break() {
            if (_broken)
                return;
            _broken = true;

            // Runs while the interaction is still listed on both objects.
            VirtualBreak();

            _masterObject.RemoveActiveInteraction(this);
            if (_submessiveObject != _masterObject) {
                _submessiveObject.RemoveActiveInteraction(this);
            }
        }

        protected virtual void VirtualStart() {
        }

        protected virtual void VirtualBreak() {
        }

        public virtual void Update(float deltaTime) {
        }
    }
}

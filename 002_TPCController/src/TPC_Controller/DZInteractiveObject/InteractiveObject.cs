/*
 * Base for anything in the world that takes part in interactions. A static dictionary maps each
 * Transform to its object, so colliders can be turned back into objects with Get. Each object
 * keeps the list of interactions it is part of and raises events as they are added or removed, and
 * its Update runs them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TPC_Controller.DZInteractiveObject {
    public abstract class InteractiveObject {

        public static System.Action<InteractiveObject> OnInteractiveObjectCreated;
        public static System.Action<InteractiveObject> OnInteractiveObjectDestroyed;

        /// <summary>
        /// Keyed by Transform. Dictionary.Add throws if a second object is built for a transform
        /// that is already registered, and Get with a null transform throws ArgumentNullException.
        /// </summary>
        private static Dictionary<Transform, InteractiveObject> _allIntrObjs = new Dictionary<Transform, InteractiveObject>();

        private Transform _transform;

        private List<Interaction> _activeInteractions = new List<Interaction>();
        public System.Action<Interaction> OnAddActiveInteraction;
        public System.Action<Interaction> OnRemoveActiveInteraction;

        public InteractiveObject(Transform transform) {
            _transform = transform;

            // The created event fires even for objects with no transform, which are never
            // registered and so cannot be found by Get.
            if (OnInteractiveObjectCreated != null) {
                OnInteractiveObjectCreated(this);
            }

            if (_transform == null)
                return;

            _allIntrObjs.Add(_transform, this);
        }

        public static InteractiveObject Get(Transform t) {
            InteractiveObject IO;
            if (_allIntrObjs.TryGetValue(t, out IO)) {
                return IO;
            }

            return null;
        }

        public static InteractiveObject[] GetAll() {
            InteractiveObject[] allIntrObjs = new InteractiveObject[_allIntrObjs.Values.Count];
            _allIntrObjs.Values.CopyTo(allIntrObjs, 0);

            return allIntrObjs;
        }

        public Transform ObjTransform {
            get {
                return _transform;
            }
        }

        public virtual Vector3 GetVisiblePos() {
            return _transform.position;
        }

        public virtual float GetVisibleRadius() {
            return 0.5f;
        }

        public Interaction[] ActiveInteractions {
            get {
                // Returns a new array on each call, so callers can break interactions, which
                // changes the list, while looping over the result.
                return _activeInteractions.ToArray();
            }
        }

        public void AddActiveInteraction(Interaction interaction) {
            _activeInteractions.Add(interaction);

            if (OnAddActiveInteraction != null)
                OnAddActiveInteraction(interaction);
        }
        public void RemoveActiveInteraction(Interaction interaction) {
            _activeInteractions.Remove(interaction);

            if (OnRemoveActiveInteraction != null)
                OnRemoveActiveInteraction(interaction);
        }

        public virtual List<Interaction> GetPosibleInteractions(InteractiveObject interactiveObject) {
            return new List<Interaction>();
        }

        /// <summary>
        /// Runs each interaction still listed once; a hit is listed by the attacker too, but only the
        /// body it is done to runs it.
        /// </summary>
        public virtual void Update(float deltaTime) {
            foreach (var interaction in ActiveInteractions) {
                // The Contains check skips interactions removed by an earlier update in this same
                // pass.
                if (_activeInteractions.Contains(interaction) && (!(interaction is DamageInteraction) || interaction.SubmessiveObject == this))
                    interaction.Update(deltaTime);
            }
        }

        public virtual void Destroy() {
            // Objects without a transform raise no destroyed event. The active interaction list is
            // left as it is.
            if (_transform == null)
                return;

            if (OnInteractiveObjectDestroyed != null)
                OnInteractiveObjectDestroyed(this);

            _allIntrObjs.Remove(_transform);
        }
    }
}

/*
 * Holds one hit's source, amount, direction vector and contact point. Only Value is writable, so
 * code handling the hit can reduce it while the rest stays as built.
 */
using TPC_Controller.DZInteractiveObject;
using UnityEngine;

namespace TPC_Controller
{
    /// <summary>
    /// One hit; a class, so blocks lower Value in place.
    /// </summary>
    public class DamageParameters
    {
        private InteractiveObject _source;
        private Vector3 _vector;
        private Vector3 _point;

        public DamageParameters(InteractiveObject source, float value, Vector3 vector, Vector3 point)
        {
            _source = source;
            Value = value;
            _vector = vector;
            _point = point;
        }

        public InteractiveObject Source
        {
            get { return _source; }
        }

        /// <summary>
        /// The only mutable part, so every holder of this instance sees a lowered Value.
        /// </summary>
        public float Value { get; set; }

        public Vector3 Vector
        {
            get { return _vector; }
        }

        public Vector3 Point
        {
            get { return _point; }
        }
    }
}

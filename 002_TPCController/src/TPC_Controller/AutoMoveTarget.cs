using UnityEngine;

namespace TPC_Controller
{
    /// <summary>
    /// A point to walk the body to and a direction to face there; OnComplite gets true when
    /// reached within Precision, false when MaxTime runs out first.
    /// </summary>
    public class AutoMoveTarget
    {
        private Vector3 _point;
        private Vector3 _direction;
        private float _precision;
        private float _maxTime;

        public System.Action<bool> OnComplite;

        public AutoMoveTarget(Vector3 point, Vector3 direction, float precision, float maxTime)
        {
            _point = point;
            _direction = direction;
            _precision = precision;
            _maxTime = maxTime;
        }

        public Vector3 Point
        {
            get { return _point; }
        }

        public Vector3 Direction
        {
            get { return _direction; }
        }

        public float Precision
        {
            get { return _precision; }
        }

        public float MaxTime
        {
            get { return _maxTime; }
        }
    }
}

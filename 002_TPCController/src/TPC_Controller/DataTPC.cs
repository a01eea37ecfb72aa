using UnityEngine;

namespace TPC_Controller
{
    /// <summary>
    /// State of one body shared by its abilities and interactions; animation types go to the
    /// Animator as the int parameters "AnimationType" and "HoldAnimationType".
    /// </summary>
    public class DataTPC
    {
        private Transform _transform;
        private Animator _animator;
        private AbilityActivData _abilityActivData = new AbilityActivData();
        private TPC_Animator.AnimationType _currentAnimationType;
        private int _holdAnimationType;

        /// <summary>
        /// Where the moving ability walks the body; it clears this once the target is reached or
        /// its time is up.
        /// </summary>
        public AutoMoveTarget autoMoveTarget;

        public DataTPC(Transform transform, Animator animator)
        {
            _transform = transform;
            _animator = animator;
        }

        public Transform TransformTPC
        {
            get { return _transform; }
        }

        public Animator AnimatorTPC
        {
            get { return _animator; }
        }

        public AbilityActivData AbilityActivData
        {
            get { return _abilityActivData; }
        }

        public TPC_Animator.AnimationType CurrentAnimationType
        {
            get { return _currentAnimationType; }
            set
            {
                if (_currentAnimationType == value)
                    return;
                _currentAnimationType = value;
                if (_animator != null)
                    _animator.SetInteger("AnimationType", (int)value);
            }
        }

        public int HoldAnimationType
        {
            get { return _holdAnimationType; }
            set
            {
                _holdAnimationType = value;
                if (_animator != null)
                    _animator.SetInteger("HoldAnimationType", value);
            }
        }
    }
}

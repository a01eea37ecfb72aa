/*
 * A takeable melee weapon with attack and block stats fixed at construction. Only
 * CurrentBlockPower changes afterwards. It starts at zero and is kept from going below zero.
 */
using UnityEngine;

namespace TPC_Controller.DZInteractiveObject
{
    public class MeleeWeapon : TakebleObject
    {
        #region [Fields]

        private float _attackDistance = 1.5f;
        private float _attackPower    = 1.0f;
        private float _attackDuration = 1.0f;
        private float _damageDelay    = 0.3f;
        private float _blockAngle     = 30.0f;
        private float _currentBlockPower = 0.0f;
        private float _maxBlockPower = 1.0f;
        #endregion

        #region [Ctor]
        /// <summary>
        /// The blockPower argument becomes the maximum block power. Current block power stays 0
        /// until it is set, and these arguments replace the field defaults.
        /// </summary>
        public MeleeWeapon(float attackDistance, float attackPower, float attackDuration, float damageDelay, float blockAngle, float blockPower, Transform takebleObjectTransform)
            : base(takebleObjectTransform)
        {
            _attackDistance = attackDistance;
            _attackPower    = attackPower;
            _attackDuration = attackDuration;
            _damageDelay    = damageDelay;
            _blockAngle     = blockAngle;
            _maxBlockPower  = blockPower;
        }
        #endregion

        #region [Public Methods]
        public float AttackDistance
        {
            get { return _attackDistance; }
        }
        public float AttackPower
        {
            get { return _attackPower; }
        }
        public float AttackDuration
        {
            get { return _attackDuration; }
        }
        public float DamageDelay
        {
            get { return _damageDelay; }
        }
        public float BlockAngle
        {
            get { return _blockAngle; }
        }

        public float MaxBlockPower
        {
            get { return _maxBlockPower; }
        }

        public float CurrentBlockPower
        {
            get { return _currentBlockPower; }
            // Negative values are stored as 0, so setting -0.2 gives 0. A value above
            // MaxBlockPower is stored as given.
            set
            {
                _currentBlockPower = value;
                if (_currentBlockPower < 0) _currentBlockPower = 0.0f;
            }
        }
        #endregion
    }
}

/*
 * RPG state of a human: health and endurance kept between 0 and their maximum by the setters,
 * faction, control and AI-level values, and a ClosedObjects owned by this character. Appearance
 * and weight are 0, MaxSterngth starts at 10, and both current values start full.
 */
using System;
using UnityEngine;

namespace DZ_RPG_Engine
{
    [Serializable]
    public class HumanCharacter : RPGGameObject
    {
        private float _maxHealth;
        private float _maxEndurence;
        private float _currentHealth;
        private float _currentEndurence;
        private ClosedObjects _closedOnHuman;

        public HumanCharacter(Vector3 position, Quaternion orientation, int aiLevelMask, float maxHealth, float maxEndurence)
            : base(position, orientation, 0, 0)
        {
            AILevelMask = aiLevelMask;
            MaxSterngth = 10;
            _maxHealth = maxHealth;
            _maxEndurence = maxEndurence;
            _currentHealth = maxHealth;
            _currentEndurence = maxEndurence;
            _closedOnHuman = new ClosedObjects(this);
        }

        public bool ControlledByPlayer { get; set; }
        public int FractionMask { get; set; }
        public int AILevelMask { get; set; }
        public float MaxSterngth { get; set; }

        public float MaxHealth
        {
            get { return _maxHealth; }
            // Lowering a maximum does not re-clamp the current value; that value is clamped again
            // only on its next set.
            set { _maxHealth = value; }
        }

        public float MaxEndurence
        {
            get { return _maxEndurence; }
            set { _maxEndurence = value; }
        }

        public float CurrentHealth
        {
            get { return _currentHealth; }
            // With a maximum of 100, setting 120 stores 100 and setting -5 stores 0.
            set { _currentHealth = Mathf.Clamp(value, 0, _maxHealth); }
        }

        public float CurrentEndurence
        {
            get { return _currentEndurence; }
            set { _currentEndurence = Mathf.Clamp(value, 0, _maxEndurence); }
        }

        public ClosedObjects ClosedOnHuman
        {
            get { return _closedOnHuman; }
        }

        // Выносливость восстанавливается на 10% от максимума в секунду.
        public void Update(float seconds)
        {
            // Example: a maximum of 50 over 0.5 s adds 2.5, and the clamp stops the value at 50.
            CurrentEndurence = CurrentEndurence + _maxEndurence * 0.1f * seconds;
        }
    }
}

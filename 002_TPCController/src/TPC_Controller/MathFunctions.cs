/*
 * Tuning formulas for attacks and blocks, each a plain linear function of its single argument.
 */
using UnityEngine;

namespace TPC_Controller
{
    public static class MathFunctions
    {
        public static float AttackMultiplierGrow(float deltaTime)
        {
            return deltaTime;
        }

        public static float AttackMultiplierEndurenceRate(float deltaTime)
        {
            return 10 * deltaTime;
        }

        public static float AttackEndurenceRate(float attackPower)
        {
            return 5 * attackPower;
        }

        public static float AttackPowerMultiplier(float strength)
        {
            // Strength 10 gives 1; strength 20 gives 2.
            return strength / 10;
        }

        public static float AttackSpeedMultiplier(float strength)
        {
            // Strength 10 gives 0.5 + 0.5 = 1; strength 0 still gives 0.5.
            return 0.5f + strength / 20;
        }

        public static float WeaponRecalculateDamageValue(float damage, float blockPower)
        {
            // Clamped at zero: damage 8 against block power 10 gives 0, not a negative value.
            return Mathf.Max(0, damage - blockPower);
        }

        public static float WeaponBlockRegeneration(float deltaTime, float maxBlockPower)
        {
            // Refills half the maximum per second: a maximum of 20 over 0.1 s gives 1.
            return maxBlockPower * deltaTime / 2;
        }
    }
}

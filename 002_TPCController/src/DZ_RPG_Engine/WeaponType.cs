/*
 * Weapon kinds; Primart and Secondary are aliases of oneHand and shield.
 */
namespace DZ_RPG_Engine
{
    public enum WeaponType
    {
        oneHand,
        twoHand,
        shield,
        Throwing,
        Primart = oneHand,
        Secondary = shield
    }
}

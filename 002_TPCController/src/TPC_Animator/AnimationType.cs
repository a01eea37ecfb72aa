/*
 * Numbers each animated action in separate ranges: falling, jumps, landing and sword moves take 1
 * to 13, climbing 20 to 23, dodges 30 to 33, damage 50 and 51, deaths 60 to 62, and the taunt 70.
 */
namespace TPC_Animator
{
    /// <summary>
    /// Types of actions, for which defined animation in animators
    /// </summary>
    public enum AnimationType
    {
        /// <summary>
        /// The enum's default value is none, which is 0; blocked sits below it at -1.
        /// </summary>
        blocked = -1,
        none = 0,
        falling,
        jumpIdle,
        jumpRunRU,
        jumpRunLU,
        landingIdleHard,
        attackBySwordToLeft,
        attackBySwordToRight,
        blockBySword,
        attackBySwordToForward,
        blockBySwordReaction,
        blockBySwordExit,
        preparingAttackBySword,
        preparingAttackBySwordExit,

        climbingHumanNoHands = 20,
        climbingHumanUp,
        climbingHumanStay,
        climbingHumanUpFromStay,

        dodgeRight = 30,
        dodgeLeft,
        dodgeBack,
        dodgeForward,

        reciveDamage = 50,
        reciveBigDamage,
        death = 60,
        death1,
        death2,
        tauntBattlecry = 70,
    }
}

/*
 * Identifies abilities by number, but explicit values reorder the list, so the declaration order
 * differs from the numeric order.
 */
namespace TPC_Controller
{
    enum AbilityTypes
    {
        manager,
        freeMoving,
        moveOnGround,
        jumping,
        attackByRightHandMeeleWeapon,
        blockingByMeeleWeapon = 20,
        /// <summary>
        /// Numbering restarts at 5 here, so the members after it take 6 to 13 and none collides
        /// with 15, 16, 20 or 30.
        /// </summary>
        fightingAnimationMode = 5,
        globalGravityFalling,
        animatorMoveParametersController,
        detectOnGround,
        humanCornerClimbingDetectFromFalling,
        connectedToBody,//определяет что перс будет двигаться относительно someTransform или же gameObject
        climbingOnCornerFromHang,
        humanCornerClimbingDetectFromWalking,
        climbingOnCornerFromWalk,

        ragdollController = 15,
        ragdollInStandingState,

        autoMoveToTarget = 30
    }

}

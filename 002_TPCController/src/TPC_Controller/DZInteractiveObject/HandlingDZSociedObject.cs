/*
 * Lists where a carried object can sit on the body and which hold animation goes with it.
 */
using UnityEngine;

namespace TPC_Controller.DZInteractiveObject
{
    public enum TakingTypes
    {
        /// <summary>
        /// none is 0, so it is the default.
        /// </summary>
        none = 0,
        inBothHands,
        inRightHand,
        inLeftHand,
        onLeftBelt,
        onRightBelt,
        onSpineRightToLeft,
        onSpineLeftToRight,
        onBody //for  bady be clibed on
    }

    public enum HoldAnimationTypes
    {
        neutral,
        oneHandSword,
        twoHandSword,
        leftTourch
    }
}

/*
 * Slots a carried object can use. HandRight and ChestBody are aliases with the same values as
 * inRightHand and onBody.
 */
namespace DZ_RPG_Engine
{
    // Значения совпадают с TPC_Controller.DZInteractiveObject.TakingTypes (между ними приводят).
    public enum CarringType
    {
        none = 0,
        inBothHands,
        inRightHand,
        inLeftHand,
        onLeftBelt,
        onRightBelt,
        onSpineRightToLeft,
        onSpineLeftToRight,
        onBody,
        HandRight = inRightHand,
        ChestBody = onBody
    }
}

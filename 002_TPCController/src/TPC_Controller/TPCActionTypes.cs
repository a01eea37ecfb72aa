/*
 * Declares numbered action kinds, plus interfaces for objects that take damage and for adding and
 * removing actions.
 */
namespace TPC_Controller
{
    public enum TPCActionTypes
    {
        move=1,
        inputJump=4,
        attack=7,
        ragdollToDead=9,
        ragdollToStand=10
    }

    public interface IDamagebleItem
    {
        void Damage(DamageParameters damag);
    }

    public interface ITPCActionsHandler
    {
        void AddTPCAction(TPCAbstractAction action);
        void RemoveTPCAction(TPCAbstractAction action);
    }


}

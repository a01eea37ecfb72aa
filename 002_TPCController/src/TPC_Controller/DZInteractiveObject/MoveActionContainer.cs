/*
 * Keeps the move, jump and two ragdoll actions published by the TPCController, chosen by
 * ActionType. A later action of a type replaces the earlier one, and removal clears only the slot
 * that holds that exact action.
 */
namespace TPC_Controller.DZInteractiveObject {
  using UnityEngine;
  public class MoveActionContainer : ActionContainer
  {
    TPCActionMoveInput _move;
    public TPCActionMoveInput Move
    {
      get { return _move; }
    }

    TPCActionOnStartUniversal _jump;
    public TPCActionOnStartUniversal Jump
    {
      get { return _jump; }
    }

    TPCActionOnStartUniversal _ragdollToDead;
    public TPCActionOnStartUniversal RagdollToDead
    {
      get { return _ragdollToDead; }
    }

    TPCActionOnStartUniversal _ragdollToStand;
    public TPCActionOnStartUniversal RagdollToStand
    {
      get { return _ragdollToStand; }
    }

    public MoveActionContainer(Transform tpcController) : base(tpcController) { }

    /// <summary>
    /// The as cast yields null if an action has one of these types but another class, and that null
    /// overwrites the slot.
    /// </summary>
    public override void AddTPCAction(TPCAbstractAction action)
    {
      if (action.ActionType == TPCActionTypes.move)
        _move = action as TPCActionMoveInput;
      if (action.ActionType == TPCActionTypes.inputJump)
        _jump = action as TPCActionOnStartUniversal;

      if (action.ActionType == TPCActionTypes.ragdollToDead)
        _ragdollToDead = action as TPCActionOnStartUniversal;
      if (action.ActionType == TPCActionTypes.ragdollToStand)
        _ragdollToStand = action as TPCActionOnStartUniversal;
    }

    /// <summary>
    /// Compares by reference, so removing an action that was never stored leaves every slot
    /// unchanged.
    /// </summary>
    public override void RemoveTPCAction(TPCAbstractAction action)
    {
      if (action == _move) _move = null;
      if (action == _jump) _jump = null;

      if (action == _ragdollToDead) _ragdollToDead = null;
      if (action == _ragdollToStand) _ragdollToStand = null;
    }
  }
}

/*
 * Holds the attack-related actions the TPCController publishes, with one slot per attack type plus
 * AnyAttack for the first plain attack. Actions arrive through AddTPCAction, and each slot is
 * cleared by reference when its action is removed.
 */
namespace TPC_Controller.DZInteractiveObject
{
    using UnityEngine;
    public class MeeleAttackActionContainer : ActionContainer
    {
        TPCAbstractAction _anyAttack;
        public TPCAbstractAction AnyAttack { get { return _anyAttack; } }
        TPCAbstractAction _attackToLeft;
        public TPCAbstractAction AttackToLeft { get { return _attackToLeft; } }
        TPCAbstractAction _attackToRight;
        public TPCAbstractAction AttackToRight { get { return _attackToRight; } }
        TPCAbstractAction _attackToForward;
        public TPCAbstractAction AttackToForward { get { return _attackToForward; } }

        TPCAbstractAction _block;
        public TPCAbstractAction BlockStart { get { return _block; } }
        TPCAbstractAction _blockStop;
        public TPCAbstractAction BlockStop { get { return _blockStop; } }
        TPCAbstractAction _startPrepering;
        public TPCAbstractAction StartPrepering { get { return _startPrepering; } }
        TPCAbstractAction _stopPrepering;
        public TPCAbstractAction StopPrepering { get { return _stopPrepering; } }

        public MeeleAttackActionContainer(Transform tpcController) : base(tpcController) { }

        /// <summary>
        /// AnyAttack is set only while empty, and only for a type other than none, stopBlock or
        /// either heavy-attack preparing type, so startBlock and the directional attacks qualify.
        /// For example, adding toLeft and then toForward leaves AnyAttack as toLeft. After that
        /// action is removed, the slot stays empty until another qualifying action is added.
        /// </summary>
        public override void AddTPCAction(TPCAbstractAction action)
        {
            if (action.ActionType == TPCActionTypes.attack)
            {
                /// Если это один из ударов и нету ещё основного удара
                if (_anyAttack == null && (action as TPCActionAttack).AttackType != TPCActionAttack.AttackTypes.none &&
                    (action as TPCActionAttack).AttackType != TPCActionAttack.AttackTypes.stopBlock &&
                    (action as TPCActionAttack).AttackType != TPCActionAttack.AttackTypes.startPreperingHeavyAttack &&
                    (action as TPCActionAttack).AttackType != TPCActionAttack.AttackTypes.stopPreperingHeavyAttack) _anyAttack = action;

                // A later action of the same type replaces the earlier one in its slot. Type none
                // has no slot.
                switch ((action as TPCActionAttack).AttackType)
                {
                    case TPCActionAttack.AttackTypes.startBlock: _block = action; break;
                    case TPCActionAttack.AttackTypes.stopBlock: _blockStop = action; break;


                    case TPCActionAttack.AttackTypes.toForward: _attackToForward = action; break;
                    case TPCActionAttack.AttackTypes.toLeft: _attackToLeft = action; break;
                    case TPCActionAttack.AttackTypes.toRigth: _attackToRight = action; break;
                    case TPCActionAttack.AttackTypes.startPreperingHeavyAttack: _startPrepering = action; break;
                    case TPCActionAttack.AttackTypes.stopPreperingHeavyAttack: _stopPrepering = action; break;
                }
            }
        }

        /// <summary>
        /// Checks every slot, because one action can fill AnyAttack and a typed slot at the same
        /// time. An action not held anywhere changes nothing.
        /// </summary>
        public override void RemoveTPCAction(TPCAbstractAction action)
        {
            if (_anyAttack == action) _anyAttack = null;

            if (_block == action) _block = null;
            if (_blockStop == action) _blockStop = null;

            if (_attackToLeft == action) _attackToLeft = null;
            if (_attackToRight == action) _attackToRight = null;
            if (_attackToForward == action) _attackToForward = null;

            if (_startPrepering == action) _startPrepering = null;
            if (_stopPrepering == action) _stopPrepering = null;
        }
    }
}

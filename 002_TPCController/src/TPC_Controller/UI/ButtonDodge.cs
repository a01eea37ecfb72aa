/*
 * Binds a UI Button to the move action announced by the static listener and, on click, asks it to
 * dodge in the direction chosen in the inspector. The button's Image stays hidden while no move
 * action is bound. Awake subscribes to the listener's add and remove events and OnDestroy
 * unsubscribes, so a destroyed button does not stay attached to the static events.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TPC_Controller.UI
{
    public class ButtonDodge : MonoBehaviour
    {
        [SerializeField]
        private DodgeDirection _direction;

        /// <summary>
        /// Unity stores this field by numeric value, so reordering or inserting members changes
        /// which direction existing buttons use.
        /// </summary>
        public enum DodgeDirection
        {
            right,
            left,
            back,
            forward
        }

        private bool btnEnable = true;
        private bool BtnEnable
        {
            get { return btnEnable; }
            set
            {
                if (btnEnable == value)
                {
                    return;
                }
                GetComponent<Image>().enabled = value;
                btnEnable = value;
            }
        }

        private TPCActionMoveInput _moveAction;
        private TPCActionMoveInput MoveAction
        {
            get { return _moveAction; }
            set
            {
                _moveAction = value;
                BtnEnable = _moveAction == null ? false : true;
            }
        }

        void Awake()
        {
            TPCStaticActionListner.OnAddAction += this.AddTPCAction;
            TPCStaticActionListner.OnRemoveAction += this.RemoveTPCAction;
            // btnEnable starts true, so this really hides the Image until an action arrives.
            BtnEnable = false;
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        void OnDestroy()
        {
            TPCStaticActionListner.OnAddAction -= this.AddTPCAction;
            TPCStaticActionListner.OnRemoveAction -= this.RemoveTPCAction;
        }

        void OnClick()
        {
            if (MoveAction != null)
            {
                switch (_direction)
                {
                    case DodgeDirection.right:
                        MoveAction.DodgeToRight();
                        break;
                    case DodgeDirection.left:
                        MoveAction.DodgeToLeft();
                        break;
                    case DodgeDirection.back:
                        MoveAction.DodgeToBack();
                        break;
                    case DodgeDirection.forward:
                        MoveAction.DodgeToForward();
                        break;
                }
            }
        }

        void AddTPCAction(TPCAbstractAction action)
        {
            if (action.ActionType == TPCActionTypes.move)
            {
                // Any move-type action is cast with as; one that is not a TPCActionMoveInput binds
                // null and keeps the button hidden.
                MoveAction = action as TPCActionMoveInput;
            }
        }

        void RemoveTPCAction(TPCAbstractAction action)
        {
            // Only the exact bound instance unbinds the button.
            if (MoveAction == action)
            {
                MoveAction = null;
            }
        }
    }
}

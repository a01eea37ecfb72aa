/*
 * Binds a UI Button to whichever attack action of the inspector-chosen type the static listener
 * announces, and hides the button's Image while none is bound. Awake subscribes to the listener's
 * add and remove events and OnDestroy unsubscribes, so a destroyed button does not stay attached
 * to the static events.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TPC_Controller
{
	public class ButtonForStartAttackAction : MonoBehaviour
	{
		[SerializeField]
		private TPCActionAttack.AttackTypes _attackType;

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

		private TPCActionAttack _attackAction;
		private TPCActionAttack AttackAction
		{
			get { return _attackAction; }
			set
			{
				_attackAction = value;
				// Binding or clearing the action is what shows or hides the button.
				BtnEnable = _attackAction == null ? false : true;
			}
		}

		void Awake()
		{
			TPCStaticActionListner.OnAddAction += this.AddTPCAction;
			TPCStaticActionListner.OnRemoveAction += this.RemoveTPCAction;
			// btnEnable starts true, so this assignment really hides the Image.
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
			if (AttackAction != null)
			{
				AttackAction.StartAction(null);
			}
		}

		void AddTPCAction(TPCAbstractAction action)
		{
			if (action.ActionType == TPCActionTypes.attack && (action as TPCActionAttack).AttackType == _attackType)
			{
				// A later matching action replaces the current binding.
				AttackAction = action as TPCActionAttack;
			}
		}

		void RemoveTPCAction(TPCAbstractAction action)
		{
			// Removal compares by reference, so only the exact bound instance unbinds the button.
			if (AttackAction == action)
			{
				AttackAction = null;
			}
		}
	}
}

/*
 * Drives an attack from the press and release of a BaseBtnLogic button, which shows as active
 * while TPCHuman has any attack. Pressing starts the preparing action when one exists. Releasing
 * then fires AnyAttack, but after a started preparation only if an AttackPreperingInteraction is
 * still among TPCHuman's active interactions.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TPC_Controller.DZInteractiveObject;

namespace TPC_Controller.UI
{
	public class AttackButton : BaseBtnLogic
	{
		private bool _preperingAttack = false;

		protected override void Update()
		{
			if (TPCStaticActionListner.TPCHuman == null)
			{
				BtnEnable = false;
				return;
			}
			if (TPCStaticActionListner.TPCHuman.Actions.Attacks.AnyAttack != null)
			{
				BtnEnable = true;
				return;
			}
			BtnEnable = false;
		}

		protected override void BtnDown(PointerEventData data)
		{
			if (TPCStaticActionListner.TPCHuman == null)
			{
				return;
			}
			if (TPCStaticActionListner.TPCHuman.Actions.Attacks.StartPrepering != null)
			{
				TPCStaticActionListner.TPCHuman.Actions.Attacks.StartPrepering.StartAction(null);
				_preperingAttack = true;
			}
			else {
				_preperingAttack = false;
			}
		}

		protected override void BtnUp(PointerEventData data)
		{
			if (TPCStaticActionListner.TPCHuman == null)
			{
				return;
			}
			// With no preparing action at press time the flag is false, and release attacks
			// straight away.
			if (_preperingAttack)
			{
				_preperingAttack = false;
				foreach (var interaction in TPCStaticActionListner.TPCHuman.ActiveInteractions) {
					if (interaction is AttackPreperingInteraction) {
						_preperingAttack = true;
						break;
					}
				}
				if (!_preperingAttack) {
					return;
				}
			}
			if (TPCStaticActionListner.TPCHuman.Actions.Attacks.AnyAttack != null)
			{
				TPCStaticActionListner.TPCHuman.Actions.Attacks.AnyAttack.StartAction(null);
			}
		}
	}
}

/*
 * Block button that keeps blocking while held. Pointer down and up only set a flag, and Update
 * applies it each frame: it calls BlockStart while pressed or BlockStop otherwise, and toggles the
 * optional pressed and not-pressed panels. The button shows as enabled when TPCHuman has either
 * block action.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;

namespace TPC_Controller.UI
{
	public class ButtonBlock : BaseBtnLogic
	{
        [SerializeField]
        private GameObject _panelOnPressed;
        [SerializeField]
        private GameObject _panelOnNotPressed;

		private bool _isPressed;

		protected override void OnEnable()
		{
			base.OnEnable();
			if (GetComponent<UnityStandardAssets.CrossPlatformInput.Joystick>() != null)
			{
				// The joystick range scales with screen width, from 100 at 1280 pixels, clamped to
				// 50–500: 1920 gives 150, 640 gives 50.
				GetComponent<UnityStandardAssets.CrossPlatformInput.Joystick>().MovementRange = Mathf.Clamp((int)(100f * Screen.width / 1280f), 50, 500);
			}
		}

		protected override void OnDisable()
		{
			// Disabling releases the press and stops blocking, since Update stops running and a
			// held block would otherwise stay on.
			_isPressed = false;
			if (TPCStaticActionListner.TPCHuman != null && TPCStaticActionListner.TPCHuman.Actions.Attacks.BlockStop != null)
			{
				TPCStaticActionListner.TPCHuman.Actions.Attacks.BlockStop.StartAction(null);
			}
		}

		protected override void Update()
		{
			if (TPCStaticActionListner.TPCHuman == null)
			{
				BtnEnable = false;
			}
			else {
				if (TPCStaticActionListner.TPCHuman.Actions.Attacks.BlockStart == null && TPCStaticActionListner.TPCHuman.Actions.Attacks.BlockStop == null) {
					BtnEnable = false;
				}
				else {
					BtnEnable = true;
				}
			}

			// SetBlock runs regardless of BtnEnable, so the start or stop action is sent again
			// every frame.
			SetBlock();
		}

		protected override void BtnDown(PointerEventData data)
		{
			_isPressed = true;
		}

		private void SetBlock()
		{
			if (_isPressed)
			{
				if (TPCStaticActionListner.TPCHuman != null && TPCStaticActionListner.TPCHuman.Actions.Attacks.BlockStart != null)
				{
					TPCStaticActionListner.TPCHuman.Actions.Attacks.BlockStart.StartAction(null);
				}
                if (_panelOnPressed != null)
                {
                    _panelOnPressed.SetActive(true);
                }
                if (_panelOnNotPressed != null)
                {
                    _panelOnNotPressed.SetActive(false);
                }
				return;
			}
			if (TPCStaticActionListner.TPCHuman != null && TPCStaticActionListner.TPCHuman.Actions.Attacks.BlockStop != null)
			{
				TPCStaticActionListner.TPCHuman.Actions.Attacks.BlockStop.StartAction(null);
			}
            if (_panelOnPressed != null)
            {
                _panelOnPressed.SetActive(false);
            }
            if (_panelOnNotPressed != null)
            {
                _panelOnNotPressed.SetActive(true);
            }
		}

		protected override void BtnUp(PointerEventData data)
		{
			_isPressed = false;
		}
	}
}

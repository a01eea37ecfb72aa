/*
 * Holding this on-screen button keeps the player character blocking while it has a look target.
 * Each frame, Update finds the UserController on the current TPCHuman once, then copies that
 * controller's look target into LoockTarget. The setter starts a block when a target appears
 * during a press, and stops the block when the target is lost. Pointer down and up start and stop
 * the block directly, but only while a target is set, so pressing with no target does nothing
 * until one is acquired.
 */
using TPC_Controller;
using UnityEngine;
using UnityEngine.EventSystems;

public class BtnBlockOnDown : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

	private UserController _user;
    private Transform _loockTarget;
	private bool _isPressed;

	public Transform LoockTarget
	{
        get { return _loockTarget; }
        set {
            // Only a real change reacts here; Update assigns the same target every frame, which
            // would otherwise restart the block each frame.
            if (_loockTarget != value) {
                if (value != null)
                {
                    if (_isPressed)
                    {
                        if (TPCStaticActionListner.TPCHuman != null && TPCStaticActionListner.TPCHuman.Actions.Attacks.BlockStart != null)
                        {
                            TPCStaticActionListner.TPCHuman.Actions.Attacks.BlockStart.StartAction(null);
                        }
                    }
                }
                else
                {
                    // Losing the target stops blocking whether or not the button is held.
                    if (TPCStaticActionListner.TPCHuman != null && TPCStaticActionListner.TPCHuman.Actions.Attacks.BlockStop != null)
                    {
                        TPCStaticActionListner.TPCHuman.Actions.Attacks.BlockStop.StartAction(null);
                    }
                }
            }
            _loockTarget = value;
		}
	}

	// Update is called once per frame
	void Update()
	{
		// The UserController is looked up lazily because TPCHuman may not exist yet; until it is
		// found, LoockTarget stays null.
		if (_user == null)
		{
			if (TPCStaticActionListner.TPCHuman != null)
			{
                _user = TPCStaticActionListner.TPCHuman.ObjTransform.GetComponent<UserController>();
			}
		}
		else {
			LoockTarget = _user.LookTarget;
		}
	}

	#region IPointerDownHandler implementation

	public void OnPointerDown(PointerEventData eventData)
	{
		// The press is recorded even without a target, so a target that appears later still starts
		// the block through the setter.
		_isPressed = true;
        if (LoockTarget != null)
        {
            if (TPCStaticActionListner.TPCHuman != null && TPCStaticActionListner.TPCHuman.Actions.Attacks.BlockStart != null)
            {
                TPCStaticActionListner.TPCHuman.Actions.Attacks.BlockStart.StartAction(null);
            }
        }
	}

	#endregion

	#region IPointerUpHandler implementation

	public void OnPointerUp(PointerEventData eventData)
	{
		_isPressed = false;
        if (LoockTarget != null)
        {
            if (TPCStaticActionListner.TPCHuman != null && TPCStaticActionListner.TPCHuman.Actions.Attacks.BlockStop != null)
            {
                TPCStaticActionListner.TPCHuman.Actions.Attacks.BlockStop.StartAction(null);
            }
        }
	}

	#endregion
}

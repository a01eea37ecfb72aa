/*
 * Yaws the camera rig each physics step once the player's UserController is found. Without a look
 * target, the "Mouse X" axis plus the dead-zoned "Horizontal" axis scaled by Sensitivity turn the
 * rig at 180 degrees per second per unit. With a look target, the rig turns toward it at a rate
 * that falls to zero as the target comes straight ahead.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace TPC_Controller
{
    public class CameraTurner : MonoBehaviour
    {
        private const string _horizontalInput = "Mouse X";
        private const string _horizontalAxisInput = "Horizontal";

        private bool _alwaysLookForward;
        private UserController _userController;

        public float Sensitivity { get; set; }

        private void Start()
        {
            // Defaults to 1 when no stored value exists.
            Sensitivity = PlayerPrefs.GetFloat("_sensitivity", 1);
        }

        private void FixedUpdate()
        {
            if (_userController == null)
            {
                if (TPCStaticActionListner.TPCHuman != null)
                {
                    _userController = TPCStaticActionListner.TPCHuman.ObjTransform.GetComponent<UserController>();
                }
                return;
            }
            if (_userController.LookTarget == null)
            {
                float horInp = CrossPlatformInputManager.GetAxis(_horizontalAxisInput);
                // Dead zone: an input of 0.4 or less in magnitude counts as zero, so 0.3 gives
                // nothing while 0.8 gives 0.8 times Sensitivity. The mouse axis is not scaled.
                if (Mathf.Abs(horInp) <= 0.4f)
                {
                    horInp = 0;
                }
                horInp *= Sensitivity;
                transform.Rotate(transform.up, (CrossPlatformInputManager.GetAxis(_horizontalInput) + horInp) * 180 * Time.fixedDeltaTime);
            }
            else
            {
                // The rate comes from the local x of the normalized direction to the target. A
                // target straight to the side gives 180° per second, one ahead gives 0, and the
                // turn slows as the rig lines up.
                transform.Rotate(transform.up, transform.InverseTransformVector((_userController.LookTarget.position - _userController.transform.position).normalized).x * 180  * Time.fixedDeltaTime);
            }
        }
    }
}

/*
 * Each physics step, keeps a look target for the player's UserController. A held target stays
 * until it is no longer a living enemy. With no target, the nearest visible living enemy within
 * _lookDistance is chosen.
 */
using UnityEngine;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using DZ_RPG_Engine;

namespace AdapterRPGtoTPC
{
    // Player side of AICharacterAdapter: picks the UserController.LookTarget.
    public class UserCharacterAdapter : MonoBehaviour
    {
        private const float _lookDistance = 7;

        private UserController _userController;
        private Human _human;
        private HumanCharacter _humanRPGObject;

        void Start() {
            _userController = GetComponent<UserController>();
            _human = InteractiveObject.Get(transform) as Human;
            _humanRPGObject = RPGGOTransformsManager.GetRPGGO(transform) as HumanCharacter;
        }

        void FixedUpdate() {
            // The three references are looked up once in Start; if any of them is missing, the
            // adapter stays idle for good.
            if (_userController == null || _human == null || _humanRPGObject == null)
                return;
            if (_userController.LookTarget != null) {
                // The target is dropped once that enemy dies.
                if (!IsLivingEnemy(_userController.LookTarget))
                    _userController.LookTarget = null;
                // Returning right after a clear means a new target is chosen one step later.
                return;
            }
            Transform nearest = null;
            // Starting at 7 with <= lets an enemy exactly 7 away qualify. Each closer hit lowers
            // the bound, so with enemies at 6 and 3 the one at 3 wins.
            float nearestDist = _lookDistance;
            foreach (InteractiveObject visible in _human.GetVisible()) {
                float dist = Vector3.Distance(visible.ObjTransform.position, transform.position);
                if (dist <= nearestDist && IsLivingEnemy(visible.ObjTransform)) {
                    nearest = visible.ObjTransform;
                    nearestDist = dist;
                }
            }
            if (nearest != null)
                _userController.LookTarget = nearest;
        }

        private bool IsLivingEnemy(Transform t) {
            HumanCharacter human = RPGGOTransformsManager.GetRPGGO(t) as HumanCharacter;
            // Enemies differ in FractionMask as whole values.
            return human != null && human.FractionMask != _humanRPGObject.FractionMask && human.CurrentHealth > 0;
        }
    }
}

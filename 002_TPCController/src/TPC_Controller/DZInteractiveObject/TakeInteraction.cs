/*
 * Makes a character walk up to an object and pick it up. Starting it gives up if another take is
 * running, and re-takes at once if the object is already held. Otherwise it sets an auto-move
 * target in front of the object. When the move finishes, success starts the take on the object and
 * failure breaks this interaction.
 */
using UnityEngine;

namespace TPC_Controller.DZInteractiveObject {
    public class TakeInteraction : Interaction {
        private DataTPC _masterData;

        private TakingTypes _takingType = TakingTypes.inRightHand;

        private Transform _pivotHumanHand;
        private Transform _pivotTakeble;
        private Transform _transformTakingObject;

        private Vector3 _pivotTakebleDefPos;
        private Vector3 _pivotTakebleDefAng;

        public TakeInteraction(DataTPC masterData, TakingTypes takingType, Human masterObject, TakebleObject submessiveObject) : base(masterObject, submessiveObject) {
            _takingType = takingType;
            _masterData = masterData;
        }

        public TakingTypes TakingType {
            get {
                return _takingType;
            }
        }

        protected override void VirtualStart() {
            // Any other TakeInteraction on the character ends this one. If the object is already
            // held, the walk is skipped and StartTakeInteraction is called directly.
            foreach (Interaction interaction in MasterObject.ActiveInteractions) {
                if (interaction is TakeInteraction && interaction != this) {
                    Break();
                    return;
                } else if (interaction is HoldInteraction && interaction.SubmessiveObject == SubmessiveObject) {
                    if ((SubmessiveObject as TakebleObject).StartTakeInteraction(MasterObject as Human, _takingType, false)) {
                    }
                    return;
                }
            }

            Vector3 targetPos = SubmessiveObject.ObjTransform.position;
            // Projection onto the plane through the character, so the height along up is dropped.
            targetPos = _masterData.TransformTPC.position + Vector3.ProjectOnPlane(targetPos - _masterData.TransformTPC.position, _masterData.TransformTPC.up);

            // The stop point is one unit short of the object, along the flat direction from the
            // character. With the character at the origin, an object at (3, 1, 4) and up along y,
            // the flat point is (3, 0, 4), the direction is (0.6, 0, 0.8) and the stop point is
            // (2.4, 0, 3.2).
            Vector3 diff = targetPos - _masterData.TransformTPC.position;
            _masterData.autoMoveTarget = new AutoMoveTarget(targetPos - diff.normalized, diff.normalized, 0.5f, 3.0f);
            _masterData.autoMoveTarget.OnComplite += AutoMoveCompeted;
        }

        private void AutoMoveCompeted(bool result) {
            // A failed move ends the take without touching the object.
            if (!result) {
                Break();
                return;
            }
            (SubmessiveObject as TakebleObject).StartTakeInteraction(MasterObject as Human, _takingType, false);
        }
    }
}

/*
 * Keeps an object held by a character in a given slot. Starting it breaks holds of the same object
 * in other slots, attaches body-slot objects to the character, and sets the character's hold
 * animation from all its holds; breaking recomputes that animation without this hold. While the
 * object is held, a melee weapon's block power regenerates on each update, and it is reset to 0 on
 * release.
 */
using UnityEngine;

namespace TPC_Controller.DZInteractiveObject {
    public class HoldInteraction : Interaction {
        private HoldAnimationTypes _holdType;
        private MeleeWeapon _meleeWeapon;

        private TakingTypes _takingType = TakingTypes.inRightHand;

        public HoldInteraction(TakingTypes takingType, Human masterObject, TakebleObject submessiveObject, HoldAnimationTypes holdType) : base(masterObject, submessiveObject) {
            _takingType = takingType;
            _holdType = holdType;
        }

        public TakingTypes TakingType {
            get {
                return _takingType;
            }
        }

        public HoldAnimationTypes HoldType {
            get {
                return _holdType;
            }
        }

        protected override void VirtualStart() {
            // Null when the held object is not a melee weapon, which turns off all block power
            // handling.
            _meleeWeapon = SubmessiveObject as MeleeWeapon;

            foreach (Interaction interaction in MasterObject.ActiveInteractions) {
                // Holding the same object in a new slot ends the hold in the old slot.
                if (interaction.SubmessiveObject == SubmessiveObject && interaction is HoldInteraction && (interaction as HoldInteraction).TakingType != TakingType) {
                    interaction.Break();
                }
            }

            if (TakingType == TakingTypes.none) {
                Break();
            }

            if (TakingType == TakingTypes.onBody) {
                // A body-slot object is parented to the character and moved to the character's
                // origin.
                SubmessiveObject.ObjTransform.parent = MasterObject.ObjTransform;
                SubmessiveObject.ObjTransform.localPosition = Vector3.zero;
                SubmessiveObject.ObjTransform.localRotation = new Quaternion();
            }

            CalculateTargetHoldType();
        }

        protected override void VirtualBreak() {
            // This hold may still be listed on the character, so countThis false leaves it out of
            // the result.
            CalculateTargetHoldType(false);

            if (TakingType == TakingTypes.onBody) {
                SubmessiveObject.ObjTransform.parent = null;
            }

            if (_meleeWeapon != null)
                _meleeWeapon.CurrentBlockPower = 0;
        }

        public override void Update(float deltaTime) {
            base.Update(deltaTime);

            // MoveTowards never overshoots, so block power climbs to MaxBlockPower and stays
            // there.
            if (_meleeWeapon != null)
                _meleeWeapon.CurrentBlockPower = Mathf.MoveTowards(_meleeWeapon.CurrentBlockPower, _meleeWeapon.MaxBlockPower, MathFunctions.WeaponBlockRegeneration(deltaTime, _meleeWeapon.MaxBlockPower));
        }

        private void CalculateTargetHoldType(bool countThis = true) {
            HoldAnimationTypes targetType = HoldAnimationTypes.neutral;
            // Only sword holds set the type. When there are several, the last one in the list
            // wins; with none, the result is neutral.
            foreach (Interaction interaction in MasterObject.ActiveInteractions) {
                if (interaction is HoldInteraction && (countThis || interaction != this)) {
                    if ((interaction as HoldInteraction).HoldType == HoldAnimationTypes.oneHandSword || (interaction as HoldInteraction).HoldType == HoldAnimationTypes.twoHandSword) {
                        targetType = (interaction as HoldInteraction).HoldType;
                    }
                }
            }

            (MasterObject as Human).SetHoldAnimation(targetType);
        }
    }
}

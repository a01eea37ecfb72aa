/*
 * Holds a character in the sword wind-up pose. Starting it breaks any weapon block and any running
 * attack and then plays the preparing animation; breaking it plays the exit animation once the
 * wind-up is ready.
 */
using UnityEngine;

namespace TPC_Controller.DZInteractiveObject {
    public class AttackPreperingInteraction : Interaction {

        private MeleeWeapon _meleeWeapon;
        private bool _isReady;
        private float _timer;

        public AttackPreperingInteraction(Human masterObject, MeleeWeapon submessiveObject) : base(masterObject, submessiveObject) {
            _meleeWeapon = submessiveObject;
        }

        public MeleeWeapon MeleeWeapon {
            get {
                return _meleeWeapon;
            }
        }

        public bool IsReady {
            get {
                return _isReady;
            }
        }

        protected override void VirtualStart() {
            // Armor blocks, whose MeleeWeapon is null, are left active; only weapon blocks and
            // attacks are broken.
            foreach (Interaction interaction in MasterObject.ActiveInteractions) {
                if (interaction is BlockInteraction) {
                    if ((interaction as BlockInteraction).MeleeWeapon != null) {
                        interaction.Break();
                    }
                }
                if (interaction is AttackInteraction) {
                    interaction.Break();
                }
            }

            (MasterObject as Human).Data.CurrentAnimationType = TPC_Animator.AnimationType.preparingAttackBySword;
            _isReady = true;
        }

        protected override void VirtualBreak() {
            // The exit animation plays only after the preparing animation was started, which is
            // marked by _isReady.
            if (_isReady) {
                (MasterObject as Human).Data.CurrentAnimationType = TPC_Animator.AnimationType.preparingAttackBySwordExit;
            }
        }

        public override void Update(float deltaTime) {
            base.Update(deltaTime);

            // Once 0.2 s of updates have passed, the preparing animation is set if the interaction
            // is not yet ready.
            _timer += deltaTime;
            if (_timer > 0.2f && !_isReady) {
                (MasterObject as Human).Data.CurrentAnimationType = TPC_Animator.AnimationType.preparingAttackBySword;
                _isReady = true;
            }
        }
    }
}

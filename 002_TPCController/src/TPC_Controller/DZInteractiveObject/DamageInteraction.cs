/*
 * Carries one hit from an attacker to a target. The constructor does the work: it lets every block
 * on the target reduce the damage, raises the global damage or block event, breaks the target's
 * attacks and wind-ups, and picks a light or heavy reaction from the damage left. Start and Update
 * then only end the interaction, at once if the target is already reacting, otherwise after the
 * reaction time.
 */
using UnityEngine;

namespace TPC_Controller.DZInteractiveObject {
    public class DamageInteraction : Interaction {
        private DamageParameters _damag;

        private bool _breakOnStart;

        private float _timeForExit = 0.2f;
        private bool _inFalling;

        public DamageInteraction(AttackInteraction attackParent, DamageParameters damag, Human masterObject, Human submessiveObject) : base(masterObject, submessiveObject) {
            _damag = damag;

            bool fullBlocked = false;
            // fullBlocked becomes true whenever the target has any block active, whatever that
            // block does to the value. It only decides whether a zero result raises OnBlock.
            foreach (Interaction interaction in SubmessiveObject.ActiveInteractions) {
                if (interaction is BlockInteraction) {
                    (interaction as BlockInteraction).RecalculateDamag(_damag);
                    fullBlocked = true;
                }
            }

            // Blocks can push the value below zero, so it is floored at 0 and listeners never see
            // a negative hit.
            if (_damag.Value < 0) {
                _damag.Value = 0;
            }

            if (_damag.Value > 0) {
                if (TPCGlobalEventSystem.OnDamage != null)
                    TPCGlobalEventSystem.OnDamage(_damag, SubmessiveObject);

                foreach (Interaction interaction in SubmessiveObject.ActiveInteractions) {
                    // If already reacting to damage, this one ends as it starts instead of stacking
                    // reactions, and leaves the running reaction's animation alone.
                    if (interaction is DamageInteraction && interaction.SubmessiveObject == SubmessiveObject) {
                        _breakOnStart = true;
                        return;
                    }
                }

                // Being hit interrupts the target's swing and its wind-up.
                foreach (Interaction interaction in SubmessiveObject.ActiveInteractions) {
                    if (interaction is AttackInteraction) {
                        interaction.Break();
                    }
                    if (interaction is AttackPreperingInteraction) {
                        interaction.Break();
                    }
                }

                // Above 3, the heavy reaction plays for 3.5 s with InFalling set. A hit of 4 uses
                // the heavy reaction, while a hit of 3 only gets the light one for 0.2 s.
                if (_damag.Value > 3) {
                    (SubmessiveObject as Human).Data.CurrentAnimationType = TPC_Animator.AnimationType.reciveBigDamage;
                    _timeForExit = 3.5f;
                    _inFalling = true;
                } else {
                    _timeForExit = 0.2f;
                    (SubmessiveObject as Human).Data.CurrentAnimationType = TPC_Animator.AnimationType.reciveDamage;
                }
            } else if (fullBlocked) {
                // A hit reduced to 0 while a block is active raises OnBlock instead; a zero hit
                // with no block raises nothing.
                if (TPCGlobalEventSystem.OnBlock != null)
                    TPCGlobalEventSystem.OnBlock(_damag, SubmessiveObject);
            }
        }

        public DamageParameters Damag {
            get {
                return _damag;
            }
        }

        public bool InFalling {
            get {
                return _inFalling;
            }
        }

        protected override void VirtualStart() {
            if (_breakOnStart)
                Break();
        }

        public override void Update(float deltaTime) {
            base.Update(deltaTime);

            _timeForExit -= deltaTime;
            if (_timeForExit < 0) {
                // The reaction animation is cleared only if it is still showing, so an animation
                // set since then is not overwritten.
                if ((SubmessiveObject as Human).Data.CurrentAnimationType == TPC_Animator.AnimationType.reciveDamage ||
                    (SubmessiveObject as Human).Data.CurrentAnimationType == TPC_Animator.AnimationType.reciveBigDamage) {
                    (SubmessiveObject as Human).Data.CurrentAnimationType = TPC_Animator.AnimationType.none;
                }
                Break();
            }
        }
    }
}

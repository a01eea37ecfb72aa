/*
 * Represents a guard held with either a weapon or armor. A weapon guard plays a block animation,
 * restores it after attacks, damage reactions and wind-ups end, and plays an exit animation when
 * broken unless one of those is showing. DamageInteraction calls RecalculateDamag on each block of
 * the target. That call reduces the hit, drains the weapon's block power, fires OnDamage and plays
 * a reaction when the hit is fully absorbed.
 */
using UnityEngine;

namespace TPC_Controller.DZInteractiveObject {
    public class BlockInteraction : Interaction {
        private MeleeWeapon _meleeWeapon;
        private ClothArmor _clothArmor;

        /// <summary>
        /// Invoked on every hit that passes the angle check, whether or not the hit is fully
        /// absorbed. AttackInteraction uses it to end a swing whose wind-up block is hit.
        /// </summary>
        public System.Action OnDamage;

        private float _deleyForSetAnimation;
        /// <summary>
        /// When false, the block never changes the animation. AttackInteraction builds its wind-up
        /// block this way so the swing animation is kept.
        /// </summary>
        private bool _animateble = true;

        public BlockInteraction(Human masterObject, MeleeWeapon submessiveObject, bool animateble = true) : base(masterObject, submessiveObject) {
            _animateble = animateble;
            _meleeWeapon = submessiveObject;
        }

        /// <summary>
        /// Armor blocks have no MeleeWeapon, so they skip the start animation and the angle check
        /// in RecalculateDamag.
        /// </summary>
        public BlockInteraction(Human masterObject, ClothArmor submessiveObject) : base(masterObject, submessiveObject) {
            _clothArmor = submessiveObject;
        }

        public MeleeWeapon MeleeWeapon {
            get {
                return _meleeWeapon;
            }
        }

        public ClothArmor ClothArmor {
            get {
                return _clothArmor;
            }
        }

        protected override void VirtualStart() {
            if (_meleeWeapon != null) {
                SetAnimation();
            }
        }

        protected override void VirtualBreak() {
            base.VirtualBreak();

            if (!_animateble)
                return;

            // The exit animation is skipped while an attack, a damage reaction or a wind-up is
            // showing, so the block ending does not cut those short.
            if ((MasterObject as Human).Data.CurrentAnimationType == TPC_Animator.AnimationType.reciveDamage ||
                (MasterObject as Human).Data.CurrentAnimationType == TPC_Animator.AnimationType.reciveBigDamage ||
                (MasterObject as Human).Data.CurrentAnimationType == TPC_Animator.AnimationType.attackBySwordToLeft ||
                (MasterObject as Human).Data.CurrentAnimationType == TPC_Animator.AnimationType.attackBySwordToRight ||
                (MasterObject as Human).Data.CurrentAnimationType == TPC_Animator.AnimationType.attackBySwordToForward ||
                (MasterObject as Human).Data.CurrentAnimationType == TPC_Animator.AnimationType.preparingAttackBySword) {
                return;
            }

            // Resetting to none first makes the assignment a change even when an exit animation is
            // already set.
            if ((MasterObject as Human).Data.CurrentAnimationType == TPC_Animator.AnimationType.blockBySwordExit) {
                (MasterObject as Human).Data.CurrentAnimationType = TPC_Animator.AnimationType.none;
            }
            (MasterObject as Human).Data.CurrentAnimationType = TPC_Animator.AnimationType.blockBySwordExit;
        }

        // START - Работа с анимацией
        private void SetAnimation() {
            if (!_animateble) {
                return;
            }

            if (_meleeWeapon != null) {
                // Uses the same reset-then-set step as the exit animation, so the block pose is
                // registered again even if it is current.
                if ((MasterObject as Human).Data.CurrentAnimationType == TPC_Animator.AnimationType.blockBySword) {
                    (MasterObject as Human).Data.CurrentAnimationType = TPC_Animator.AnimationType.none;
                }
                (MasterObject as Human).Data.CurrentAnimationType = TPC_Animator.AnimationType.blockBySword;
            }
        }

        public override void Update(float deltaTime) {
            base.Update(deltaTime);

            if (_meleeWeapon != null) {
                // While a delay is pending, it counts down and then reapplies the block animation.
                if (_deleyForSetAnimation > 0) {
                    _deleyForSetAnimation -= deltaTime;
                    if (_deleyForSetAnimation <= 0) {
                        SetAnimation();
                    }
                } else {
                    // If the block pose was lost to something other than an attack, a reaction or
                    // a wind-up, the pose returns after 0.5 s. While one of those plays, the delay
                    // stays at 0 so the check repeats on each update. For example, when a reaction
                    // ends and the animation goes to none, the block pose comes back half a second
                    // later.
                    if ((MasterObject as Human).Data.CurrentAnimationType != TPC_Animator.AnimationType.blockBySword &&
                        (MasterObject as Human).Data.CurrentAnimationType != TPC_Animator.AnimationType.reciveDamage &&
                        (MasterObject as Human).Data.CurrentAnimationType != TPC_Animator.AnimationType.reciveBigDamage &&
                        (MasterObject as Human).Data.CurrentAnimationType != TPC_Animator.AnimationType.attackBySwordToLeft &&
                        (MasterObject as Human).Data.CurrentAnimationType != TPC_Animator.AnimationType.attackBySwordToRight &&
                        (MasterObject as Human).Data.CurrentAnimationType != TPC_Animator.AnimationType.attackBySwordToForward &&
                        (MasterObject as Human).Data.CurrentAnimationType != TPC_Animator.AnimationType.preparingAttackBySword) {

                        _deleyForSetAnimation = 0.5f;
                    } else
                        _deleyForSetAnimation = 0f;
                }
            }
        }

        /// <summary>
        /// The damage vector points from attacker to target, so a frontal hit lies near -forward
        /// and gives an angle near 0. A weapon block ignores hits more than BlockAngle off that
        /// direction.
        /// </summary>
        public void RecalculateDamag(DamageParameters damag) {
            if (_meleeWeapon != null)
                if (Vector3.Angle(damag.Vector, -MasterObject.ObjTransform.forward) > _meleeWeapon.BlockAngle)
                    return;

            // The weapon's block power is drained by the incoming value, not by the reduced one.
            float oldValue = damag.Value;
            if (_clothArmor != null) {
                damag.Value = MathFunctions.WeaponRecalculateDamageValue(damag.Value, _clothArmor.BlockPower);
            }
            if (_meleeWeapon != null) {
                damag.Value = MathFunctions.WeaponRecalculateDamageValue(damag.Value, _meleeWeapon.CurrentBlockPower);
                _meleeWeapon.CurrentBlockPower -= oldValue;
            }

            if (OnDamage != null)
                OnDamage();

            // Only a hit reduced to zero or below plays the block reaction.
            if (damag.Value <= 0) {
                OnBlockHit();
            }
        }
        // END - Работа с анимацией

        private void OnBlockHit() {
            // Armor blocks, and wind-up blocks made without animation, play no reaction.
            if (MeleeWeapon == null || !_animateble) {
                return;
            }

            if ((MasterObject as Human).Data.CurrentAnimationType == TPC_Animator.AnimationType.blockBySwordReaction) {
                (MasterObject as Human).Data.CurrentAnimationType = TPC_Animator.AnimationType.none;
            }
            (MasterObject as Human).Data.CurrentAnimationType = TPC_Animator.AnimationType.blockBySwordReaction;
        }
    }
}

/*
 * Runs one melee swing. Starting it cancels any wind-up and any weapon block, sets the attack
 * animation and its playback speed, and then each update counts down two timers. Partway through
 * the damage delay a block without animation is raised with the same weapon; if that block is hit,
 * the swing is broken and no strike lands. When the delay runs out, the nearest human in a cone in
 * front with a clear line is found, the attacker turns to face it, and a DamageInteraction carries
 * the hit to it. The interaction ends when the attack duration runs out.
 */
using UnityEngine;

namespace TPC_Controller.DZInteractiveObject {
    public class AttackInteraction : Interaction {

        private MeleeWeapon _meleeWeapon;
        private TPCActionAttack.AttackTypes _attackType;
        /// <summary>
        /// The temporary weapon block raised during the wind-up; null when none is up, which is
        /// what stops GenerateBock from making a second one.
        /// </summary>
        private BlockInteraction _blockWithAttack;

        /// <summary>
        /// SpeedMultiplier is read only in VirtualStart, so it must be set before Start;
        /// PowerMultiplier is read at the moment the strike lands.
        /// </summary>
        private float _powerMultiplier = 1f;
        private float _speedMultiplier = 1f;

        private float _timeDamageDelay;
        private float _timeAttackDuration;
        private bool _damageReciveComplited;
        private bool _blockDamaged;

        public AttackInteraction(Human masterObject, MeleeWeapon submessiveObject, TPCActionAttack.AttackTypes attackType) : base(masterObject, submessiveObject) {
            _attackType = attackType;
            _meleeWeapon = submessiveObject;
        }

        public MeleeWeapon MeleeWeapon {
            get {
                return _meleeWeapon;
            }
        }

        public TPCActionAttack.AttackTypes AttackType {
            get {
                return _attackType;
            }
        }

        public float PowerMultiplier {
            get {
                return _powerMultiplier;
            }
            set {
                _powerMultiplier = value;
            }
        }

        public float SpeedMultiplier {
            get {
                return _speedMultiplier;
            }
            set {
                _speedMultiplier = value;
            }
        }

        public float TimeDamageDelay {
            get {
                return _timeDamageDelay;
            }
        }

        public bool DamageReciveComplited {
            get {
                return _damageReciveComplited;
            }
            set {
                _damageReciveComplited = value;
            }
        }

        protected override void VirtualStart() {
            _damageReciveComplited = false;

            // Both timers are scaled by speed and then clamped. With a weapon DamageDelay of 0.6
            // and speed 2, the result 0.3 is raised to the 0.4 floor. With AttackDuration 2 and
            // speed 1, the duration is cut to 1.6. The animator speed set below is the inverse of
            // the duration, so 1.25 s gives 0.8.
            _timeDamageDelay = Mathf.Clamp(_meleeWeapon.DamageDelay / _speedMultiplier, 0.4f, 0.8f);
            _timeAttackDuration = Mathf.Clamp(_meleeWeapon.AttackDuration / _speedMultiplier, 0.8f, 1.6f);

            // ActiveInteractions returns a new array, so breaking entries inside the loop does not
            // disturb it. Only weapon blocks are broken; armor blocks, whose MeleeWeapon is null,
            // stay active.
            foreach (Interaction interaction in MasterObject.ActiveInteractions) {
                if (interaction is AttackPreperingInteraction) {
                    interaction.Break();
                }
                if (interaction is BlockInteraction) {
                    if ((interaction as BlockInteraction).MeleeWeapon != null) {
                        interaction.Break();
                    }
                }
            }

            (MasterObject as Human).Data.AnimatorTPC.SetFloat("AttackSpeedMultiplier", 1 / _timeAttackDuration);
            SetAnimation();
        }

        // START - Работа с анимацией
        private void SetAnimation() {
            // Falls back to the right swing for any attack type not matched below.
            TPC_Animator.AnimationType _aType = TPC_Animator.AnimationType.attackBySwordToRight;
            switch (_attackType) {
                case TPCActionAttack.AttackTypes.toRigth: _aType = TPC_Animator.AnimationType.attackBySwordToRight; break;
                case TPCActionAttack.AttackTypes.toLeft: _aType = TPC_Animator.AnimationType.attackBySwordToLeft; break;
                case TPCActionAttack.AttackTypes.toForward: _aType = TPC_Animator.AnimationType.attackBySwordToForward; break;
            }

            // Resetting to none first makes the assignment a change even when the previous swing
            // went the same way.
            if ((MasterObject as Human).Data.CurrentAnimationType == _aType) {
                (MasterObject as Human).Data.CurrentAnimationType = TPC_Animator.AnimationType.none;
            }
            (MasterObject as Human).Data.CurrentAnimationType = _aType;
        }
        // END - Работа с анимацией

        private void GenerateBock() {
            // Only one block is made per swing. It is built without animation so the swing
            // animation keeps playing, and its OnDamage is routed to OnBlockReaction.
            if (_blockWithAttack == null) {
                _blockWithAttack = new BlockInteraction(MasterObject as Human, _meleeWeapon, false);
                _blockWithAttack.Start();
                _blockWithAttack.OnDamage += OnBlockReaction;
                _blockDamaged = false;
            }
        }

        private void RemoveBlock() {
            // Called both when the strike fires and when the attack is broken; the null check
            // makes the second call do nothing.
            if (_blockWithAttack != null) {
                _blockWithAttack.Break();
                _blockWithAttack.OnDamage -= OnBlockReaction;
                _blockWithAttack = null;
            }
        }

        /// <summary>
        /// A hit on the wind-up block marks the swing as blocked and ends it.
        /// </summary>
        private void OnBlockReaction() {
            _blockDamaged = true;
            Break();
        }

        protected override void VirtualBreak() {
            base.VirtualBreak();

            RemoveBlock();
        }

        public override void Update(float deltaTime) {
            base.Update(deltaTime);

            _timeAttackDuration -= deltaTime;
            if (_timeAttackDuration < 0) {
                Break();
            } else if (_timeDamageDelay > 0) {
                _timeDamageDelay -= deltaTime;
                // The threshold uses the weapon's unscaled DamageDelay. With DamageDelay 0.6 and
                // no speed change, the block goes up once 0.3 s remain. With speed 2, the timer
                // starts at the 0.4 floor and the block goes up after 0.1 s.
                if (_timeDamageDelay < _meleeWeapon.DamageDelay / 2) {
                    GenerateBock();
                }

                // _damageReciveComplited makes the strike fire only once. The block comes down
                // before the strike, and a block that was hit cancels the strike.
                if (_timeDamageDelay <= 0 && !_damageReciveComplited) {
                    _damageReciveComplited = true;
                    RemoveBlock();
                    if (_blockDamaged) {
                        return;
                    }

                    Transform targetEnemi = null;
                    // The search sphere has radius AttackDistance and is centered one unit along
                    // the attacker's up from its origin.
                    Collider[] hittedObjs = Physics.OverlapSphere(MasterObject.ObjTransform.position + MasterObject.ObjTransform.up, _meleeWeapon.AttackDistance);
                    foreach (Collider c in hittedObjs) {
                        Human human = InteractiveObject.Get(c.transform) as Human;
                        // Skips colliders that are not humans, as well as the attacker itself and
                        // the weapon.
                        if (human != null && human.ObjTransform != MasterObject.ObjTransform && human.ObjTransform != SubmessiveObject.ObjTransform) {
                            Vector3 direction = human.GetVisiblePos() - MasterObject.GetVisiblePos();
                            // Any Default-layer collider between the two visible positions hides
                            // the target.
                            if (Physics.Raycast(MasterObject.GetVisiblePos(), direction.normalized, direction.magnitude, LayerMask.GetMask("Default"))) {
                                continue;
                            }

                            // The cone test runs in the attacker's local space. A target at local
                            // (0.5, 0, 2) is about 14° off forward and passes the 20° limit. One
                            // at (0.5, 0, 0.8) is about 32° off and passes only because a z below
                            // 1 widens the limit to 40°.
                            Vector3 targetPoint = MasterObject.ObjTransform.InverseTransformPoint(human.ObjTransform.position);
                            float defAngle = 20f;
                            if (targetPoint.z < 1)
                                defAngle = 40f;

                            if (Vector3.Angle(targetPoint.normalized, Vector3.forward) < defAngle) {
                                // Of the targets inside the cone, the one nearest the attacker
                                // wins.
                                if (targetEnemi == null || Vector3.Distance(human.ObjTransform.position, MasterObject.ObjTransform.position) < Vector3.Distance(targetEnemi.position, MasterObject.ObjTransform.position)) {
                                    targetEnemi = human.ObjTransform;
                                }
                            }
                        }
                    }

                    if (targetEnemi != null) {
                        Vector3 t_target = MasterObject.ObjTransform.InverseTransformPoint(targetEnemi.position);
                        // Vector3.Angle is unsigned, so the sign of local x picks the turn
                        // direction, and a target with positive x gives a positive angle.
                        MasterObject.ObjTransform.Rotate(MasterObject.ObjTransform.up, Vector3.Angle(t_target.normalized, Vector3.forward) * (t_target.x > 0 ? 1 : -1));

                        Vector3 directionToTarget = (targetEnemi.position - MasterObject.ObjTransform.position).normalized;
                        Human targetHuman = InteractiveObject.Get(targetEnemi) as Human;
                        if (targetHuman != null) {
                            // Damage is AttackPower times PowerMultiplier, aimed from attacker to
                            // target and placed at the target's spine bone. The DamageInteraction
                            // constructor applies the target's blocks before Start runs.
                            new DamageInteraction(this, new DamageParameters(MasterObject, _meleeWeapon.AttackPower * _powerMultiplier, directionToTarget, targetHuman.Data.AnimatorTPC.GetBoneTransform(HumanBodyBones.Spine).position), MasterObject as Human, targetHuman).Start();
                        }
                    }
                }
            }
        }
    }
}

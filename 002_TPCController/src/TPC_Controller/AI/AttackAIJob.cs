/*
 * Each fixed step the job defends against the target's running strike, walks in while farther than
 * AttackDist, then turns in place. It strikes once facing within 20 degrees, off cooldown and with
 * no friend in line. A strike sets a random delay of 1.5 to 2.5 s. With bit 4, it charges a
 * forward strike for up to a second instead of picking one at random.
 */
using UnityEngine;
using TPC_Controller.DZInteractiveObject;

namespace TPC_Controller.AI
{
    /// <summary>
    /// Closes to AttackDist of Target and strikes; the AI level mask adds blocking (1), dodging
    /// back (2) and charged attacks (4).
    /// </summary>
    public class AttackAIJob : AbstractAIJob
    {
        private const float _chargeTime = 1f;
        private int _aiLevelMask;
        private bool _blocking;
        private float _strikeDelay;
        /// <summary>
        /// Remaining charge time; -1 means no charge is in progress.
        /// </summary>
        private float _charging = -1;
        private AttackInteraction _dodgedFrom;

        public AttackAIJob(int aiLevelMask)
        {
            _aiLevelMask = aiLevelMask;
        }

        public Transform Target { get; set; }
        public float AttackDist { get; set; }
        /// <summary>
        /// Transforms checked by FriendInTheWay; empty by default.
        /// </summary>
        public Transform[] Friandly { get; set; } = new Transform[0];

        public override void Update(float deltaTime)
        {
            if (Target == null) {
                Break();
                return;
            }
            var attacks = Human.Actions.Attacks;
            // Flattened onto the body's up plane, so height differences do not count toward
            // distance.
            Vector3 toTarget = Vector3.ProjectOnPlane(Target.position - Human.ObjTransform.position, Human.ObjTransform.up);
            float dist = toTarget.magnitude;

            // Defence against the target's running strike: a back dodge (bit 2) once a strike, else a block (bit 1).
            AttackInteraction targetAttack = TargetAttack();
            // Bit 2 wins over bit 1: mask 1 blocks, while mask 3 dodges and never blocks.
            bool block = targetAttack != null && (_aiLevelMask & 2) == 0 && (_aiLevelMask & 1) != 0;
            // The job dodges once per attack instance. A dodge step skips everything below it,
            // including the delay and charge countdowns.
            if (targetAttack != null && (_aiLevelMask & 2) != 0 && _dodgedFrom != targetAttack && Human.Actions.Moving.Move != null) {
                _dodgedFrom = targetAttack;
                Human.Actions.Moving.Move.DodgeToBack();
                return;
            }
            // Block start or stop fires only when the state changes, and _blocking follows even if
            // the action is missing.
            if (block != _blocking) {
                var action = block ? attacks.BlockStart : attacks.BlockStop;
                if (action != null)
                    action.StartAction(null);
                _blocking = block;
            }

            _strikeDelay -= deltaTime;
            // A charge is let go when full or when the target starts a strike; dropped while a friend stands in the way.
            if (_charging >= 0) {
                _charging -= deltaTime;
                // With 0.02 s steps, a full charge releases after about 50 steps.
                if (_charging < 0 || targetAttack != null) {
                    _charging = -1;
                    Strike(FriendInTheWay(dist) ? attacks.StopPrepering : attacks.AttackToForward);
                }
            }
            if (dist > AttackDist) {
                WalkTo(Target.position);
                return;
            }
            Steer(toTarget, 0);
            // Steer with a forward of 0 only turns toward the target; any of these conditions
            // makes the job wait for a later step.
            if (block || _charging >= 0 || _strikeDelay > 0 || Vector3.Angle(Human.ObjTransform.forward, toTarget) > 20 || FriendInTheWay(dist))
                return;
            // With bit 4 a step never strikes directly; it only starts a charge, and only while
            // the target is not attacking.
            if ((_aiLevelMask & 4) != 0) {
                if (targetAttack == null && attacks.StartPrepering != null) {
                    attacks.StartPrepering.StartAction(null);
                    _charging = _chargeTime;
                }
                return;
            }
            var strikes = new[] { attacks.AttackToRight, attacks.AttackToLeft, attacks.AttackToForward };
            // Random.Range with ints excludes the maximum, so each of the three strikes is equally
            // likely. If the chosen strike is missing, no delay is set and the job tries again
            // next step.
            Strike(strikes[Random.Range(0, strikes.Length)]);
        }

        private void Strike(TPCAbstractAction strike)
        {
            if (strike == null)
                return;
            strike.StartAction(null);
            _strikeDelay = Random.Range(1.5f, 2.5f);
        }

        private AttackInteraction TargetAttack()
        {
            var target = InteractiveObject.Get(Target);
            if (target != null)
                foreach (var interaction in target.ActiveInteractions)
                    if (interaction is AttackInteraction && interaction.MasterObject == target)
                        return interaction as AttackInteraction;
            return null;
        }

        /// <summary> A living friend nearer than the target inside the strike's cone. </summary>
        private bool FriendInTheWay(float targetDist)
        {
            foreach (var friend in Friandly) {
                if (friend == null || friend == Human.ObjTransform)
                    continue;
                Vector3 toFriend = Vector3.ProjectOnPlane(friend.position - Human.ObjTransform.position, Human.ObjTransform.up);
                // The cone spans 40 degrees to each side of the body's forward direction.
                if (toFriend.magnitude < targetDist && Vector3.Angle(Human.ObjTransform.forward, toFriend) < 40)
                    return true;
            }
            return false;
        }
    }
}

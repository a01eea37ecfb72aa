/*
 * Drives AI-controlled NPCs through simulated time and checks what their controllers decide. The
 * helpers build a SpawnPoint whose _fraction and _count come from a JSON overwrite, spawn a
 * HumanCharacter through it, and find the Human body registered for that character's transform.
 * Rpg and AI map a body back to its character and its AIController. Each test then advances time
 * with Engine.Run or Engine.Step and asserts on the controller's ActiveJob, the body's active
 * interactions and the characters' health, ending with no entries in Engine.Errors. Where the
 * outcome depends on random choices, Random.InitState fixes the seed first.
 */
using System.Collections.Generic;
using System.Linq;
using AdapterRPGtoTPC;
using DZ_RPG_Engine;
using TPC_Controller;
using TPC_Controller.AI;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AITests : GameTest
    {
        /// <summary>
        /// Builds a spawn point on a new object and fills its _fraction and _count from a JSON
        /// string: fraction 2 and count 1 give {"_fraction": 2, "_count": 1}. It then turns the
        /// point yaw degrees about Y, so at yaw 0 it faces +z.
        /// </summary>
        static SpawnPoint Point(int fraction, int count, Vector3 position, float yaw = 0)
        {
            var point = new GameObject("Spawn").AddComponent<SpawnPoint>();
            JsonUtility.FromJsonOverwrite("{\"_fraction\": " + fraction + ", \"_count\": " + count + "}", point);
            point.transform.position = position;
            point.transform.rotation = Quaternion.Euler(0, yaw, 0);
            return point;
        }

        // An NPC from a spawn point, armed with a one-hand sword unless mask is negative; still ones have their adapter off.
        static Human Npc(int fraction, Vector3 position, float yaw, int mask, bool still = false)
        {
            var npc = new HumanCharacter(Vector3.zero, Quaternion.identity, mask, 10, 80);
            if (mask >= 0)
                npc.ClosedOnHuman.TryCarryObject(CarringType.HandRight, RPGObjectsAsset.Instance.GetWeapon(3, WeaponType.oneHand));
            // The point gets count 0 and receives this character through Spawn. The first test
            // shows that a point with count 1 yields a body by itself once the engine runs.
            Point(fraction, 0, position, yaw).Spawn(npc);
            // Spawn runs first, so the manager already holds a transform for the character to look
            // up here.
            var body = (Human)InteractiveObject.Get(RPGGOTransformsManager.GetTransform(npc));
            // The body is put exactly on position after spawning, so the distances the tests set
            // up (8 units between fighters, 3.2 and 4 units ahead) are measured from these
            // coordinates.
            body.ObjTransform.position = position;
            if (still)
                body.ObjTransform.GetComponent<AICharacterAdapter>().enabled = false;
            return body;
        }

        static HumanCharacter Rpg(Human body) { return (HumanCharacter)RPGGOTransformsManager.GetRPGGO(body.ObjTransform); }
        static AIController AI(Human body) { return body.ObjTransform.GetComponent<AIController>(); }
        /// <summary>
        /// A block counts only while an active BlockInteraction has a non-null MeleeWeapon.
        /// </summary>
        static bool Blocks(Human body) { return body.ActiveInteractions.Any(i => i is BlockInteraction && ((BlockInteraction)i).MeleeWeapon != null); }

        /// <summary>
        /// Each weapon type must end up in its own slot: a one-hand weapon in the right hand, a
        /// two-hand weapon in both hands and a shield in the left hand.
        /// </summary>
        [Theory]
        [InlineData(WeaponType.oneHand, TakingTypes.inRightHand)]
        [InlineData(WeaponType.twoHand, TakingTypes.inBothHands)]
        [InlineData(WeaponType.shield, TakingTypes.inLeftHand)]
        public void UnarmedNpcWalksToAVisibleWeaponAndTakesItIntoItsSlot(WeaponType type, TakingTypes slot)
        {
            // Fixes the random seed so the run repeats each time, including the wander point
            // checked at the end.
            Random.InitState(1);
            // A fraction-2 point with count 1. The single Human found after one second is the body
            // it spawned, and that body starts unarmed.
            Point(2, 1, Vector3.zero);
            var rpg = RPGObjectsAsset.Instance.GetWeapon(0, type);
            // Eight units straight ahead of the point, which faces +z at yaw 0.
            rpg.Position = new Vector3(0, 0, 8);
            var weapon = SpawnerRPGObjects.Spawn(rpg);
            Engine.Run(1);
            var body = InteractiveObject.GetAll().OfType<Human>().Single();
            // One second is enough for the controller to choose to take the weapon.
            Assert.IsType<TakeObjectAIJob>(AI(body).ActiveJob);

            Engine.Run(4);
            Assert.Empty(Engine.Errors);
            // Exactly one hold of this very weapon must exist, and the RPG weapon must record the
            // character as its carrier.
            var hold = body.ActiveInteractions.OfType<HoldInteraction>().Single(h => h.SubmessiveObject == weapon);
            Assert.Equal(slot, hold.TakingType);
            Assert.Same(Rpg(body), rpg.CarredBy);
            // With only a shield the test ends here, and what the NPC does next is not checked.
            if (type == WeaponType.shield)
                return;
            // Armed and alone: it hunts, wandering to a point near the origin.
            var move = Assert.IsType<MoveToPointAIJob>(AI(body).ActiveJob);
            // The wander point must fall within -10 to 9 on both x and z.
            Assert.InRange(move.Point.x, -10, 9);
            Assert.InRange(move.Point.z, -10, 9);
        }

        /// <summary>
        /// Alone and unarmed, after 3 seconds the NPC has no job but has moved off the origin. A
        /// weapon then placed 4 units behind its current facing must be carried within 12 more
        /// seconds.
        /// </summary>
        [Fact]
        public void UnarmedNpcWithNoWeaponInSightSearchesAndChecksAgain()
        {
            var body = Npc(2, Vector3.zero, 0, -1);
            Engine.Run(3);
            Assert.Null(AI(body).ActiveJob);
            Assert.NotEqual(Vector3.zero, body.ObjTransform.position);

            var rpg = RPGObjectsAsset.Instance.GetWeapon(0, WeaponType.oneHand);
            rpg.Position = body.ObjTransform.position - body.ObjTransform.forward * 4;
            SpawnerRPGObjects.Spawn(rpg);
            Engine.Run(12);
            Assert.Empty(Engine.Errors);
            Assert.Same(Rpg(body), rpg.CarredBy);
        }

        /// <summary>
        /// The mask of a sets which habits the assertions expect: 1 blocks, 2 dodges back, 4 makes
        /// charged strikes (PowerMultiplier above 1), and 0 does none of these. b always fights
        /// with mask 0.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(4)]
        public void ArmedNpcsOfTwoFractionsFightUntilOneDies(int mask)
        {
            Random.InitState(2);
            var a = Npc(1, Vector3.zero, 0, mask);
            // b stands 8 units ahead of a and faces it (yaw 180).
            var b = Npc(2, new Vector3(0, 0, 8), 180, 0);
            var seen = new HashSet<string>();
            // At most 6000 steps of 0.02 s, which is 120 simulated seconds, stopping as soon as
            // either side's health is 0 or less.
            for (int i = 0; i < 6000 && Rpg(a).CurrentHealth > 0 && Rpg(b).CurrentHealth > 0; i++) {
                Engine.Step(0.02f);
                if (a.Data.CurrentAnimationType == TPC_Animator.AnimationType.dodgeBack) seen.Add("dodge");
                var strike = a.ActiveInteractions.OfType<AttackInteraction>().FirstOrDefault();
                if (strike != null && strike.PowerMultiplier > 1) seen.Add("charged");
                // A block is recorded only when a is not striking, holds a weapon block, and b is
                // in one of its own attacks.
                if (strike == null && Blocks(a) && b.ActiveInteractions.Any(x => x is AttackInteraction && x.MasterObject == b)) seen.Add("block");
                // On every step where a is attacking, its target must be b.
                if (AI(a) != null && AI(a).ActiveJob is AttackAIJob) Assert.Same(b.ObjTransform, ((AttackAIJob)AI(a).ActiveJob).Target);
            }
            Assert.Empty(Engine.Errors);
            var winner = Rpg(a).CurrentHealth > 0 ? a : b;
            // The XOR demands exactly one death, so the test fails if both are still alive after
            // 120 seconds or if both are dead.
            Assert.True(Rpg(a).CurrentHealth <= 0 ^ Rpg(b).CurrentHealth <= 0);
            // Comparing with the mask check also requires the habit never to appear under other
            // masks. Charged strikes are only required for mask 4, not forbidden elsewhere.
            Assert.Equal(mask == 1, seen.Contains("block"));
            Assert.Equal(mask == 2, seen.Contains("dodge"));
            if (mask == 4) Assert.Contains("charged", seen);

            // The winner stops attacking the dead one and wanders.
            Engine.Run(1);
            Assert.IsType<MoveToPointAIJob>(AI(winner).ActiveJob);
        }

        /// <summary>
        /// a makes charged strikes (mask 4). The enemies and the friend are unarmed and have their
        /// adapters turned off.
        /// </summary>
        [Fact]
        public void ArmedNpcAttacksTheFirstEnemySeenSwitchesToAStrictlyCloserOneAndSparesAFriendInTheWay()
        {
            var a = Npc(1, Vector3.zero, 0, 4); // charged strikes
            var far = Npc(2, new Vector3(0, 0, 10), 0, -1, true);
            Engine.Run(0.1f);
            // After 0.1 s the only enemy, 10 units ahead, is the target.
            Assert.Same(far.ObjTransform, ((AttackAIJob)AI(a).ActiveJob).Target);

            // near is 4 units ahead, strictly closer than 10. friend, at 3.2, stands between a and
            // near on the same line.
            var near = Npc(2, new Vector3(0, 0, 4), 0, -1, true);
            var friend = Npc(1, new Vector3(0, 0, 3.2f), 0, -1, true);
            Engine.Run(1.5f);
            var job = (AttackAIJob)AI(a).ActiveJob;
            Assert.Same(near.ObjTransform, job.Target);
            Assert.Contains(friend.ObjTransform, job.Friandly);

            // The friend stays between: no strike lands on anyone.
            Engine.Run(5);
            // Both keep 10 health, so no strike landed on either of them during those 5 seconds.
            Assert.Equal(10, Rpg(near).CurrentHealth);
            Assert.Equal(10, Rpg(friend).CurrentHealth);
            // Moving the friend off the line, to (5, 0, -5), lets a's strikes reach near within 3
            // seconds.
            friend.ObjTransform.position = new Vector3(5, 0, -5);
            Engine.Run(3);
            Assert.True(Rpg(near).CurrentHealth < 10);

            // A friend stepping in the way of a charge: the charge is dropped, not let go into it.
            for (int i = 0; i < 300 && !a.ActiveInteractions.Any(x => x is AttackPreperingInteraction); i++)
                Engine.Step(0.02f);
            // The loop above runs up to 300 steps of 0.02 s, 6 seconds, until a is preparing an
            // attack. The friend is then put 0.7 units in front of a.
            friend.ObjTransform.position = a.ObjTransform.position + a.ObjTransform.forward * 0.7f;
            Engine.Run(2.5f);
            Assert.Empty(Engine.Errors);
            Assert.Equal(10, Rpg(friend).CurrentHealth);
        }

        [Fact]
        public void JobsEndWhenDoneAndAReplacedOrBrokenJobStopsMovementAndBlock()
        {
            // Both bodies are still, so only the jobs set here by hand drive a. a blocks (mask 1),
            // and b, 1.5 units ahead and facing it, fights with mask 0.
            var a = Npc(1, Vector3.zero, 0, 1, true);
            var b = Npc(2, new Vector3(0, 0, 1.5f), 180, 0, true);
            Engine.Run(0.1f);
            var ai = AI(a);
            // b is 1.5 units away, inside the AttackDist of 2.
            var attack = new AttackAIJob(1) { Target = b.ObjTransform, AttackDist = 2 };
            ai.ActiveJob = attack;
            // b starts a right-hand attack by hand, giving a something to block within 0.2 s.
            b.Actions.Attacks.AttackToRight.StartAction(null);
            Engine.Run(0.2f);
            Assert.True(Blocks(a));

            // Replaced: the old job ends and its block stops.
            var move = new MoveToPointAIJob { Point = new Vector3(0, 0, -6) };
            // Setting ActiveJob ends the old job at once, with no engine step in between.
            ai.ActiveJob = move;
            Assert.True(attack.IsEnded);
            Assert.False(Blocks(a));
            Engine.Run(1.5f);
            // After 1.5 s, a is walking forward toward the point 6 units behind the origin.
            Assert.True(a.Actions.Moving.Move.ForwardAxis > 0);

            // Broken: the axes stop and the controller drops the job.
            move.Break();
            // Break zeroes the forward axis at once, but the controller clears the job only on the
            // next step.
            Assert.Equal(0, a.Actions.Moving.Move.ForwardAxis);
            Engine.Step(0.02f);
            Assert.Null(ai.ActiveJob);
            var z = a.ObjTransform.position.z;
            Engine.Run(0.5f);
            // z must stay equal to 3 decimal places over 0.5 s, so a no longer moves.
            Assert.Equal(z, a.ObjTransform.position.z, 3);

            // Ended: within 1 unit of its point.
            move = new MoveToPointAIJob { Point = new Vector3(0, 0, -6) };
            ai.ActiveJob = move;
            // Within 4 s the job ends by itself, the controller drops it, and a stands within 1
            // unit of the point.
            Engine.Run(4);
            Assert.True(move.IsEnded);
            Assert.Null(ai.ActiveJob);
            Assert.InRange(Vector3.Distance(a.ObjTransform.position, move.Point), 0, 1);

            // A take of a weapon another body holds fails and ends the job.
            var sword = b.ActiveInteractions.OfType<HoldInteraction>().Single(h => h.SubmessiveObject is MeleeWeapon).SubmessiveObject;
            var take = new TakeObjectAIJob { ObjectForTake = sword, TakeType = TakingTypes.inLeftHand };
            ai.ActiveJob = take;
            Engine.Run(5);
            Assert.True(take.IsEnded);
            Assert.Null(ai.ActiveJob);
            Assert.Empty(Engine.Errors);
        }
    }
}

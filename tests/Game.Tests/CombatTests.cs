/*
 * Exercises melee combat end to end: characters are spawned through the GameTest helpers, attack
 * and block actions are started directly, and the engine is stepped by chosen amounts of time.
 * Each test checks health, block power, interactions, animations and available actions just before
 * and just after an expected event, so the step lengths encode the timing rules under test. Kill
 * events are observed through the static OnKillingHum event, which is unsubscribed before
 * asserting so the handler does not outlive the test.
 */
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
    public class CombatTests : GameTest
    {
        [Fact]
        public void StrikeDamagesAfterTheWeaponsDelay()
        {
            // Default characters have strength 10 and health 10 and hold a one-hand sword.
            HumanCharacter ra = Hc(), rb = Hc();
            Human a = Body(ra, 0, 0), b = Body(rb, 1.2f, 180);
            Engine.Run(0.1f);
            Assert.NotNull(a.Actions.Moving.Move);
            Assert.NotNull(a.Actions.Moving.Jump);
            // With a one-hand sword, the generic attack is the right swing.
            Assert.Same(a.Actions.Attacks.AttackToRight, a.Actions.Attacks.AnyAttack);
            a.Actions.Attacks.AnyAttack.StartAction(null);
            // No damage at 0.45 s and 2 damage by 0.55 s, so the weapon's delay lies between the
            // two.
            Engine.Run(0.45f);
            Assert.Equal(10, rb.CurrentHealth);
            Engine.Run(0.1f);
            Assert.Equal(8, rb.CurrentHealth);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void BlockFacingTheHitAbsorbsItAndDrainsBlockPowerWhichRegenerates()
        {
            // a has strength 5. b stands at 1.2 with yaw 0, facing away from a.
            HumanCharacter ra = Hc(5), rb = Hc();
            Human a = Body(ra, 0, 0), b = Body(rb, 1.2f, 0);
            // Waiting 2.1 s lets the sword's block power read its full 1.
            Engine.Run(2.1f);
            var sword = Weapon(b);
            Assert.Equal(1, sword.CurrentBlockPower);
            b.Actions.Attacks.BlockStart.StartAction(null);
            a.Actions.Attacks.AnyAttack.StartAction(null);
            Engine.Run(1.5f);
            // From behind the block does not count: strength 5 hits for 1.
            Assert.Equal(9, rb.CurrentHealth);
            // b turns to face a, so the next hit meets the block.
            b.ObjTransform.rotation = Quaternion.Euler(0, 180, 0);
            a.Actions.Attacks.AnyAttack.StartAction(null);
            Engine.Run(0.7f);
            // Absorbed, and a block stronger than the hit heals nothing.
            Assert.Equal(9, rb.CurrentHealth);
            // The absorbed hit drains block power to at most half. Two idle seconds later it is
            // back at 1.
            Assert.InRange(sword.CurrentBlockPower, 0f, 0.5f);
            Assert.Equal(TPC_Animator.AnimationType.blockBySwordReaction, b.Data.CurrentAnimationType);
            Engine.Run(2f);
            Assert.Equal(1, sword.CurrentBlockPower);
            // BlockStop removes the block interaction at once, with no engine step in between.
            b.Actions.Attacks.BlockStop.StartAction(null);
            Assert.DoesNotContain(b.ActiveInteractions, i => i is BlockInteraction);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void PreparedHeavyAttackFiresAtTheCapAndNoStaminaMeansNoStrike()
        {
            // c has no endurance at all.
            HumanCharacter ra = Hc(), rb = Hc(), rc = Hc(endurance: 0);
            Human a = Body(ra, 0, 0), b = Body(rb, 1.2f, 180), c = Body(rc, 5, 0);
            Engine.Run(0.1f);
            // After 1.9 s of preparing, no attack has fired yet, and endurance has already fallen
            // from its default of 80 to below 75.
            a.Actions.Attacks.StartPrepering.StartAction(null);
            Engine.Run(1.9f);
            Assert.DoesNotContain(a.ActiveInteractions, i => i is AttackInteraction);
            Assert.True(ra.CurrentEndurence < 75);
            // By 2.1 s the cap is reached and a forward attack starts with a power multiplier of
            // about 3.
            Engine.Run(0.2f);
            var attack = a.ActiveInteractions.OfType<AttackInteraction>().Single();
            Assert.Equal(TPCActionAttack.AttackTypes.toForward, attack.AttackType);
            Assert.Equal(3, attack.PowerMultiplier, 1);
            Engine.Run(0.6f);
            // The base hit of 2 times 3 is 6, which takes health from 10 down to 4.
            Assert.Equal(4, rb.CurrentHealth, 1);

            // Without endurance, neither a normal nor a prepared attack creates its interaction,
            // and this is checked without stepping.
            c.Actions.Attacks.AnyAttack.StartAction(null);
            c.Actions.Attacks.StartPrepering.StartAction(null);
            Assert.DoesNotContain(c.ActiveInteractions, i => i is AttackInteraction || i is AttackPreperingInteraction);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void HitAboveThreeKnocksDownAndTheBodyCannotMoveMeanwhile()
        {
            // Strength 20: twice the power, speed 1.5 makes the delay 0.5/1.5, clamped to 0.4.
            HumanCharacter ra = Hc(20), rb = Hc();
            Human a = Body(ra, 0, 0), b = Body(rb, 1.2f, 180);
            Engine.Run(0.1f);
            var move = b.Actions.Moving.Move;
            a.Actions.Attacks.AnyAttack.StartAction(null);
            // No damage at 0.36 s; by 0.44 s a hit of 4 (twice the base 2) has landed, consistent
            // with a 0.4 s delay.
            Engine.Run(0.36f);
            Assert.Equal(10, rb.CurrentHealth);
            Engine.Run(0.08f);
            Assert.Equal(6, rb.CurrentHealth);
            // While knocked down the body has no Move action. Driving the stored Move forward must
            // not shift it until Move comes back.
            Assert.Null(b.Actions.Moving.Move);
            move.ForwardAxis = 1;
            var at = b.ObjTransform.position;
            Engine.Run(1f);
            a.Actions.Attacks.AnyAttack.StartAction(null); // a second hit lands on the lying body
            Engine.Run(2.2f);
            // The second hit of 4 leaves 2 health, and the body is still lying in place.
            Assert.Equal(2, rb.CurrentHealth);
            Assert.Equal(TPC_Animator.AnimationType.reciveBigDamage, b.Data.CurrentAnimationType);
            Assert.Equal(at, b.ObjTransform.position);
            Engine.Run(0.4f);
            // Another 0.4 s restores the same Move object. Its forward axis carries the body
            // toward -z, because b faces yaw 180.
            Assert.Same(move, b.Actions.Moving.Move);
            Assert.True(b.ObjTransform.position.z < at.z - 0.1f);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void DeathRagdollsEndsTheSwingRaisesTheKillAndTheNpcLosesItsAiAndDropsItsWeapon()
        {
            var rb = Hc();
            var (p, b) = Duel(rb, 1.2f);
            var c = Body(Hc(), 2.4f, 180); // strikes b from behind
            Engine.Run(0.1f);
            HumanCharacter killer = null, victim = null;
            // The closure records the last killer and victim passed by the static event.
            System.Action<HumanCharacter, HumanCharacter> onKill = (k, v) => { killer = k; victim = v; };
            HumanAdapter.OnKillingHum += onKill;
            rb.CurrentHealth = 2.5f; // two hits of 1.3 to 2 (armour) kill
            c.Actions.Attacks.AnyAttack.StartAction(null);
            Engine.Run(0.1f);
            p.Actions.Attacks.AnyAttack.StartAction(null);
            Engine.Run(0.45f);
            b.Actions.Attacks.AnyAttack.StartAction(null); // swings while flinching from c's hit; p's hit kills it mid-swing
            Engine.Run(0.1f);
            HumanAdapter.OnKillingHum -= onKill;

            Assert.Same(GameData.GetGameData().MainCharacter, killer);
            Assert.Same(rb, victim);
            // The victim is ragdolled, with the animator off and the hips driven by physics. Every
            // movement and attack action and both AI components are gone at once.
            Assert.False(b.Data.AnimatorTPC.enabled);
            Assert.False(b.Data.AnimatorTPC.GetBoneTransform(HumanBodyBones.Hips).GetComponent<Rigidbody>().isKinematic);
            Assert.Null(b.Actions.Moving.RagdollToDead);
            Assert.Null(b.Actions.Moving.RagdollToStand);
            Assert.Null(b.Actions.Moving.Move);
            Assert.Null(b.Actions.Attacks.AnyAttack);
            Assert.Null(b.ObjTransform.GetComponent<AIController>());
            Assert.Null(b.ObjTransform.GetComponent<AICharacterAdapter>());
            // Within a second the weapon is out of the right hand and off the character's carried
            // objects.
            Engine.Run(1f);
            Assert.DoesNotContain(b.ActiveInteractions, i => i is HoldInteraction h && h.TakingType == TakingTypes.inRightHand);
            Assert.DoesNotContain(rb.ClosedOnHuman.AllCarringObjects, o => o.CarredRPGGameObject is Weapon);
            Assert.Equal(killer.MaxHealth, killer.CurrentHealth);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ABodyWithoutACharacterKillsWithNoKiller()
        {
            // Health 1 means a single hit kills.
            var rb = Hc(health: 1);
            var b = Body(rb, 1.2f, 180);
            // a is a bare human prefab with no character behind it, and the sword is handed to it
            // directly.
            var a = Place(Object.Instantiate(TPCComponentsAsset.Instance.HumanPrefab).GetComponentInChildren<HumanAdapter>().transform, 0, 0);
            ((MeleeWeapon)SpawnerRPGObjects.Spawn(RPGObjectsAsset.Instance.GetWeapon(0, WeaponType.oneHand))).StartTakeInteraction(a, TakingTypes.inRightHand, true);
            Engine.Run(0.1f);
            // killer starts non-null, so the null assert proves the event passed null as the
            // killer.
            HumanCharacter killer = rb, victim = null;
            System.Action<HumanCharacter, HumanCharacter> onKill = (k, v) => { killer = k; victim = v; };
            HumanAdapter.OnKillingHum += onKill;
            a.Actions.Attacks.AnyAttack.StartAction(null);
            Engine.Run(0.6f);
            HumanAdapter.OnKillingHum -= onKill;

            Assert.Null(killer);
            Assert.Same(rb, victim);
            Assert.False(b.Data.AnimatorTPC.enabled);
            Assert.Empty(Engine.Errors);
        }
    }
}

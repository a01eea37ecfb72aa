/*
 * Spawns saved and new characters, weapons and cloth into the scene through PlayerSpawnPoint,
 * SpawnPoint and SpawnerRPGObjects, and checks how game objects map onto scene bodies.
 * RPGGOTransformsManager.GetRPGGO turns a transform back into its game object, while the
 * HoldInteraction, TakeInteraction and BlockInteraction entries show what a body holds or wears.
 * Frames run through Engine.Run or Engine.Step, after which the tests read the registry of
 * InteractiveObject instances; the last test shows that destroying the scene objects empties it.
 */
using System.Linq;
using AdapterRPGtoTPC;
using DZ_RPG_Engine;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;
using Xunit;
using Cloth = TPC_Controller.DZInteractiveObject.ClothArmor;

namespace Game.Tests
{
    public class SpawnTests : GameTest
    {
        /// <summary>
        /// All spawned bodies, taken from the static registry of interactive objects.
        /// </summary>
        static Human[] Bodies() { return InteractiveObject.GetAll().OfType<Human>().ToArray(); }

        /// <summary>
        /// Starts the one take interaction of the requested kind that the body offers for this
        /// weapon; Single throws if none or several match, and the cast expects every offered
        /// interaction to be a TakeInteraction.
        /// </summary>
        static void Take(Human body, MeleeWeapon w, TakingTypes type) { body.GetPosibleInteractions(w).Single(i => ((TakeInteraction)i).TakingType == type).Start(); }

        [Fact]
        public void PlayerSpawnPointSpawnsTheSavedCharacterArmed()
        {
            var hero = GameData.GetGameData().MainCharacter;
            // Health is lowered first, so that the spawn can be shown to restore it to the
            // maximum.
            hero.CurrentHealth = 1;
            new GameObject("PlayerSpawn").AddComponent<PlayerSpawnPoint>().transform.position = new Vector3(2, 0, 5);
            // The spawn happens during the frames run here, not when the component is added.
            Engine.Run(0.2f);
            Assert.Empty(Engine.Errors);

            var body = Bodies().Single();
            Assert.Equal(new Vector3(2, 0, 5), body.ObjTransform.position);
            Assert.Equal(1, hero.FractionMask);
            Assert.Equal(hero.MaxHealth, hero.CurrentHealth);
            // The Player tag is on the head bone of the spawned animator, not on the body root.
            var head = GameObject.FindGameObjectWithTag("Player").transform;
            Assert.Same(body.Data.AnimatorTPC.GetBoneTransform(HumanBodyBones.Head), head);
            var hold = body.ActiveInteractions.OfType<HoldInteraction>().Single();
            Assert.Equal(TakingTypes.inRightHand, hold.TakingType);
            // The held weapon is parented to the right-hand attach point, and mapping its
            // transform back gives the same weapon the saved character carries in HandRight.
            Assert.Same(body.PosiblesToTake[TakingTypes.inRightHand], hold.SubmessiveObject.ObjTransform.parent);
            var weapon = RPGGOTransformsManager.GetRPGGO(hold.SubmessiveObject.ObjTransform);
            Assert.Same(hero.ClosedOnHuman.AllCarringObjects.Single(c => c.UsedClosingType == CarringType.HandRight).CarredRPGGameObject, weapon);
            var m = body.Actions.Moving;
            var a = body.Actions.Attacks;
            // The spawn must also wire up the movement and attack actions, and none of them may be
            // null.
            Assert.All(new object[] { m.Move, m.Jump, m.RagdollToDead, a.AnyAttack, a.BlockStart, a.StartPrepering }, Assert.NotNull);
        }

        [Fact]
        public void SpawnPointNpcsWearTheirArmourAndCarryTheFraction()
        {
            // A fixed seed for Unity's random sequence makes the run repeatable.
            Random.InitState(3);
            var point = new GameObject("Spawn").AddComponent<SpawnPoint>();
            // Sets the serialized private fields from JSON: fraction 2 and a count of 4 bodies.
            JsonUtility.FromJsonOverwrite("{\"_fraction\": 2, \"_count\": 4}", point);
            Engine.Run(0.2f);
            Assert.Empty(Engine.Errors);

            Assert.Equal(4, Bodies().Length);
            foreach (var body in Bodies())
            {
                var npc = (HumanCharacter)RPGGOTransformsManager.GetRPGGO(body.ObjTransform);
                Assert.Equal(2, npc.FractionMask);
                // Each carried item must match the body's one onBody hold and have a
                // BlockInteraction for that cloth and a DressedCloth child; the check after the
                // loop needs at least one dressed body, so the seed has to produce some armour.
                foreach (var carried in npc.ClosedOnHuman.AllCarringObjects)
                {
                    var cloth = (Cloth)body.ActiveInteractions.OfType<HoldInteraction>().Single(h => h.TakingType == TakingTypes.onBody).SubmessiveObject;
                    Assert.Same(carried.CarredRPGGameObject, RPGGOTransformsManager.GetRPGGO(cloth.ObjTransform));
                    Assert.Contains(body.ActiveInteractions, i => i is BlockInteraction && ((BlockInteraction)i).ClothArmor == cloth);
                    Assert.NotNull(body.ObjTransform.Find("DressedCloth"));
                }
            }
            Assert.Contains(Bodies(), b => b.ObjTransform.Find("DressedCloth") != null);
        }

        [Fact]
        public void ABodyWalksToAWeaponTakesItAndDropsIt()
        {
            // On a floor at height 2.
            var hero = new HumanCharacter(new Vector3(0, 2, 0), Quaternion.identity, 0, 10, 80) { ControlledByPlayer = true };
            // For a character, Spawn returns its scene body as a Human.
            var body = (Human)SpawnerRPGObjects.Spawn(hero);
            var rpg = RPGObjectsAsset.Instance.GetWeapon(0, WeaponType.oneHand);
            rpg.Position = new Vector3(0, 2, 3);
            var sword = (MeleeWeapon)SpawnerRPGObjects.Spawn(rpg);
            // A take from three metres away does not grab at once: the body gets an auto-move
            // target one metre short of the sword, at z 2, facing forward.
            Take(body, sword, TakingTypes.inRightHand);
            Assert.Equal(new Vector3(0, 2, 2), body.Data.autoMoveTarget.Point);
            Assert.Equal(Vector3.forward, body.Data.autoMoveTarget.Direction);
            Engine.Run(2f);

            // After two seconds the body stands near that target and holds the sword in the right
            // hand, with the sword's collider off and the game weapon carried by the hero.
            Assert.InRange(body.ObjTransform.position.z, 1.5f, 2.5f);
            var hold = (HoldInteraction)body.ActiveInteractions.Single();
            Assert.Equal(TakingTypes.inRightHand, hold.TakingType);
            Assert.Same(body.PosiblesToTake[TakingTypes.inRightHand], sword.ObjTransform.parent);
            Assert.False(sword.ObjTransform.GetComponent<Collider>().enabled);
            Assert.Same(hero, rpg.CarredBy);

            // A take of kind none drops the sword: the hold ends, the weapon is unparented and
            // carried by nobody, and its collider is on again.
            Take(body, sword, TakingTypes.none);
            Engine.Run(0.5f);
            Assert.Empty(Engine.Errors);
            Assert.Empty(body.ActiveInteractions);
            Assert.Null(rpg.CarredBy);
            Assert.Null(sword.ObjTransform.parent);
            Assert.True(sword.ObjTransform.GetComponent<Collider>().enabled);

            // An instant drop of a sword nobody took.
            var other = (MeleeWeapon)SpawnerRPGObjects.Spawn(RPGObjectsAsset.Instance.GetWeapon(1, WeaponType.oneHand));
            // Dropping at once a sword that was never taken still succeeds and adds no
            // interaction.
            Assert.True(other.StartTakeInteraction(body, TakingTypes.none, true));
            Assert.Empty(body.ActiveInteractions);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void DestroyingABodyWeaponOrClothUnregistersItsObject()
        {
            var body = SpawnerRPGObjects.Spawn(new HumanCharacter(Vector3.zero, Quaternion.identity, 0, 10, 80));
            var sword = SpawnerRPGObjects.Spawn(RPGObjectsAsset.Instance.GetWeapon(0, WeaponType.twoHand));
            var cloth = SpawnerRPGObjects.Spawn(RPGObjectsAsset.Instance.GetCloth(0));
            // Three spawns register three interactive objects.
            Assert.Equal(3, InteractiveObject.GetAll().Length);

            // One step first lets the spawned objects finish starting; the body is destroyed
            // through its root, and after the next step both the interactive registry and the
            // transform map are empty.
            Engine.Step();
            Object.Destroy(body.ObjTransform.root.gameObject);
            Object.Destroy(sword.ObjTransform.gameObject);
            Object.Destroy(cloth.ObjTransform.gameObject);
            Engine.Step();
            Assert.Empty(Engine.Errors);
            Assert.Empty(InteractiveObject.GetAll());
            Assert.Empty(RPGGOTransformsManager.GetAllRPG());
        }
    }
}

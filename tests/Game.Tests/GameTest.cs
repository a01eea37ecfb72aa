using System;
using System.IO;
using System.Linq;
using AdapterRPGtoTPC;
using DZ_RPG_Engine;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// The engine's and the game's statics are shared: every test starts from an empty scene, time zero,
    /// no loaded game and its own save folder.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;

        protected GameTest()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "arena-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            Engine.Reset();
            GameData.Unload();
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            GameData.Unload();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }

        // A character holding a one-hand sword.
        protected static HumanCharacter Hc(float strength = 10, float health = 10, float endurance = 80, int fraction = 0)
        {
            var hc = new HumanCharacter(Vector3.zero, Quaternion.identity, 0, health, endurance) { MaxSterngth = strength, FractionMask = fraction };
            hc.ClosedOnHuman.TryCarryObject(CarringType.inRightHand, RPGObjectsAsset.Instance.GetWeapon(0, WeaponType.oneHand));
            return hc;
        }

        // Places the body at z and turns its AI off, so only the test acts.
        protected static Human Place(Transform body, float z, float yaw)
        {
            body.position = new Vector3(0, 0, z);
            body.rotation = Quaternion.Euler(0, yaw, 0);
            foreach (var b in body.GetComponents<MonoBehaviour>())
                if (b is AICharacterAdapter || b is UserCharacterAdapter) b.enabled = false;
            return (Human)InteractiveObject.Get(body);
        }

        protected static Human Body(HumanCharacter hc, float z, float yaw) => Place(SpawnerRPGObjects.Spawn(hc).ObjTransform, z, yaw);

        // An armed enemy standing still at z facing the player.
        protected static Human Enemy(float z) => Body(Hc(fraction: 2), z, 180);

        protected static MeleeWeapon Weapon(Human h) => h.ActiveInteractions.OfType<HoldInteraction>().Select(i => i.SubmessiveObject).OfType<MeleeWeapon>().First();

        // The spawned player at 0 and rb, spawned as an enemy, at z facing it, AI off; beforeStep runs before the first step.
        protected static (Human p, Human b) Duel(HumanCharacter rb, float z, Action beforeStep = null)
        {
            CrossPlatformInputManager.SetAxis("Vertical", 0);
            CrossPlatformInputManager.SetAxis("Horizontal", 0);
            new GameObject("player").AddComponent<PlayerSpawnPoint>();
            var points = new GameObject("enemies").AddComponent<SpawnPoint>();
            JsonUtility.FromJsonOverwrite("{\"_count\": 0, \"_fraction\": 2}", points);
            points.Spawn(rb);
            beforeStep?.Invoke();
            Engine.Step();
            return (Place(TPCStaticActionListner.TPCHuman.ObjTransform, 0, 0), Place(RPGGOTransformsManager.GetTransform(rb), z, 180));
        }
    }
}

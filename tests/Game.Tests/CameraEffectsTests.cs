/*
 * Drives the camera rig and the hit effects through whole engine runs and checks what they leave
 * in the scene. The first test covers rig position, pivot rotation and camera anchors as input,
 * look targets and walls change, then the kill slow-motion. The second covers blood, paint, sparks
 * and decals as hits land, and how each clears after its time. Helpers find spawned prefab copies
 * by name and count paint records on a given object. The time scale and the static paint list are
 * shared, so each test must restore or clear them itself.
 */
using System.Linq;
using AdapterRPGtoTPC;
using DZ_RPG_Engine;
using DZ_TPCEffectSystem;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

namespace Game.Tests
{
    public class CameraEffectsTests : GameTest
    {
        /// <summary>
        /// Instantiated prefabs carry Unity's "(Clone)" suffix, so only copies spawned at run time
        /// match. FindObjectsOfType scans every active Transform in the scene.
        /// </summary>
        static Transform[] Clones(string name) => Object.FindObjectsOfType<Transform>().Where(t => t.name == name + "(Clone)").ToArray();

        /// <summary>
        /// Counts paint records whose target is the body's root game object; the overload below
        /// does the same for a weapon.
        /// </summary>
        static int Paints(Human h) => iRobi.UVPaint.Painted.Count(p => p.target == h.ObjTransform.gameObject);

        static int Paints(MeleeWeapon w) => iRobi.UVPaint.Painted.Count(p => p.target == w.ObjTransform.gameObject);

        /// <summary>
        /// Blood spawned by a hit on this body is parented to and placed at this bone, as the
        /// asserts below check.
        /// </summary>
        static Transform Spine(Human h) => h.Data.AnimatorTPC.GetBoneTransform(HumanBodyBones.Spine);

        [Fact]
        public void RigFollowsThePlayerTurnsTakesFightAndWallOffsetsAndShowsKills()
        {
            // Health 100 and endurance 1000 keep the enemy alive and able to act through every
            // strike below.
            var rb = Hc(10, 100, 1000);
            Transform rig = null;
            // The rig is instantiated in the callback that Duel runs before its first engine step,
            // so it is already in the scene when that step runs.
            var (p, b) = Duel(rb, 20, () => rig = Object.Instantiate(Resources.Load<GameObject>("Prefabs/CameraRig")).transform);
            Transform pivot = rig.Find("Pivot"), cam = Camera.main.transform, head = GameObject.FindGameObjectWithTag("Player").transform;
            Engine.Run(2);
            Assert.True(Vector3.Distance(rig.position, head.position) < 0.01f);
            Assert.Equal(rig.Find("Pivot/Exterior").localPosition, cam.localPosition);

            // Full horizontal input for half a second must turn the rig's yaw into the 60 to 120
            // degree range.
            CrossPlatformInputManager.SetAxis("Horizontal", 1);
            Engine.Run(0.5f);
            CrossPlatformInputManager.SetAxis("Horizontal", 0);
            Assert.InRange(rig.eulerAngles.y, 60, 120);

            // A look target within 7: a fight offset 20 degrees aside; none: free again.
            b.ObjTransform.position = new Vector3(0, 0, 4);
            var user = p.ObjTransform.GetComponent<UserController>();
            user.LookTarget = b.ObjTransform;
            Engine.Run(1);
            // Assert.Equal with precision 1 compares the angles to one decimal place.
            Assert.Equal(20, Quaternion.Angle(pivot.localRotation, Quaternion.identity), 1);
            user.LookTarget = null;
            Engine.Run(1);
            Assert.Equal(0, Quaternion.Angle(pivot.localRotation, Quaternion.identity), 1);

            // A wall parallel to the rig, placed 2.5 behind it, must move the camera to the
            // Interior anchor within 0.1 s. At 1.5 behind it must use FaceView, and once the wall
            // is removed it returns to Exterior within 1.5 s.
            var wall = new GameObject("Wall");
            wall.AddComponent<BoxCollider>().size = new Vector3(10, 10, 0.2f);
            wall.transform.rotation = rig.rotation;
            wall.transform.position = rig.position - rig.forward * 2.5f;
            Engine.Run(0.1f);
            Assert.Equal(rig.Find("Pivot/Interior").localPosition, cam.localPosition);
            wall.transform.position = rig.position - rig.forward * 1.5f;
            Engine.Run(0.1f);
            Assert.Equal(rig.Find("Pivot/FaceView").localPosition, cam.localPosition);
            Object.Destroy(wall);
            Engine.Run(1.5f);
            Assert.Equal(rig.Find("Pivot/Exterior").localPosition, cam.localPosition);

            // The player kills: time slows to 0.15 for 0.3 s while the camera turns to the victim.
            user.LookTarget = b.ObjTransform;
            // Puts the enemy within reach of the player's swing.
            b.ObjTransform.position = new Vector3(1, 0, 1.3f);
            Engine.Run(1);
            // Health 1 means the next strike kills.
            rb.CurrentHealth = 1;
            var hips = b.Data.AnimatorTPC.GetBoneTransform(HumanBodyBones.Hips);
            p.Actions.Attacks.AnyAttack.StartAction(null);
            Engine.Run(0.5f);
            Assert.Equal(0.15f, Time.timeScale);
            Assert.False(pivot.GetComponent<CameraAutoOffseter>().enabled);
            // The angle between the camera's view and the victim's hips must shrink by more than 2
            // degrees over the next second, so the camera turns toward the body.
            float angle = Vector3.Angle(cam.forward, hips.position - cam.position);
            Engine.Run(1);
            Assert.True(Vector3.Angle(cam.forward, hips.position - cam.position) < angle - 2);
            // By this point the slow motion has ended, and the offsetter must be re-enabled along
            // with a time scale of 1.
            Engine.Run(1.2f);
            Assert.Equal(1, Time.timeScale);
            Assert.True(pivot.GetComponent<CameraAutoOffseter>().enabled);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void HitsBleedByDamagePaintFourTimesBlocksSparkAndAllOfItClears()
        {
            // The paint list is static and shared across tests, so it is emptied before any
            // counting.
            iRobi.UVPaint.Painted.Clear();
            Object.Instantiate(Resources.Load<GameObject>("Prefabs/Effects"));
            // The floor's top face is at y 0, where the blood decal must land.
            var floor = new GameObject("Floor").AddComponent<BoxCollider>();
            floor.size = new Vector3(20, 1, 20);
            floor.transform.position = new Vector3(0, -0.5f, 0);
            // b faces a from 1.2. c stands behind a at -1.2, also facing +z, with strength 30 so
            // that its hits bleed big.
            Human a = Body(Hc(10, 100, 1000), 0, 0), b = Body(Hc(10, 100, 1000), 1.2f, 180), c = Body(Hc(30, 100, 1000), -1.2f, 0);
            Engine.Run(0.1f);
            var sword = Weapon(a);
            a.Actions.Attacks.AnyAttack.StartAction(null);
            Engine.Run(0.55f);
            // A hit of 2 bleeds small at the hit point; the splash flies back onto the striker, the drops to the floor.
            var blood = Clones("BloodSmall").Single();
            Assert.Same(Spine(b), blood.parent);
            Assert.Equal(Spine(b).position, blood.position);
            Assert.Equal(1, Paints(b));
            Assert.Equal(1, Paints(sword));
            Assert.True(Paints(a) > 0);
            var decal = Clones("BloodDecal").Single();
            Assert.Same(floor.transform, decal.parent);
            Assert.Equal(0, decal.position.y, 3);
            var mesh = decal.GetComponent<MeshFilter>().mesh;
            Assert.NotNull(mesh);
            // The decal's forward must point straight down.
            Assert.Equal(0, Vector3.Angle(-Vector3.up, decal.forward), 1);

            c.Actions.Attacks.AnyAttack.StartAction(null);
            Engine.Run(0.5f);
            // c's strength-30 hit spawns BloodBig on a's spine. Two seconds later both kinds of
            // blood clone are gone.
            Assert.Same(Spine(a), Clones("BloodBig").Single().parent);
            Engine.Run(2);
            Assert.Empty(Clones("BloodSmall").Concat(Clones("BloodBig")));

            // Five more strikes, 1.1 s apart, would give six paint records after the first hit,
            // but the count on b and the sword stops at four.
            for (int i = 0; i < 5; i++)
            {
                a.Actions.Attacks.AnyAttack.StartAction(null);
                Engine.Run(1.1f);
            }
            Assert.Equal(4, Paints(b));
            Assert.Equal(4, Paints(sword));
            Engine.Run(1);

            // Strength 5 hits for 1 after 0.67 s, which the sword's block absorbs.
            ((HumanCharacter)RPGGOTransformsManager.GetRPGGO(a.ObjTransform)).MaxSterngth = 5;
            // b faces a (yaw 180), so its block counts.
            b.Actions.Attacks.BlockStart.StartAction(null);
            a.Actions.Attacks.AnyAttack.StartAction(null);
            Engine.Run(0.8f);
            Assert.Single(Clones("Sparks"));
            Assert.Empty(Clones("BloodSmall"));
            Engine.Run(0.5f);
            Assert.Empty(Clones("Sparks"));
            // Nine more seconds remove the decal and its mesh. A destroyed Unity object compares
            // equal to null only through Unity's overloaded ==, so the check uses == rather than
            // Assert.Null.
            Engine.Run(9);
            Assert.Empty(Clones("BloodDecal"));
            Assert.True(mesh == null);

            // Paint stays for 85 more seconds and is gone after 10 more. The per-object entry in
            // the count dictionary is removed along with it.
            Engine.Run(85);
            Assert.Equal(4, Paints(b));
            Engine.Run(10);
            Assert.Equal(0, Paints(b));
            Assert.Equal(0, Paints(sword));
            Assert.False(BloodUVPaintController.ObjectsPaintedCount.ContainsKey(b.ObjTransform.gameObject));
            Assert.Empty(Engine.Errors);
        }
    }
}

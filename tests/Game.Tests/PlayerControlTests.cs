/*
 * Checks player control through the same input paths the game reads: CrossPlatformInputManager
 * axes and buttons, and pointer events sent to the battle HUD's buttons. The player comes from a
 * spawn point and is then looked up through TPCStaticActionListner after a short run. The virtual
 * input state is static, so Dispose zeroes the axes and the jump button before the base reset,
 * which keeps it from leaking into the next test. The tests cover camera-relative movement,
 * jumping and walls, look-target choice and spacing, HUD button visibility and actions, and the
 * blinking undead period.
 */
using AdapterRPGtoTPC;
using DZ_RPG_Engine;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

namespace Game.Tests
{
    public class PlayerControlTests : GameTest
    {
        /// <summary>
        /// Spawns the player from a spawn point and runs 0.3 s so the static lookup returns it.
        /// </summary>
        static Human Player()
        {
            new GameObject("PlayerSpawn").AddComponent<PlayerSpawnPoint>();
            Engine.Run(0.3f);
            return TPCStaticActionListner.TPCHuman;
        }

        /// <summary>
        /// Sends pointer events straight to the button's handlers through ExecuteEvents, with no
        /// raycast or input module involved.
        /// </summary>
        static void Down(GameObject go) { ExecuteEvents.Execute(go, new PointerEventData(null), ExecuteEvents.pointerDownHandler); }
        static void Up(GameObject go) { ExecuteEvents.Execute(go, new PointerEventData(null), ExecuteEvents.pointerUpHandler); }
        static void Click(GameObject go) { ExecuteEvents.Execute(go, new PointerEventData(null), ExecuteEvents.pointerClickHandler); }

        static void ZeroInput()
        {
            CrossPlatformInputManager.SetAxis("Horizontal", 0);
            CrossPlatformInputManager.SetAxis("Vertical", 0);
            CrossPlatformInputManager.SetButtonUp("Jump");
        }

        public override void Dispose() { ZeroInput(); base.Dispose(); }

        [Fact]
        public void StickMovesTowardTheCameraViewJumpHopsAndAWallStops()
        {
            // A bare camera with only the turner, so its rotation comes from input alone.
            var cam = new GameObject("Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            cam.AddComponent<CameraTurner>();
            var body = Player().ObjTransform;
            CrossPlatformInputManager.SetAxis("Horizontal", 1); // turns the camera 180 deg/s
            Engine.Run(0.5f);
            CrossPlatformInputManager.SetAxis("Horizontal", 0);
            // Half a second at 180 degrees a second gives 90, which is checked within 85 to 95.
            Assert.InRange(cam.transform.eulerAngles.y, 85, 95);

            CrossPlatformInputManager.SetButtonDown("Jump");
            Engine.Run(0.25f);
            Assert.True(body.position.y > 0.2f);
            CrossPlatformInputManager.SetButtonUp("Jump");
            Engine.Run(0.5f);
            Assert.Equal(0, body.position.y, 2);

            // Forward input follows the camera's view, which now points along +x after the 90
            // degree turn.
            CrossPlatformInputManager.SetAxis("Vertical", 1);
            Engine.Run(2);
            Assert.True(Vector3.Angle(body.forward, Vector3.right) < 5);
            Assert.True(body.position.x > 2);

            // The wall is 1 thick and centred 5.4 ahead, so its near face is 4.9 ahead.
            var wall = new GameObject("Wall").AddComponent<BoxCollider>();
            wall.size = new Vector3(1, 4, 20);
            wall.transform.position = body.position + new Vector3(5.4f, 0, 0);
            float x0 = body.position.x;
            Engine.Run(1);
            Assert.InRange(body.position.x - x0, 1.2f, 1.6f); // 0.7 squared: 1.47 a second
            // After three more seconds the body has stopped, 1.3 to 1.5 short of the wall's near
            // face (centre minus half of its width of 1).
            Engine.Run(3);
            float x1 = body.position.x;
            Engine.Run(1);
            Assert.Equal(x1, body.position.x, 3);
            Assert.InRange(wall.transform.position.x - 0.5f - x1, 1.3f, 1.5f);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void LookTargetIsTheNearEnemyStickDodgesKeepingDistanceWithinReach()
        {
            var controls = Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/BattleHUD")).transform.Find("Controls");
            var block = controls.Find("BlockBtn").gameObject;
            block.GetComponent<TPC_Controller.UI.ButtonBlock>().enabled = false; // BtnBlockOnDown alone
            var player = Player();
            var user = player.ObjTransform.GetComponent<UserController>();
            // An enemy at 9 is never picked as the look target, but one at 5 is.
            var far = Enemy(9);
            Engine.Run(1.5f);
            Assert.Null(user.LookTarget);

            var near = Enemy(5);
            Engine.Run(1.5f);
            Assert.Same(near.ObjTransform, user.LookTarget);
            Engine.Run(2);
            // The player keeps 1.3 to 2.3 from its look target.
            float dist = Vector3.Distance(player.ObjTransform.position, near.ObjTransform.position);
            Assert.InRange(dist, 1.3f, 2.3f);
            // A block press and a block release each take effect on the next single step.
            Down(block);
            Engine.Step();
            Assert.Contains(player.ActiveInteractions, i => i is BlockInteraction);
            Up(block);
            Engine.Step();
            Assert.DoesNotContain(player.ActiveInteractions, i => i is BlockInteraction);

            // A short sideways push dodges toward +x. Three seconds later the target is ahead
            // again, at the kept distance.
            CrossPlatformInputManager.SetAxis("Horizontal", 1);
            Engine.Run(0.1f);
            CrossPlatformInputManager.SetAxis("Horizontal", 0);
            Assert.True(player.ObjTransform.position.x > 0.3f);
            Engine.Run(3);
            Assert.InRange(player.ObjTransform.InverseTransformPoint(near.ObjTransform.position).z, 1.3f, 2.3f);

            // A tap of the attack button from the far edge of the kept distance reaches.
            var nearHc = (HumanCharacter)RPGGOTransformsManager.GetRPGGO(near.ObjTransform);
            // 2.29 sits just inside the 2.3 upper bound of the kept distance checked above.
            player.ObjTransform.position = near.ObjTransform.position - player.ObjTransform.forward * 2.29f;
            Down(controls.Find("AttackBtn").gameObject);
            Up(controls.Find("AttackBtn").gameObject);
            Engine.Run(1);
            Assert.True(nearHc.CurrentHealth < nearHc.MaxHealth);

            nearHc.CurrentHealth = 0;
            Engine.Run(0.1f);
            Assert.Same(far.ObjTransform, user.LookTarget); // the dead one dropped, the nearest living one picked

            // A back dodge while far from the remaining enemy clears the look target, and no
            // target is picked again within 1.5 s.
            CrossPlatformInputManager.SetAxis("Vertical", -1); // a back dodge from afar
            Engine.Run(0.05f);
            CrossPlatformInputManager.SetAxis("Vertical", 0);
            Engine.Run(0.6f);
            Assert.Null(user.LookTarget);
            Engine.Run(1.5f);
            Assert.Null(user.LookTarget);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TouchButtonsShowWhileTheirActionExistsAndAct()
        {
            var hud = Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/BattleHUD"));
            GameObject Btn(string name) => hud.transform.Find("Controls/" + name).gameObject;
            // A button with children shows through its Active child; any other shows through its
            // Image being enabled.
            bool Shown(string name) => Btn(name).transform.childCount > 0 ? Btn(name).transform.Find("Active").gameObject.activeSelf : Btn(name).GetComponent<UnityEngine.UI.Image>().enabled;
            string[] all = { "AttackBtn", "BlockBtn", "Dodge_right", "Dodge_left", "Dodge_back", "Dodge_forward", "AttackLeft", "AttackRight", "AttackForward" };
            // Before the player exists no button shows, and pressing attack must leave no engine
            // error.
            Engine.Step();
            Assert.DoesNotContain(all, Shown);
            Down(Btn("AttackBtn"));
            Up(Btn("AttackBtn"));

            var player = Player();
            var body = player.ObjTransform;
            Assert.All(all, n => Assert.True(Shown(n), n));

            // Holding attack for 0.3 s starts preparing, and the release turns it into an attack
            // on the next step.
            Down(Btn("AttackBtn"));
            Engine.Run(0.3f);
            Assert.Contains(player.ActiveInteractions, i => i is AttackPreperingInteraction);
            Up(Btn("AttackBtn"));
            Engine.Step();
            Assert.Contains(player.ActiveInteractions, i => i is AttackInteraction);
            Engine.Run(1.5f);

            Down(Btn("BlockBtn"));
            Engine.Run(0.2f);
            Assert.Contains(player.ActiveInteractions, i => i is BlockInteraction && i.SubmessiveObject is MeleeWeapon);
            Up(Btn("BlockBtn"));
            Engine.Run(0.2f);
            Assert.DoesNotContain(player.ActiveInteractions, i => i is BlockInteraction && i.SubmessiveObject is MeleeWeapon);

            var start = body.position;
            // A left dodge click must move the body 1.5 to 2.5 along its own left.
            Click(Btn("Dodge_left"));
            Engine.Run(0.5f);
            Assert.InRange(Vector3.Dot(body.position - start, -body.right), 1.5f, 2.5f);

            Click(Btn("AttackLeft"));
            Engine.Step();
            Assert.Contains(player.ActiveInteractions, i => i is AttackInteraction && ((AttackInteraction)i).AttackType == TPCActionAttack.AttackTypes.toLeft);
            Engine.Run(1.5f);

            ((HumanCharacter)RPGGOTransformsManager.GetRPGGO(body)).CurrentHealth = 0; // dead at the next stats tick
            Engine.Run(1.1f);
            // Once the player is dead, every button is hidden again.
            Assert.DoesNotContain(all, Shown);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void RevivedBodyBlinksAndIgnoresDamageWhileUndead()
        {
            var player = Player();
            var hc = (HumanCharacter)RPGGOTransformsManager.GetRPGGO(player.ObjTransform);
            var renderer = player.ObjTransform.GetComponent<Renderer>();
            var enemy = Enemy(1.2f);
            Engine.Run(0.1f);
            // The undead period lasts 3 s from here.
            player.ObjTransform.GetComponent<HumanAdapter>().UndeadDelay = 3;
            int switches = 0;
            bool last = renderer.enabled;
            // Sixty single steps count renderer toggles; four or more mean the body blinks.
            for (int i = 0; i < 60; i++) { Engine.Step(); if (renderer.enabled != last) { switches++; last = renderer.enabled; } }
            Assert.True(switches >= 4);

            // A hit inside the undead period leaves health full.
            enemy.Actions.Attacks.AnyAttack.StartAction(null);
            Engine.Run(1);
            Assert.Equal(hc.MaxHealth, hc.CurrentHealth);

            // Once the period is over, the renderer stays on and the next hit does damage.
            Engine.Run(3);
            Assert.True(renderer.enabled);
            enemy.Actions.Attacks.AnyAttack.StartAction(null);
            Engine.Run(1);
            Assert.True(hc.CurrentHealth < hc.MaxHealth);
            Assert.Empty(Engine.Errors);
        }
    }
}

/*
 * Runs the player, camera, input, inventory and shooting of the round scene against mocked
 * scenario, swarm and path managers, built only on a test's first LoadRound and kept in fields.
 * The scenario mock supplies a persistent start point at (0, 0, -1), the gameplay-events
 * substitute whose calls the tests check, and weapons 0 and 1. Shots and blasts reach the swarm
 * substitute as TransmitHit calls. Each LoadRound reloads RoundMainT1_1 and adds a 40 by 40 ground
 * collider, so a test can reload partway through. Timing checks rely on real waits.
 */
using System.Collections;
using System.Linq;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Round.Input.AdditionalComponents;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Concept.Round.Inventory.UsableItems;
using Brarorix.Concept.Round.Path;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Round
{
    /// <summary>
    /// The player, its camera, input, inventory and shooting in a round scene as the host composes
    /// it. The scenario, which hands the player its start and weapons, the swarm, which takes the
    /// hits, and the path map are other parts of the round: mocks.
    /// </summary>
    public class PlayerJobTests : JobTest
    {
        /// <summary>
        /// Event sink, checked with Received; made by the first LoadRound of a test.
        /// </summary>
        private IGameplayEvents events;
        /// <summary>
        /// Hit sink; TransmitHit calls on it stand for damage dealt to enemies.
        /// </summary>
        private ISwarmManager swarm;
        /// <summary>
        /// The start point the scenario hands the player; it survives round loads.
        /// </summary>
        private Transform start;

        /// <summary>
        /// Loads a round, the first scene and the mocks first when they are not there yet.
        /// </summary>
        private IEnumerator LoadRound(System.Action<IGoodsManager> beforeRound = null)
        {
            // A null global context means the composition has not run yet, so the mocks are built
            // once here; later calls reuse them and only reload the round.
            if (GlobalContext.Instance == null)
            {
                yield return LoadComposed("InitScene");
                var weapons = Global<IWeaponManager>();
                start = new GameObject("Start").transform;
                start.position = new Vector3(0f, 0f, -1f);
                // Kept across scene loads, so the scenario mock always returns a live transform.
                Object.DontDestroyOnLoad(start.gameObject);
                var scenario = Substitute.For<IScenarioManager>();
                events = Substitute.For<IGameplayEvents>();
                swarm = Substitute.For<ISwarmManager>();
                scenario.GetEventsProcessor().Returns(events);
                scenario.GetPlayerStartTransform().Returns(start);
                // Weapons 0 and 1 with no upgrades, the pistol first.
                scenario.GetActualWeapons().Returns(new[] {weapons.GetWeapon(0, new int[0]), weapons.GetWeapon(1, new int[0])});
                Mocks.Add(scenario);
                Mocks.Add(swarm);
                Mocks.Add(Substitute.For<IPathManager>());
            }

            // Goods are changed before the round loads, so the round reads the new values as it
            // starts.
            beforeRound?.Invoke(Global<IGoodsManager>());
            yield return Load("RoundMainT1_1");
            // A ground under the start, with its top face at y = -0.05, just below the start
            // height of 0.
            var ground = Add<BoxCollider>();
            ground.size = new Vector3(40f, 1f, 40f);
            ground.transform.position = new Vector3(0f, -0.55f, 0f);
        }

        [TearDown]
        public void ResetTimeScale()
        {
            // Adrenalin halves the time scale; resetting it here stops a failed test from slowing
            // the tests after it.
            Time.timeScale = 1f;
        }

        private static GameObject PlayerModel()
        {
            // The player model is found through its IKReceiver component.
            return Object.FindObjectOfType<IKReceiver>().gameObject;
        }

        [UnityTest]
        public IEnumerator R3_the_player_spawns_with_the_weapon_is_hit_healed_and_killed_into_a_ragdoll()
        {
            yield return LoadRound();
            var player = Scene<IPlayerManager>();
            var model = PlayerModel();
            Assert.That(model.transform.position, Is.EqualTo(start.position));
            var weapon = Scene<IInventoryManager>().GetCurrentWeaponConfig();
            Assert.That(weapon.NameKey, Is.EqualTo("Weapon_Pistol"));
            // Exactly one copy of the pistol's model, matched by name prefix, sits under the
            // player model.
            Assert.That(Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith(weapon.GameModel.name) && t.IsChildOf(model.transform)), Is.EqualTo(1));

            var changes = 0;
            // Counts HP change events from this point on.
            player.AddListener(new PlayerHPChangedEvent(), e => changes++);
            player.HitPlayer(30f, Vector3.zero);
            // 100 HP minus 30 leaves 70, and a heal of 50 then stops at 100.
            Assert.That(player.GetCurrentPlayerHP(), Is.EqualTo(70f));
            player.HealPlayer(50f);
            Assert.That(player.GetCurrentPlayerHP(), Is.EqualTo(100f));
            // While invincible, a 500 hit changes nothing and raises no event, so changes ends at
            // 3: the hit, the heal and the death.
            player.SetInvincible(true);
            player.HitPlayer(500f, Vector3.zero);
            Assert.That(player.IsPlayerAlive(), Is.True);
            player.SetInvincible(false);
            player.HitPlayer(500f, Vector3.zero);
            Assert.That(player.GetCurrentPlayerHP(), Is.EqualTo(0f));
            // After death the player is neither alive nor able to shoot; the model hides and a
            // ragdoll appears at the start point.
            Assert.That(player.IsPlayerAlive() || player.AvaibleToShoot(), Is.False);
            Assert.That(changes, Is.EqualTo(3));
            events.Received().PlayerHPChanged(70f);
            events.Received(1).PlayerDie();
            Assert.That(model.activeSelf, Is.False);
            Assert.That(GameObject.Find("ragdollPrefab(Clone)").transform.position, Is.EqualTo(start.position));
        }

        [UnityTest]
        public IEnumerator R2_weapons_cycle_an_empty_clip_reloads_and_consumables_are_used_from_their_slots_with_cooldown_and_stock()
        {
            // Two health packs in consumable slot 0 and one ammo bag in slot 1, set before the
            // round reads them.
            yield return LoadRound(goods =>
            {
                goods.HealthPacks = 2;
                goods.AmmoBags = 1;
                goods.ChangeEquipedConsumable(GoodsType.HealthPacks, 0);
                goods.ChangeEquipedConsumable(GoodsType.AmmoBag, 1);
            });
            var inventory = Scene<IInventoryManager>();
            var input = Scene<IInputManager>();
            // Each change moves to the next weapon and wraps around: pistol, revolver, pistol.
            input.RaiseLogicalInputEvent(InputType.ChangeWeapon, true);
            Assert.That(inventory.GetCurrentWeaponConfig().NameKey, Is.EqualTo("Weapon_Revolver"));
            input.RaiseLogicalInputEvent(InputType.ChangeWeapon, true);
            var pistol = inventory.GetCurrentWeaponConfig();
            Assert.That(pistol.NameKey, Is.EqualTo("Weapon_Pistol"));
            // Twelve shots empty the pistol's clip.
            for (var i = 0; i < 12; i++)
            {
                inventory.DecreaseAmmo();
            }

            // An empty clip starts the reload, 1 / ReloadSpeed (1.5) seconds long.
            Assert.That(inventory.AvaibleToShoot(), Is.False);
            // The reload lasts about 0.667 s: not done at 0.6 s, done at 0.7 s. It moves 12 rounds
            // from the 60 carried into the clip, leaving 48.
            yield return new WaitForSeconds(0.6f);
            Assert.That(pistol.CartrigeAmmo, Is.EqualTo(0));
            yield return new WaitForSeconds(0.1f);
            Assert.That(pistol.CartrigeAmmo + " " + pistol.CarriedAmmo, Is.EqualTo("12 48"));
            Assert.That(inventory.AvaibleToShoot(), Is.True);

            var player = Scene<IPlayerManager>();
            var goods = Global<IGoodsManager>();
            // 60 damage leaves 40 HP, and a health pack adds 50 for 90. Stock drops to 1, and the
            // slot's cooldown end is set to a future tick count.
            player.HitPlayer(60f, Vector3.zero);
            input.RaiseLogicalInputEvent(InputType.UseConsumableSlotOne, true);
            Assert.That(player.GetCurrentPlayerHP() + " " + goods.HealthPacks, Is.EqualTo("90 1"));
            Assert.That(inventory.GetEquipedItemColldownEnd(0), Is.GreaterThan(System.DateTime.Now.Ticks));
            player.HitPlayer(60f, Vector3.zero);
            // During the cooldown a second use does nothing: 90 - 60 = 30 HP, and one pack is
            // left.
            input.RaiseLogicalInputEvent(InputType.UseConsumableSlotOne, true);
            Assert.That(player.GetCurrentPlayerHP() + " " + goods.HealthPacks, Is.EqualTo("30 1"));
            // The ammo bag adds 100 carried rounds to the current pistol, 48 to 148, and uses up
            // the bag.
            input.RaiseLogicalInputEvent(InputType.UseConsumableSlotTwo, true);
            Assert.That(pistol.CarriedAmmo + " " + goods.AmmoBags, Is.EqualTo("148 0"));

            // A pack with its one weapon between two empty slots keeps that weapon on a change.
            Scene<IScenarioManager>().GetActualWeapons().Returns(new[] {null, pistol, null});
            // The second LoadRound finds the context in place and only reloads the round, which
            // reads the new weapon array from the same scenario mock.
            yield return LoadRound();
            Scene<IInputManager>().RaiseLogicalInputEvent(InputType.ChangeWeapon, true);
            Assert.That(Scene<IInventoryManager>().GetCurrentWeaponConfig(), Is.SameAs(pistol));
        }

        [UnityTest]
        public IEnumerator A_grenade_slot_does_nothing_without_stock_and_a_thrown_grenade_hits_what_lies_in_its_range()
        {
            yield return LoadRound(g =>
            {
                // The slot holds grenades but the stock is 0, so using slot 0 leaves its cooldown
                // end at -1 because nothing was used.
                g.Grenades = 0;
                g.ChangeEquipedConsumable(GoodsType.Grenades, 0);
            });
            var inventory = Scene<IInventoryManager>();
            var enemy = Add<SwarmHittable>();
            enemy.gameObject.AddComponent<SphereCollider>();
            // A hittable target with a sphere collider at z = 10.
            enemy.transform.position = new Vector3(0f, 0f, 10f);
            Scene<IInputManager>().RaiseLogicalInputEvent(InputType.UseConsumableSlotOne, true);
            Assert.That(inventory.GetEquipedItemColldownEnd(0), Is.EqualTo(-1));
            Global<IGoodsManager>().Grenades = 1;
            Scene<IInputManager>().RaiseLogicalInputEvent(InputType.UseConsumableSlotOne, true);
            // 0.25 s after the throw the grenade is active. 1.5 s later it has gone off, hit the
            // enemy once for 300 and deactivated.
            yield return new WaitForSeconds(0.25f);
            var grenade = Object.FindObjectOfType<GrenadeInstance>();
            Assert.That(grenade.gameObject.activeSelf, Is.True);
            yield return new WaitForSeconds(1.5f);
            swarm.Received(1).TransmitHit(enemy, 300f, Arg.Any<Vector3>());
            Assert.That(grenade.gameObject.activeSelf, Is.False);
        }

        [UnityTest]
        public IEnumerator Quad_damage_and_adrenalin_wear_off_after_their_time()
        {
            yield return LoadRound();
            var shoot = Scene<IShootManager>();
            // Cast to the concrete manager to reach UseBonus.
            var inventoryManager = (InventoryManager) Scene<IInventoryManager>();
            inventoryManager.UseBonus(GoodsType.QuadDamage);
            Assert.That(shoot.GetDamageMultiplier(), Is.EqualTo(4f));
            inventoryManager.UseBonus(GoodsType.Adrenalin);
            Assert.That(Time.timeScale, Is.EqualTo(0.5f));
            // WaitForSeconds counts scaled time, so at 0.5 this wait takes about 1.1 real seconds,
            // and by its end adrenalin has worn off.
            yield return new WaitForSeconds(0.55f);
            Assert.That(Time.timeScale, Is.EqualTo(1f));
            // After ten more seconds at normal scale, quad damage has ended and the multiplier is
            // back to 1.
            yield return new WaitForSeconds(10f);
            Assert.That(shoot.GetDamageMultiplier(), Is.EqualTo(1f));
        }

        [UnityTest]
        public IEnumerator R4_a_shot_on_the_button_hits_what_is_in_front_of_the_camera_at_the_fire_rate_never_through_a_wall_nor_while_reloading()
        {
            yield return LoadRound();
            var enemy = Add<SwarmHittable>();
            // A 4 by 4 target at z = 10, in front of the camera.
            enemy.gameObject.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 1f);
            enemy.transform.position = new Vector3(0f, 0f, 10f);
            yield return new WaitForSeconds(2f);
            var button = Object.FindObjectOfType<InputButton>();
            var press = new PointerEventData();
            var hits = 0;
            var damage = 0f;
            // Counts hits on the enemy and keeps the damage of the latest one.
            swarm.When(s => s.TransmitHit(enemy, Arg.Any<float>(), Arg.Any<Vector3>())).Do(call =>
            {
                hits++;
                damage = (float) call[1];
            });
            button.OnPointerDown(press);
            // A press fires one shot at once.
            Assert.That(hits, Is.EqualTo(1));
            // The pistol's damage of 25, halved 50 units away, is 25 * 50 / 60.5 10.5 units from the muzzle.
            Assert.That(damage, Is.EqualTo(20.66f).Within(0.01f));
            // Held for a second, at the pistol's fire rate of 3.
            yield return new WaitForSeconds(1.1f);
            button.OnPointerUp(press);
            Assert.That(hits, Is.EqualTo(4));

            // A wall at z = 5 between the camera and the enemy. The shot through it spends a
            // round, 8 to 7 of the 12, but lands no hit.
            var wall = Add<BoxCollider>();
            wall.size = new Vector3(4f, 4f, 0.5f);
            wall.transform.position = new Vector3(0f, 0f, 5f);
            yield return new WaitForSeconds(0.5f);
            button.OnPointerDown(press);
            button.OnPointerUp(press);
            Assert.That(hits, Is.EqualTo(4));
            Assert.That(Scene<IInventoryManager>().GetCurrentWeaponConfig().CartrigeAmmo, Is.EqualTo(7));
            Object.DestroyImmediate(wall.gameObject);

            // Emptying the last 7 rounds leaves the clip at 0. The held press lands nothing 1.0 s
            // after that, then one hit by 1.2 s.
            for (var i = 0; i < 7; i++)
            {
                Scene<IInventoryManager>().DecreaseAmmo();
            }

            yield return new WaitForSeconds(0.5f);
            button.OnPointerDown(press);
            yield return new WaitForSeconds(0.5f);
            Assert.That(hits, Is.EqualTo(4));
            yield return new WaitForSeconds(0.2f);
            button.OnPointerUp(press);
            Assert.That(hits, Is.EqualTo(5));
        }

        [UnityTest]
        public IEnumerator R10_the_camera_follows_the_player_on_its_route_switches_modes_orbits_on_input_and_stays_before_a_wall()
        {
            yield return LoadRound();
            var camera = Scene<ICameraManager>().GetMainCamera().transform;
            var model = PlayerModel().transform;
            yield return new WaitForSeconds(1f);
            // Both route points are created by Add and then given their positions, 6 units forward
            // and then 6 to the right.
            Scene<IPlayerManager>().MoveOnRoute(new[] {Add<Transform>(), Add<Transform>()});
            // The two route points are found by their name, Transform.
            var route = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Transform").ToArray();
            route[0].position = new Vector3(0f, 0f, 6f);
            route[1].position = new Vector3(6f, 0f, 6f);
            // 420 frames for the walk, checking on every frame that the camera trails within 1.5
            // units of (0, 2, -5) from the model.
            for (var frame = 0; frame < 420; frame++)
            {
                yield return null;
                // Behind the player, a little behind its place as the basic mode catches up.
                Assert.That(Vector3.Distance(camera.position, model.position + new Vector3(0f, 2f, -5f)), Is.LessThan(1.5f));
            }

            events.Received(1).PlayerReachedFinalRoutePoint();
            Assert.That(model.position, Is.EqualTo(route[1].position));
            // Once the player stops, the basic mode settles on exactly that offset.
            Assert.That(Vector3.Distance(camera.position, model.position + new Vector3(0f, 2f, -5f)), Is.LessThan(0.01f));

            var cameraManager = Scene<ICameraManager>();
            // Hard follow snaps to (0.5, 1.8, -3) from the model within one frame.
            cameraManager.SetMode(CameraBehaviourNames.HardFollowName);
            yield return null;
            Assert.That(Vector3.Distance(camera.position, model.position + new Vector3(0.5f, 1.8f, -3f)), Is.LessThan(1e-4f));

            var wall = Add<BoxCollider>();
            wall.size = new Vector3(4f, 4f, 0.4f);
            // A wall 2 units behind the model, between it and the camera. The camera stays on the
            // player's side of the wall's near face, which lies 0.2 from its centre.
            wall.transform.position = model.position + new Vector3(0f, 1f, -2f);
            yield return null;
            Assert.That(camera.position.z, Is.GreaterThan(wall.transform.position.z + 0.2f));
            Object.DestroyImmediate(wall.gameObject);

            cameraManager.SetMode(CameraBehaviourNames.ControllableOrbitCameraName);
            var input = Scene<IInputManager>();
            // Sensitivity 1, so the orbit speed is not scaled.
            input.SetSensivity(1f);
            yield return null;
            // Offsets are measured from a pivot 1.5 above the model, and only their horizontal
            // parts enter the angle.
            var before = camera.position - model.position - Vector3.up * 1.5f;
            input.RaiseInputEvent(InputType.Horizontal, 1f);
            yield return new WaitForSeconds(0.75f);
            input.RaiseInputEvent(InputType.Horizontal, 0f);
            var after = camera.position - model.position - Vector3.up * 1.5f;
            // 120 degrees a second at full input, for three quarters of a second.
            Assert.That(Vector3.Angle(new Vector3(before.x, 0f, before.z), new Vector3(after.x, 0f, after.z)), Is.EqualTo(90f).Within(3f));
            // The orbit keeps a radius of 6 from the pivot.
            Assert.That(after.magnitude, Is.EqualTo(6f).Within(0.01f));
        }

        [UnityTest]
        public IEnumerator R1_the_touch_pad_and_the_joystick_reach_their_subscribers_scaled_by_the_sensitivity_kept_after_a_restart()
        {
            yield return LoadRound();
            var input = Scene<IInputManager>();
            // Half sensitivity; the same value is checked again after a round reload.
            input.SetSensivity(0.5f);
            float look = 0f, move = 0f;
            input.SubscribeToInputEvent(InputType.Horizontal, value => look = value);
            input.SubscribeToInputEvent(InputType.HorizontalMove, value => move = value);
            var pad = Object.FindObjectOfType<InputTouchPad>();
            // The first OnDrag sets the start point, and the move to x = 292, 192 pixels on, is
            // read on the next frame.
            var drag = new PointerEventData {position = new Vector2(100f, 100f)};
            pad.OnDrag(drag);
            drag.position = new Vector2(292f, 100f);
            yield return null;
            // A drag of a tenth of the screen's long side to the right turns the look left.
            Assert.That(look, Is.EqualTo(-0.05f).Within(1e-5f));
            pad.OnEndDrag(drag);
            // Ending the drag drops the look value back to 0.
            Assert.That(look, Is.EqualTo(0f));

            // The stick is normalised already: the global sensitivity does not scale it.
            var stick = Object.FindObjectOfType<InputJoyStick>();
            stick.OnPointerDown(new PointerEventData {position = new Vector2(stick.transform.position.x + 50f, stick.transform.position.y)});
            // A press 50 pixels right of the stick's centre gives a move of 0.5.
            Assert.That(move, Is.EqualTo(0.5f).Within(1e-5f));
            stick.OnPointerUp(new PointerEventData());

            // With standalone inputs on, touch pad drags no longer change the look value.
            Scene<StandaloneInputsManager>().ChangeUseStandaloneInputsStatus(true);
            pad.OnDrag(drag);
            drag.position = new Vector2(100f, 100f);
            yield return null;
            Assert.That(look, Is.EqualTo(0f));

            yield return LoadRound();
            // Sensitivity 0.5 survives a round reload. After 0 is set and everything is destroyed,
            // it comes back as 0.05.
            Assert.That(Scene<IInputManager>().GetSensivity(), Is.EqualTo(0.5f));
            Scene<IInputManager>().SetSensivity(0f);
            DestroyEverything();
            yield return LoadRound();
            Assert.That(Scene<IInputManager>().GetSensivity(), Is.EqualTo(0.05f));
        }
    }
}

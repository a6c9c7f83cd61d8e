/*
 * Checks the round's enemies, path map, pedestrians, environment objects and boss on a 40 by 40
 * ground box built in the test. The player and scenario managers, and in some tests the pickup or
 * shoot manager, are substitutes that record hits and events. LoadRound runs at the start of each
 * test: it creates the substitutes, adds them to Mocks before the scenes load, and adds the
 * ground. Tests then drive managers taken from the scene and wait frames or seconds, asserting
 * positions, counts and received calls. Area and EnvironmentObject build location pieces the way
 * the editor would, and Area writes private fields through Set.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Boss;
using Brarorix.Concept.Round.Environment;
using Brarorix.Concept.Round.Path;
using Brarorix.Concept.Round.Pedestrians;
using Brarorix.Concept.Round.PickUp;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Example;
using Brarorix.Injectro.Core;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Round
{
    /// <summary>
    /// The round's enemies, pedestrians, environment and boss in a round scene as the host composes
    /// it, on a location built here. The player and the scenario, other parts of the round, are
    /// mocks.
    /// </summary>
    public class SwarmJobTests : JobTest
    {
        private IPlayerManager player;
        private IScenarioManager scenario;
        /// <summary>
        /// Made anew by each LoadRound; events is what the scenario returns from
        /// GetEventsProcessor, so kill, headshot and boss events arrive here.
        /// </summary>
        private IGameplayEvents events;

        private IEnumerator LoadRound()
        {
            player = Substitute.For<IPlayerManager>();
            scenario = Substitute.For<IScenarioManager>();
            events = Substitute.For<IGameplayEvents>();
            scenario.GetEventsProcessor().Returns(events);
            // The round's player manager, beside the mocked one, takes its model to the start.
            scenario.GetPlayerStartTransform().Returns(new GameObject("Start").transform);
            // One default WeaponConfig is the only weapon the scenario hands out.
            scenario.GetActualWeapons().Returns(new[] {new WeaponConfig()});
            Mocks.Add(player);
            Mocks.Add(scenario);
            yield return LoadComposed("InitScene");
            yield return Load("RoundMainT1_1");
            var ground = Add<BoxCollider>();
            // The box is 1 unit thick and centred at -0.5, so its top face lies at height 0.
            ground.size = new Vector3(40f, 1f, 40f);
            ground.transform.position = new Vector3(0f, -0.5f, 0f);
        }

        [UnityTest]
        public IEnumerator R5_a_wave_walks_the_path_map_around_a_wall_to_the_target_hits_the_player_and_each_death_counts_once()
        {
            yield return LoadRound();
            var wall = Add<BoxCollider>();
            // The wall is on layer 8, 16 wide, 3 high and 1 deep, and sits across the origin
            // between the spawn at z -10 and the target at z 10.
            wall.gameObject.layer = 8;
            wall.size = new Vector3(16f, 3f, 1f);
            wall.transform.position = new Vector3(0f, 1.5f, 0f);
            var target = new Vector3(0f, 0f, 10f);
            scenario.GetEnemyTargetPosition().Returns(target);
            var path = Scene<IPathManager>();
            // A grid of 40 by 40 cells, 1 unit each, from (-20, 0, -20) covers the ground; it is
            // saved, loaded back by name and rebuilt toward the target, and the rebuild's callback
            // ends the wait.
            path.SaveMapWithName("R5Map", path.GenerateMap(new Vector3(-20f, 0f, -20f), 40, 40, 1f));
            var rebuilt = false;
            path.LoadMapAsync("R5Map", () => path.RebuildMapAsync(target, () => rebuilt = true));
            while (!rebuilt)
            {
                yield return null;
            }

            // The map file saved under Resources is deleted once the map is loaded back.
            File.Delete(Path.Combine(Application.dataPath, "Resources", "R5Map.json"));
            var swarm = Scene<ISwarmManager>();
            swarm.SpawnEnemy("BaseEnemy", new Vector3(0f, 0f, -10f), Quaternion.identity, 5);
            var enemies = Object.FindObjectsOfType<BonesHelper>();
            Assert.That(enemies.Length, Is.EqualTo(5));
            // Up to 2400 frames for all five to come within 1.6 of the target; on each frame no
            // enemy may be inside the wall's footprint, where |x| < 8 and |z| < 0.5.
            for (var frame = 0; frame < 2400 && enemies.Any(e => Vector3.Distance(e.transform.position, target) > 1.6f); frame++)
            {
                Assert.That(enemies.Any(e => Mathf.Abs(e.transform.position.x) < 8f && Mathf.Abs(e.transform.position.z) < 0.5f), Is.False);
                yield return null;
            }

            // GetEnemiesIDInRadius fills its out list with the enemies inside the radius; all five
            // must be there.
            swarm.GetEnemiesIDInRadius(target, 1.6f, out var arrived);
            Assert.That(arrived.Count, Is.EqualTo(5));
            yield return new WaitForSeconds(1.1f);
            // After 1.1 s at the target, the player has been hit for 10 at least once.
            player.Received().HitPlayer(10f, Arg.Any<Vector3>());

            var hittables = Object.FindObjectsOfType<SwarmHittable>();
            // Three rounds of 60 damage to every body hittable; each enemy's death must be
            // reported exactly once, five EnemyKilled calls in all, and no headshot, since only
            // Body parts are hit.
            for (var shot = 0; shot < 3; shot++)
            {
                foreach (var hittable in hittables.Where(h => h.HittableType == HittableType.Body))
                {
                    swarm.TransmitHit(hittable, 60f, hittable.transform.position);
                }
            }

            events.Received(5).EnemyKilled("BaseEnemy");
            events.DidNotReceive().HeadshotPerformed(Arg.Any<string>());
            swarm.GetEnemiesIDInRadius(target, 10f, out var living);
            Assert.That(living, Is.Empty);
            // 3.1 s after the deaths every enemy object is inactive.
            yield return new WaitForSeconds(3.1f);
            Assert.That(enemies.All(e => !e.gameObject.activeSelf), Is.True);
        }

        [UnityTest]
        public IEnumerator The_path_map_answers_with_its_old_directions_until_an_async_rebuild_is_done()
        {
            yield return LoadRound();
            var path = Scene<IPathManager>();
            path.LoadMap("LocationSceneAlpha");
            // After a synchronous rebuild toward +x, an async rebuild toward -x is started; until
            // its callback runs, directions still come from the old map, so the origin points
            // right.
            path.RebuildMapForTarget(new Vector3(20f, 0f, 0f));
            var rebuilt = false;
            path.RebuildMapAsync(new Vector3(-20f, 0f, 0f), () => rebuilt = true);
            Assert.That(path.GetDirection(Vector3.zero), Is.EqualTo(Vector3.right));
            while (!rebuilt)
            {
                yield return null;
            }

            Assert.That(path.GetDirection(Vector3.zero), Is.EqualTo(Vector3.left));
            // A point at x 60 lies outside the map, so its sector is -1 and its direction is zero.
            Assert.That(path.GetSector(new Vector3(60f, 0f, 0f)), Is.EqualTo(-1));
            Assert.That(path.GetDirection(new Vector3(60f, 0f, 0f)), Is.EqualTo(Vector3.zero));
        }

        [UnityTest]
        public IEnumerator Enemies_walk_around_a_dynamic_obstacle_in_their_way()
        {
            yield return LoadRound();
            var target = new Vector3(0f, 0f, 10f);
            scenario.GetEnemyTargetPosition().Returns(target);
            var swarm = Scene<ISwarmManager>();
            // A dynamic obstacle of radius 2 at the origin sits on the straight line from the
            // spawn to the target.
            swarm.AddDynamicObstacle(Vector3.zero, 2f);
            swarm.SpawnEnemy("BaseEnemy", new Vector3(0f, 0f, -10f), Quaternion.identity, 3);
            var enemies = Object.FindObjectsOfType<BonesHelper>();
            for (var frame = 0; frame < 1500 && enemies.Any(e => Vector3.Distance(e.transform.position, target) > 1.6f); frame++)
            {
                // On every frame, the enemy nearest to the obstacle must stay at least 2 from its
                // centre.
                Assert.That(enemies.Min(e => Vector3.Distance(e.transform.position, Vector3.zero)), Is.GreaterThanOrEqualTo(2f));
                yield return null;
            }

            Assert.That(enemies.Max(e => Vector3.Distance(e.transform.position, target)), Is.LessThanOrEqualTo(1.6f));
        }

        [UnityTest]
        public IEnumerator Hits_hold_an_enemy_still_and_put_off_its_attack()
        {
            yield return LoadRound();
            scenario.GetEnemyTargetPosition().Returns(new Vector3(0f, 0f, 1f));
            var swarm = Scene<ISwarmManager>();
            swarm.SpawnEnemy("BaseEnemy", new Vector3(0f, 0f, -2f), Quaternion.identity, 1);
            var hittable = Object.FindObjectsOfType<SwarmHittable>().First();
            // A zero-damage hit every frame for 3 s of accumulated frame time, while the target is
            // 3 units ahead; the enemy must not move from its spawn and must not attack.
            for (var time = 0f; time < 3f; time += Time.deltaTime)
            {
                swarm.TransmitHit(hittable, 0f, hittable.transform.position);
                yield return null;
            }

            Assert.That(hittable.transform.position, Is.EqualTo(new Vector3(0f, 0f, -2f)));
            player.DidNotReceive().HitPlayer(Arg.Any<float>(), Arg.Any<Vector3>());
            // Left alone for 3 s more, it reaches the target and hits the player for 10.
            yield return new WaitForSeconds(3f);
            player.Received().HitPlayer(10f, Arg.Any<Vector3>());
        }

        [UnityTest]
        public IEnumerator R6_pedestrians_spawn_in_the_areas_near_the_player_walk_their_routes_and_die_dropping_their_pickups()
        {
            // The pickup substitute goes into Mocks before LoadRound loads the scenes.
            var pickUps = Substitute.For<IPickUpManager>();
            Mocks.Add(pickUps);
            yield return LoadRound();
            // The near area's route stays within x 3 to 7, and the far area is 500 units away;
            // only the near one may spawn.
            Area(new Vector3(3f, 0f, -4f), new Vector3(7f, 0f, 0f), new Vector3(3f, 0f, 4f));
            var far = Area(new Vector3(500f, 0f, 0f), new Vector3(500f, 0f, 10f));
            var pedestrians = Scene<IPedestrianManager>();
            pedestrians.Init();
            PedestrianHittable body = null;
            // Waits up to 1500 frames for a pedestrian's body hittable to appear.
            for (var frame = 0; frame < 1500 && body == null; frame++)
            {
                body = Object.FindObjectsOfType<PedestrianHittable>().FirstOrDefault(h => h.HittableType == HittableType.Body);
                yield return null;
            }

            // The body hittable's parent is the model that walks.
            var model = body.transform.parent;
            var start = model.position;
            // Its state is picked at random every few seconds, so it may stand a while first.
            for (var frame = 0; frame < 1500 && Vector3.Distance(model.position, start) < 1f; frame++)
            {
                // While the test waits for the model to walk 1 unit, it must stay within x 2 to 8,
                // around the near route.
                Assert.That(model.position.x, Is.InRange(2f, 8f));
                yield return null;
            }

            Assert.That(Vector3.Distance(model.position, start), Is.GreaterThanOrEqualTo(1f));
            // A hit of 1000 kills it: one EnemyKilled for Pedestrian, one drop of exactly one
            // small money pickup, and its collider disabled.
            pedestrians.TransmitHit(body, 1000f, body.transform.position);
            events.Received(1).EnemyKilled("Pedestrian");
            pickUps.Received(1).DropPickUp(Arg.Is<PickUpType[]>(drop => drop.SequenceEqual(new[] {PickUpType.MoneySmall})), Arg.Any<Vector3>());
            Assert.That(body.HittableCollider.enabled, Is.False);
            yield return new WaitForSeconds(3.1f);
            Assert.That(model.gameObject.activeSelf, Is.False);
            // The far area's Count is 0, as nobody spawned there.
            Assert.That(far.Count, Is.EqualTo(0));
        }

        [UnityTest]
        public IEnumerator R7_a_breakable_object_breaks_under_hits_and_a_detonating_one_damages_the_enemies_in_its_range()
        {
            var shoot = Substitute.For<IShootManager>();
            // The shoot substitute covers every layer and returns a damage multiplier of 2.
            shoot.GetShootLayerMask().Returns((LayerMask) ~0);
            shoot.GetDamageMultiplier().Returns(2f);
            Mocks.Add(shoot);
            yield return LoadRound();
            scenario.GetEnemyTargetPosition().Returns(new Vector3(0f, 0f, 30f));
            var crate = EnvironmentObject<BreakingEnvironmentObject>(new Vector3(-5f, 0f, 0f));
            crate.MaxHP = 50f;
            var barrel = EnvironmentObject<DetonateEnvironmentObject>(new Vector3(5f, 0f, 0f));
            barrel.MaxHP = 10f;
            barrel.ExplosionRadius = 4f;
            barrel.ExplosionDamage = 60f;
            // The location content lists both objects, and InitEnvironmentObjects is called after
            // that.
            Add<LocationContent>().EnvironmentObjects = new BaseEnvironmentObject[] {crate, barrel};
            var environment = Scene<IEnvironmentManager>();
            environment.InitEnvironmentObjects();
            var swarm = Scene<ISwarmManager>();
            swarm.SpawnEnemy("BaseEnemy", new Vector3(6f, 0f, 0f), Quaternion.identity, 1);
            swarm.SpawnEnemy("BaseEnemy", new Vector3(-15f, 0f, 0f), Quaternion.identity, 1);

            // Two hits of 30: the crate with 50 HP survives the first and breaks on the second, at
            // 60.
            environment.TransmitHit(crate, 30f, crate.transform.position);
            Assert.That(crate.gameObject.activeSelf, Is.True);
            environment.TransmitHit(crate, 30f, crate.transform.position);
            Assert.That(crate.gameObject.activeSelf, Is.False);
            // 10 damage ends the barrel's 10 HP; its blast of radius 4 and 60 damage kills the
            // enemy at x 6, one unit away, and leaves the one at x -15 alive.
            environment.TransmitHit(barrel, 10f, barrel.transform.position);
            Assert.That(barrel.gameObject.activeSelf, Is.False);
            events.Received(1).EnemyKilled("BaseEnemy");
            swarm.GetEnemiesIDInRadius(Vector3.zero, 100f, out var living);
            Assert.That(living.Count, Is.EqualTo(1));
            yield return null;
        }

        [UnityTest]
        public IEnumerator R8_the_boss_walks_its_route_attacks_reports_its_counted_actions_takes_hits_and_dies()
        {
            yield return LoadRound();
            player.GetCurrentPlayerPosition().Returns(new Vector3(0f, 0f, 10f));
            bool reached = false, finished = false;
            // Flags set when the substituted events receive the boss's route and action reports.
            events.When(e => e.BossReachedFinalRoutePoint()).Do(call => reached = true);
            events.When(e => e.BossFinishActions()).Do(call => finished = true);
            var bosses = Scene<IBossManager>();
            bosses.SpawnBoss((BaseBoss) SceneComposition.Prefab("SimpleBoss", typeof(BaseBoss)), Vector3.zero, Quaternion.identity);
            var point = new GameObject("RoutePoint").transform;
            point.position = new Vector3(0f, 0f, 8f);
            // A route of one point at z 8; the boss must end within 1 unit of it.
            bosses.MoveOnRoute(new[] {point});
            yield return Frames(600, () => reached);

            Assert.That(Vector3.Distance(bosses.GetBossPosition(), point.position), Is.LessThan(1f));
            // A melee attack with a count of 2; the player must then be hit exactly twice for 10
            // to 20 each.
            bosses.StartActionByID((int) SimpleBossActionTypes.MeleeAttak, 2);
            yield return Frames(600, () => finished);

            player.Received(2).HitPlayer(Arg.Is<float>(damage => damage >= 10f && damage <= 20f), Arg.Any<Vector3>());
            var hittable = Object.FindObjectsOfType<BossHittable>().Single();
            // The first hit of 600 does not kill, with no BossDie after 3.1 s; the second reports
            // BossDie once and deactivates the hittable.
            bosses.TransmitHit(hittable, 600f, hittable.transform.position);
            yield return new WaitForSeconds(3.1f);
            events.DidNotReceive().BossDie();
            bosses.TransmitHit(hittable, 600f, hittable.transform.position);
            yield return new WaitForSeconds(3.1f);
            events.Received(1).BossDie();
            Assert.That(hittable.gameObject.activeSelf, Is.False);
        }

        /// <summary>
        /// A pedestrian area of the location with its route, as the editor sets it up before it wakes.
        /// </summary>
        private static PedestriansArea Area(params Vector3[] route)
        {
            var gameObject = new GameObject("PedestriansArea");
            // The object stays inactive while its private fields are set, and only then is it
            // activated.
            gameObject.SetActive(false);
            var area = gameObject.AddComponent<PedestriansArea>();
            Set(area, "pedestrianNames", new[] {new PedestrianName {Pedestrian = "Pedestrian"}});
            Set(area, "routPoints", route.Select(position =>
            {
                var point = new GameObject("RoutePoint").transform;
                point.position = position;
                return point;
            }).ToArray());
            gameObject.SetActive(true);
            return area;
        }

        private static void Set(object target, string field, object value)
        {
            // Writes a private instance field by name; if no field has that name, GetField returns
            // null and this line throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        private static T EnvironmentObject<T>(Vector3 position) where T : BreakingEnvironmentObject
        {
            // The object gets a sphere collider and its position, and its hit and destroy effects
            // and sounds are named "Hit" and "Hit/BulletHit".
            var gameObject = new GameObject(typeof(T).Name, typeof(SphereCollider));
            gameObject.transform.position = position;
            var environmentObject = gameObject.AddComponent<T>();
            environmentObject.HitVisualEffect = environmentObject.DestroyVisualEffect = "Hit";
            environmentObject.HitSoundType = environmentObject.DestroySoundType = "Hit/BulletHit";
            return environmentObject;
        }
    }
}

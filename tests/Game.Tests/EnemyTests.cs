using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using Observer;
using SkyWar;
using SkyWar.Enemy;
using SpaceShooter.Player;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static Example.Build;

namespace Game.Tests
{
    /// <summary>
    /// Enemies and bosses on their controller, health, movement, attack and look.
    /// </summary>
    public class EnemyTests : EngineTest
    {
        private GameScene.Game game;
        /// <summary>
        /// These lists hold the ids of enemies reported dead or missed, in order. xUnit makes a new
        /// instance for each test, so they start empty every time.
        /// </summary>
        private readonly List<int> died = new List<int>(), missed = new List<int>();

        /// <summary>
        /// A stage whose plane neither fires nor can be hurt, with the deaths and misses counted.
        /// </summary>
        private void Stage(int stage = 1)
        {
            // Waves are deactivated so only the enemies a test spawns are present. The player's
            // actions are locked for float.MaxValue seconds, that is, for the whole test.
            game = LoadGame(stage);
            game.waves.gameObject.SetActive(false);
            game.manager.player.GetComponent<IPlayerAction>().ActionLockTime(float.MaxValue);
            Player_Ingame.IsOnShield = true;
            // The event argument is cast to the enemy id, which is what the lists keep.
            game.manager.RegisterListener(EventID.OnEnemyDie, id => died.Add((int)id));
            game.manager.RegisterListener(EventID.OnEnemyMiss, id => missed.Add((int)id));
        }

        /// <summary>
        /// The player's first child; the coin, spider and turret tests place the plane by moving
        /// it.
        /// </summary>
        private Transform Ship { get { return game.manager.player.transform.GetChild(0); } }

        /// <summary>
        /// Makes a new enemy prefab of the given id and health. The callback adds parts to the root
        /// and to its first child, the body. After validation and Build.Finish the prefab joins
        /// game.prefabs, so later spawns of that id use it.
        /// </summary>
        private void NewEnemy(int id, float health, Action<GameObject, Transform> parts)
        {
            var enemy = GameScene.Enemy(id, health);
            parts(enemy.gameObject, enemy.transform.GetChild(0));
            GameScene.Validate(enemy.transform);
            Build.Finish();
            game.prefabs.Add(enemy);
        }

        /// <summary>
        /// A plain air enemy with health 3, a controller given 10, the look TLook, the movement
        /// TMove driving the body, and a 0.6-radius hit circle.
        /// </summary>
        private void AirEnemy<TMove, TLook>(int id) where TMove : Enemy_Movement where TLook : Enemy_Outlook
        {
            NewEnemy(id, 3, (go, body) =>
            {
                var controller = GameScene.Controller<Enemy_Controller>(go, 10);
                go.AddComponent<TLook>();
                Build.Add<TMove>(go, "body", body);
                GameScene.Hittable(go, Build.Add<CircleCollider2D>(go, "radius", 0.6f), controller);
            });
        }

        /// <summary>
        /// Takes an enemy of that id from the pool at (x, y, 6) and activates it. The object may be
        /// one already used earlier in the test.
        /// </summary>
        private static GameObject Spawn(int id, float x, float y)
        {
            var go = PoolingManager.GetObject(id, new Vector3(x, y, 6));
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// Only active children count, so an effect that has ended and been switched off reads as
        /// absent.
        /// </summary>
        private static bool HasChild(Transform parent, string name)
        {
            foreach (Transform child in parent) if (child.name == name && child.gameObject.activeSelf) return true;
            return false;
        }

        private static void Near(Vector3 expected, Vector3 actual, float within)
        {
            Assert.True(Vector3.Distance(expected, actual) < within, expected + " expected, " + actual + " found");
        }

        /// <summary>
        /// The damage is far above any health used here and ignoreInvincible is set, so the kill
        /// does not depend on the enemy's state.
        /// </summary>
        private static void Kill(GameObject enemy) { enemy.GetComponent<IDamageable>().TakeDamage(new Damager(1e6f), true); }

        [Fact]
        public void PathEnemiesFollowTheirPathFacingTheirWayAndAreMissedAtItsEnd()
        {
            Stage();
            var enemy = Spawn(3001, 0, 0);
            // After 1 s on path 1 the enemy is 3 from (-4, 11) and its body faces about 11.3°.
            enemy.GetComponent<IPath>().SetPath(1, Vector2.zero, 0, 0, 3);
            EngineHost.Run(1f);
            Assert.Equal(3f, Vector2.Distance(enemy.transform.position, new Vector2(-4, 11)), 1);
            Assert.Equal(11.3f, enemy.transform.GetChild(0).eulerAngles.z, 0);
            // Ten more seconds bring it past the end of the path, where it is reported missed, not
            // dead, and is deactivated.
            EngineHost.Run(10f);
            Assert.Equal(new[] { 3001 }, missed);
            Assert.False(enemy.activeSelf);

            // The 3500 chaser, with the plane at (4.5, -3). It is still alive after 8 s and dies
            // within the next 2 s. The listener added after Stage's records x > 1 at that moment,
            // off the path toward the plane.
            AirEnemy<Enemy_3500_Movement, Enemy_AirOutlook>(3500);
            game.manager.player.transform.position = new Vector3(4.5f, -3, 5);
            var chaser = Spawn(3500, 0, 0);
            chaser.GetComponent<IPath>().SetPath(1, Vector2.zero, 0, 0, 3);
            float deathX = float.NaN;
            game.manager.RegisterListener(EventID.OnEnemyDie, id => deathX = chaser.transform.position.x);
            EngineHost.Run(8f);
            Assert.Empty(died);
            EngineHost.Run(2f);
            Assert.Equal(new[] { 3500 }, died);
            Assert.True(deathX > 1, "it left its path toward the plane");
        }

        [Fact]
        public void APathMissingFromThePathsLeavesTheEnemyStill()
        {
            Stage();
            var enemy = Spawn(3001, 1, 2);
            // The id has no path behind it, so the enemy must not move at all.
            enemy.GetComponent<IPath>().SetPath(99, Vector2.zero, 0, 0, 3);
            EngineHost.Run(1f);
            Assert.Equal(new Vector3(1, 2, 6), enemy.transform.position);
        }

        [Fact]
        public void Enemy3108WarnsOverThePlaneThenDivesIgnoringSlow()
        {
            Stage();
            AirEnemy<Enemy_3108_Movement, Enemy_3108_Outlook>(3108);
            game.manager.player.transform.position = new Vector3(2, 0, 5);
            var diver = Spawn(3108, 0, 0);
            // Sent toward (0, 12) at -90 with 10, the diver stays at the top for 1.9 s and by 2.1
            // s is over the plane at x = 2.
            diver.GetComponent<IMove>().SetMove(new Vector2(0, 12), -90, 10);
            EngineHost.Run(1.9f);
            Assert.True(diver.transform.position.y >= 11.9f);
            EngineHost.Run(0.2f);
            Assert.Equal(2f, diver.transform.position.x, 1);
            // A strong slow is applied, yet the dive keeps its pace: 5 units down in 0.5 s.
            diver.GetComponent<Enemy_Controller>().Slow(0.1f, 0.1f, 5);
            float y = diver.transform.position.y;
            EngineHost.Run(0.5f);
            Assert.Equal(y - 5, diver.transform.position.y, 0);

            // The player is removed only while the second diver spawns and takes its move, and is
            // restored before any frame. The diver still comes down at its own x = -1, so its aim
            // is settled by then.
            var plane = game.manager.player;
            game.manager.player = null;
            var blind = Spawn(3108, 0, 0);
            blind.GetComponent<IMove>().SetMove(new Vector2(-1, 12), -90, 10);
            game.manager.player = plane;
            EngineHost.Run(2.1f);
            Assert.Equal(-1f, blind.transform.position.x, 1);
        }

        [Fact]
        public void DamageLowersHealthUntilTheEnemyDiesOnceAndDropsACoin()
        {
            Stage();
            var enemy = Spawn(3001, 0, 3);
            // One frame lets the new enemy set up before it is hit.
            EngineHost.Frame();
            var health = enemy.GetComponent<Sub_Enemy>();
            var controller = enemy.GetComponent<Enemy_Controller>();
            var bar = enemy.transform.GetChild(1);
            // A hit of 1 from health 3 makes the bar (child 1) show, with its fill, the bar's
            // child 1, scaled to 2/3.
            enemy.GetComponent<IDamageable>().TakeDamage(new Damager(1));
            Assert.Equal(2f, health.GetCurrentHealth());
            Assert.True(bar.gameObject.activeSelf);
            Assert.Equal(2f / 3, bar.GetChild(1).localScale.x, 3);
            // While invulnerable, a normal hit does nothing and health stays 2; only a hit with
            // ignoreInvincible true may pass.
            controller.EnableInvulnerability(true);
            controller.TakeDamage(new Damager(1), false);
            Assert.Equal(2f, health.GetCurrentHealth());
            controller.TakeDamage(new Damager(1), true);
            controller.DisableInvulnerability();
            // Two hits of 5 after invulnerability ends: the first kills, and the second must not
            // report a second death, so died holds 3001 once. The 9001 effect appears under the
            // body.
            controller.TakeDamage(new Damager(5), false);
            controller.TakeDamage(new Damager(5), false);
            Assert.Equal(new[] { 3001 }, died);
            Assert.True(HasChild(enemy.transform.GetChild(0), "Prefab9001(Clone)"));
            // Half a second later the enemy is gone and a coin lies under parentItems. The ship is
            // put 1 below it, and one frame is enough to collect it.
            EngineHost.Run(0.5f);
            Assert.False(enemy.activeSelf);
            var coin = game.manager.parentItems.GetChild(0);
            Ship.position = coin.position - new Vector3(0, 1, 0);
            EngineHost.Frame();
            Assert.Equal(1, GP_Manager.coins);
            Assert.False(coin.gameObject.activeSelf);
        }

        [Fact]
        public void MegabombHitsEachLiveEnemyOnceAndRevokesEnemyBulletsOnly()
        {
            // Stage 5. One enemy at the origin is given 100000 health through startHealth and
            // Init, so it outlives the bomb and shows its damage; the other sits at (4, 8).
            Stage(5);
            var near = Spawn(3001, 0, 0);
            var far = Spawn(3001, 4, 8);
            EngineHost.Set(near.GetComponent<Sub_Enemy>(), "startHealth", 100000f);
            near.GetComponent<Sub_Enemy>().Init();
            // An enemy bullet (8002, masked to the player layer) and a player bullet (8101, masked
            // to enemies) beside the bomb.
            var enemyShot = PoolingManager.GetObject(8002, new Vector3(1, 0, 4));
            enemyShot.GetComponent<IBullet>().SetBullet(new BulletStartInfomations(1 << GameScene.LayerPlayer, 0, 0, 5, 1, 0));
            enemyShot.SetActive(true);
            var playerShot = PoolingManager.GetObject(8101, new Vector3(-1, 0, 4));
            playerShot.GetComponent<IBullet>().SetBullet(new BulletStartInfomations(1 << GameScene.LayerEnemy, 0, 0, 5, 1, 0));
            playerShot.SetActive(true);

            // The bomb's border point lies 2 to its right. clearMaskTarget covers enemies and
            // bullets, while layerEnemy covers only enemies.
            var bomb = new GameObject("bomb");
            bomb.SetActive(false);
            var border = new GameObject("border");
            border.transform.SetParent(bomb.transform);
            border.transform.localPosition = new Vector3(2, 0, 0);
            Add<Megabomb>(bomb, "borderPoint", border.transform, "clearMaskTarget", (LayerMask)((1 << GameScene.LayerEnemy) | (1 << GameScene.LayerBullet)),
                "layerEnemy", (LayerMask)(1 << GameScene.LayerEnemy));
            bomb.SetActive(true);
            EngineHost.Run(0.2f);
            // After 0.2 s the near enemy has lost 65000 and the far one still has all 3. The enemy
            // bullet is gone and the player bullet is left.
            Assert.Equal(100000 - 65000, near.GetComponent<Sub_Enemy>().GetCurrentHealth(), 0);
            Assert.Equal(3f, far.GetComponent<Sub_Enemy>().GetCurrentHealth());
            Assert.False(enemyShot.activeSelf);
            Assert.True(playerShot.activeSelf);
        }

        [Fact]
        public void EnemyHittableWakesOnceInsideTheScreen()
        {
            int appeared = 0;
            var appear = new UnityEvent();
            appear.AddListener(() => appeared++);
            var go = new GameObject("enemy");
            go.SetActive(false);
            // At y = 12 its collider stays disabled. Moved to (5, 9), it enables the collider and
            // raises appearEvent once over 0.5 s.
            go.transform.position = new Vector3(0, 12, 0);
            var collider = go.AddComponent<CircleCollider2D>();
            Add<Enemy_Hittable>(go, "hittableCollider", collider, "appearEvent", appear);
            go.SetActive(true);
            EngineHost.Run(0.1f);
            Assert.False(collider.enabled);
            go.transform.position = new Vector3(5, 9, 0);
            EngineHost.Run(0.5f);
            Assert.True(collider.enabled);
            Assert.Equal(1, appeared);
        }

        [Fact]
        public void SpiderMachineWaitsOnTheMapAppearsWalksThenAttacks()
        {
            Stage();
            // Spider 4001 has a tank controller, a Tank_Outlook whose destroy effect is 9215, and
            // a turret with a barrel. It gets a Spider_Attack first firing after 1 s, and a
            // movement with timeAppear 1, maxDistance 2, speedOnMap 1 and angleOnMap -90.
            NewEnemy(4001, 3, (go, body) =>
            {
                GameScene.Controller<Tank_Controller>(go, 10);
                Build.Add<Tank_Outlook>(go, "idDestroyFx", 9215);
                var turret = Build.Node("Turret", go.transform);
                Build.Add<Spider_Attack>(go, "parentRotate", turret.transform, "barrel", Build.Node("Barrel", turret.transform).transform,
                    "offsetAngle", -90f, "lerpAngle", 30f, "delayFirstShot", 1f);
                Build.Add<Spider_Machine_Movement>(go, "animator", go.AddComponent<Animator>(), "tankController", go.GetComponent<Tank_Controller>(),
                    "hitCollider", Build.Add<BoxCollider2D>(go), "body", body, "timeAppear", 1f, "maxDistance", 2f, "speedOnMap", 1f, "angleOnMap", -90f);
            });
            var spider = Spawn(4001, 0, 10.6f);
            // Parented to the map, it triggers WaitState by 1 s and Appear by 3 s. By 6 s it
            // triggers Stop at y = 10.6 − 2 − 3 = 5.6.
            spider.transform.SetParent(MapController.instance.transform);
            var animator = spider.GetComponent<Animator>();
            EngineHost.Run(1f);
            Assert.Equal(new[] { "WaitState" }, animator.triggers);
            EngineHost.Run(2f);
            Assert.Equal(new[] { "WaitState", "Appear" }, animator.triggers);
            EngineHost.Run(3f);
            Assert.Equal("Stop", animator.triggers[2]);
            Assert.Equal(10.6f - 2 - 6 * 0.5f, spider.transform.position.y, 0);
            // Before AppearDone it takes no damage, so health is still 3.
            spider.GetComponent<IDamageable>().TakeDamage(new Damager(1));
            Assert.Equal(3f, spider.GetComponent<Sub_Enemy>().GetCurrentHealth());

            // After AppearDone the turret (child 2) turns toward the ship at (3, -5), reaching
            // 190°–200° in 1.5 s. Killing the spider then puts the 9215 wreck on the map.
            spider.SendMessage("AppearDone");
            Ship.position = new Vector3(3, -5, 5);
            EngineHost.Run(1.5f);
            Assert.InRange(spider.transform.GetChild(2).eulerAngles.z, 190, 200);
            Kill(spider);
            EngineHost.Frame();
            Assert.True(HasChild(MapController.instance.transform, "Prefab9215(Clone)"));

            // With the map destroyed, a new spider at (2, 5) walks 2 down to y = 3 within 4 s.
            UnityEngine.Object.Destroy(MapController.instance.gameObject);
            Spawn(4001, 0, 5); // the pooled one, which met the map before
            var walker = Spawn(4001, 2, 5);
            EngineHost.Run(4f);
            Assert.Equal(3f, walker.transform.position.y, 1);
        }

        [Fact]
        public void TurretsTurnTowardThePlaneTheShortWayWithinTheirLimits()
        {
            Stage();
            Ship.position = new Vector3(3, -5, 5);
            var pivot = new GameObject("pivot").transform;
            // A turret with lerpAngle 5, limited to -50…50, with the ship at (3, -5). After 0.2 s
            // its angle reads between 300 and 359, just below 0, and by 3.2 s it rests at 310, the
            // -50 limit.
            Make<RotateToPlayer>(null, true, "parentRotate", pivot, "lerpAngle", 5f, "fixedAngle", new Vector2(-50, 50));
            // The string gun spins on its own, reaching 12° after 0.2 s.
            var spinner = Make<Gun_String_Rotate_Attack>();
            EngineHost.Run(0.2f);
            Assert.InRange(pivot.eulerAngles.z, 300, 359);
            Assert.Equal(12f, spinner.transform.eulerAngles.z, 0);
            EngineHost.Run(3f);
            Assert.Equal(310f, pivot.eulerAngles.z, 0);
        }

        [Fact]
        public void Boss5WarnsWalksInFightsInTwoWavesAndLeavesItsWreck()
        {
            Stage();
            var music = Get<AudioSource>(game.audio, "musicSource");
            var sound = Get<AudioSource>(game.audio, "soundSource");
            var camera = game.manager.cameraPlayer.transform;
            // Boss 5001 on path 2. In its first frame it shows the BOSS SPIDER MACHINE warning,
            // stops the music, sounds the alarm, shifts the camera off (0, 0, -10) and starts at y
            // = 18.
            var boss = Spawn(5001, 0, 0);
            boss.GetComponent<IPath>().SetPath(2, Vector2.zero, 0, 0, 1);
            EngineHost.Frame();
            Assert.Equal("BOSS SPIDER MACHINE", Get<GameObject>(boss.GetComponent<Boss_5_Outlook>(), "fxWarning").GetComponentInChildren<TextMesh>().text);
            Assert.False(music.isPlaying);
            Assert.Equal("Sfx_Alarm 2", sound.clip.name);
            Assert.NotEqual(new Vector3(0, 0, -10), camera.localPosition);
            Assert.Equal(18f, boss.transform.position.y, 0);
            // By 2.1 s the boss music and Sfx_Boss are playing and the camera is back. Ten more
            // seconds bring the boss down to between y = 2.9 and 5.1.
            EngineHost.Run(2.1f);
            Assert.Equal(new[] { "Bgm_Boss 1", "Sfx_Boss" }, new[] { music.clip.name, sound.clip.name });
            Assert.Equal(new Vector3(0, 0, -10), camera.localPosition);
            EngineHost.Run(10f);
            Assert.InRange(boss.transform.position.y, 2.9f, 5.1f);

            // First-wave guns shoot on their own. The second-wave gun starts only once both
            // first-wave guns (5101) have died.
            var guns = Get<Transform[]>(boss.GetComponent<Boss_5_Attack>(), "listGunFirst");
            var last = Get<Transform[]>(boss.GetComponent<Boss_5_Attack>(), "listGunSecond")[0];
            Assert.True(Get<bool>(guns[0].GetComponent<Gun_Rocket_Attack>(), "autoShoot"));
            Assert.False(Get<bool>(last.GetComponent<Gun_Rocket_Attack>(), "autoShoot"));
            Kill(guns[0].gameObject);
            Kill(guns[1].gameObject);
            Assert.True(Get<bool>(last.GetComponent<Gun_Rocket_Attack>(), "autoShoot"));
            Assert.Equal(new[] { 5101, 5101 }, died);

            // A slow sets the attack's disable flag. OnFoot1 on the body leaves two 9024 prints on
            // the map, both gone 2.1 s later.
            boss.GetComponent<Enemy_Controller>().Slow(0.5f, 0.5f, 3);
            Assert.True(Get<bool>(boss.GetComponent<Boss_5_Attack>(), "disable"));
            boss.transform.GetChild(0).SendMessage("OnFoot1");
            Assert.Equal(2, MapController.instance.transform.Cast<Transform>().Count(t => t.name == "Prefab9024(Clone)"));
            EngineHost.Run(2.1f);
            Assert.False(HasChild(MapController.instance.transform, "Prefab9024(Clone)"));
            // An enemy bullet and a 3002 enemy are on screen when the boss dies. The boss is off
            // at once with its 9215 wreck on the map, and within 0.1 s the bullet is gone and 3002
            // has died after it.
            var enemyShot = PoolingManager.GetObject(8002, new Vector3(-3, -6, 4));
            enemyShot.GetComponent<IBullet>().SetBullet(new BulletStartInfomations(1 << GameScene.LayerPlayer, 0, 0, 5, 1, 0));
            enemyShot.SetActive(true);
            Spawn(3002, 2, 0);
            Kill(boss);
            Assert.False(boss.activeSelf);
            Assert.True(HasChild(MapController.instance.transform, "Prefab9215(Clone)"));
            EngineHost.Run(0.1f);
            Assert.False(enemyShot.activeSelf);
            Assert.Equal(new[] { 5101, 5101, 5001, 3002 }, died);
        }

        [Fact]
        public void Boss4ComesInAlongItsPathAnnouncesItselfAndClearsTheScreenOnDeath()
        {
            Stage();
            var music = Get<AudioSource>(game.audio, "musicSource");
            // Boss 4101 with health 10, an animator on its body, Boss_4_Outlook and
            // Boss_4_Animations.
            NewEnemy(4101, 10, (go, body) =>
            {
                var controller = GameScene.Controller<Enemy_Controller>(go, 10);
                Build.Add<Boss_4_Outlook>(go, "animator", body.gameObject.AddComponent<Animator>());
                go.AddComponent<Boss_4_Animations>();
                GameScene.Hittable(go, Build.Add<CircleCollider2D>(go), controller);
            });
            // A wave spawner with one entry, 4101 on path 1, started by posting OnStartGame. After
            // a frame the boss is the first child of game.enemies.
            var waves = Make<SkyWar.Spawner.WaveSpawner>(null, true, "parentEnemies", game.enemies,
                "entries", new List<SkyWar.Spawner.WaveEntry> { new SkyWar.Spawner.WaveEntry { idEnemy = 4101, idPath = 1 } });
            waves.PostEvent(EventID.OnStartGame);
            EngineHost.Frame();
            var boss = game.enemies.GetChild(0).gameObject;
            var animator = boss.transform.GetChild(0).GetComponent<Animator>();
            // Six seconds bring the boss to about (0, 4, 3), with the Appear flag set and Setup
            // triggered.
            EngineHost.Run(6f);
            Near(new Vector3(0, 4, 3), boss.transform.position, 0.1f);
            Assert.True(animator.GetBool("Appear"));
            Assert.Contains("Setup", animator.triggers);

            // EffectAppear with 1 shows BOSS ICE, and the boss music plays 1.1 s later. On death
            // the animator is disabled at once and the boss goes inactive 0.5 s later.
            boss.SendMessage("EffectAppear", 1f);
            Assert.Equal("BOSS ICE", Get<GameObject>(boss.GetComponent<Boss_4_Outlook>(), "fxWarning").GetComponentInChildren<TextMesh>().text);
            EngineHost.Run(1.1f);
            Assert.Equal("Bgm_Boss 1", music.clip.name);
            Kill(boss);
            Assert.False(animator.enabled);
            EngineHost.Run(0.5f);
            Assert.False(boss.activeSelf);
            Assert.Equal(new[] { 4101 }, died);
        }

        /// <summary>
        /// Sums every damage it takes, ignoring invincibility; the laser test reads the total.
        /// </summary>
        private class Target : MonoBehaviour, IDamageable
        {
            public float taken;
            public void TakeDamage(Damager damager, bool ignoreInvincible = false) { taken += damager.damage; }
        }

        [Fact]
        public void LaserBouncesOffTheSidesAndBurnsWhileOn()
        {
            var root = new GameObject("root").transform;
            // From (0, -8) at 45°, the beam meets the side x = 5.4 after 5.4 across, at y = -8 +
            // 5.4 = -2.6. It then crosses 10.8 to x = -5.4 at y = 8.2 and ends above 9.6, giving
            // four line points.
            root.position = new Vector3(0, -8, 0);
            root.eulerAngles = new Vector3(0, 0, 45);
            var line = new GameObject("line").AddComponent<LineRenderer>();
            var laser = Make<Laser_Reflex_Attack>(null, true, "line", line, "rootLaser", root, "targetMask", (LayerMask)(1 << 8));
            var target = new GameObject("target").AddComponent<Target>();
            var hit = new GameObject("hit");
            hit.layer = 8;
            hit.transform.SetParent(target.transform);
            // The hit circle at (2.7, -5.3) lies on the first leg, since -8 + 2.7 = -5.3. Its
            // damage is counted on the parent Target.
            hit.transform.position = new Vector3(2.7f, -5.3f, 0);
            hit.AddComponent<CircleCollider2D>();

            EngineHost.Run(0.1f);
            Assert.Equal(4, line.positionCount);
            Near(new Vector3(5.4f, -2.6f, 0), line.GetPosition(1), 1e-3f);
            Near(new Vector3(-5.4f, 8.2f, 0), line.GetPosition(2), 1e-3f);
            Assert.True(line.GetPosition(3).y > 9.6f);
            // The line is drawn while the laser is off, but nothing burns until Attack. Then 0.1 s
            // adds 250, and after Stop the total stays 250.
            Assert.Equal(0f, target.taken);
            laser.Attack();
            EngineHost.Run(0.1f);
            Assert.Equal(250f, target.taken);
            laser.Stop();
            EngineHost.Run(0.1f);
            Assert.Equal(250f, target.taken);

            // Nearly vertical at 89°, the beam may bounce many times, so only a range of 2 to 11
            // points is checked.
            root.eulerAngles = new Vector3(0, 0, 89);
            EngineHost.Run(0.05f);
            Assert.InRange(line.positionCount, 2, 11);
        }
    }
}

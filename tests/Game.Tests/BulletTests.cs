using System.Collections.Generic;
using Example;
using SkyWar;
using SkyWar.Bullet;
using SkyWar.Enemy;
using SpaceShooter.Player;
using UnityEngine;
using Xunit;
using static Example.Build;

namespace Game.Tests
{
    /// <summary>
    /// Bullets, and the attacks that fire them.
    /// </summary>
    public class BulletTests : EngineTest
    {
        /// <summary>
        /// The loaded game of the current test, set by Stage. xUnit builds a fresh BulletTests for
        /// each test, so it never carries over between tests.
        /// </summary>
        private GameScene.Game game;

        /// <summary>
        /// Waves are deactivated so that only what a test builds is on screen. Player_Movement is
        /// disabled so the ship keeps the place and scale a test gives it.
        /// </summary>
        private void Stage()
        {
            game = LoadGame();
            game.waves.gameObject.SetActive(false);
            game.manager.player.GetComponentInChildren<Player_Movement>().enabled = false;
            Player_Ingame.IsOnShield = true;
        }

        /// <summary>
        /// A still enemy of the given health and radius, on the enemy layer.
        /// </summary>
        private static Sub_Enemy Target(float x, float y, float radius, float health)
        {
            var go = new GameObject("target");
            // The object stays inactive while its components are added and filled, and is switched
            // on only once all are in place. This way they start with health and radius already
            // set.
            go.SetActive(false);
            go.layer = GameScene.LayerEnemy;
            go.transform.position = new Vector3(x, y, 6);
            Add<ObjectPool>(go);
            var enemy = Add<Sub_Enemy>(go, "startHealth", health);
            go.AddComponent<Enemy_Controller>();
            Add<CircleCollider2D>(go, "radius", radius);
            go.SetActive(true);
            go.SendMessage("OnValidate");
            return enemy;
        }

        [Fact]
        public void PlayerAttack1FiresItsLayoutFromTheShipAndHitsForItsDamage()
        {
            Stage();
            // The target sits 3 above the ship with health 1000, enough to outlast every volley,
            // so the remaining health records what each volley did.
            var enemy = Target(0, 3, 0.5f, 1000);
            var ship = game.manager.player.transform.GetChild(0);
            var attack = ship.GetComponent<Player_Attack_1>();
            // timeToShot is zeroed before every one-second run, so each volley starts from the
            // same timer state.
            EngineHost.Set(attack, "shotRate", 100f);
            float[] health = new float[3];
            // Volley 0 uses the plain ship, volley 1 a ship scaled ×2, and volley 2 the power-up.
            // Health readings are cumulative, so 1000→998→998→994 means 2 damage from the first
            // volley, none from the scaled ship and 4 from the power-up.
            for (int volley = 0; volley < 3; volley++)
            {
                ship.localScale = volley == 1 ? new Vector3(2, 2, 1) : Vector3.one;
                Player_Ingame.IsPowerUp = volley == 2;
                EngineHost.Set(attack, "timeToShot", 0f);
                EngineHost.Run(1f);
                health[volley] = enemy.GetCurrentHealth();
            }
            Assert.Equal(new[] { 998f, 998f, 994f }, health);
        }

        /// <summary>
        /// Builds a bullet of type T at (x, 0, 4) with pool id 7, a 0.2 trigger circle, and one
        /// fire point under a "points" child. pointRadius holds a single 0.2 to match that single
        /// point. The bullet is activated only after every field is set.
        /// </summary>
        private static T Bullet<T>(DestroyTypes ends, float x = 0) where T : Component
        {
            var go = new GameObject("bullet");
            go.SetActive(false);
            go.transform.position = new Vector3(x, 0, 4);
            var points = new GameObject("points").transform;
            points.SetParent(go.transform, false);
            new GameObject("point").transform.SetParent(points, false);
            Add<ObjectPool>(go, "id", 7);
            Add<CircleCollider2D>(go, "radius", 0.2f, "isTrigger", true);
            var bullet = Add<T>(go, "destroyType", ends, "parentPoints", points, "pointRadius", new[] { 0.2f });
            go.SetActive(true);
            return bullet;
        }

        [Fact]
        public void SineAndLerpSlowBulletsFlyHitOnceAndEndAsTheirTypeSays()
        {
            Stage();
            var hits = new List<GameObject>();
            int ends = 0;
            // A time-limited sine bullet whose mask is the enemy layer.
            var sine = Bullet<Bullet_Sine>(DestroyTypes.TimeDestroy);
            sine.SetBullet(new BulletStartInfomations(1 << GameScene.LayerEnemy, 0, 6, 1, 1, 0));
            sine.SetActions((obj, pos) => hits.Add(obj), (obj, pos) => ends++);
            // linecastOn is read before any frame runs, so SetBullet itself decides it. It is off
            // for these start values and on for the ones below, which pass 12 in place of 6.
            Assert.False(sine.linecastOn);
            EngineHost.Run(0.5f);
            // After 0.5 s the bullet has climbed to y≈3.4 while swaying slightly off x = 0.
            Assert.Equal(3.4f, sine.transform.position.y, 1);
            Assert.NotEqual(0f, sine.transform.position.x);
            Assert.True(Mathf.Abs(sine.transform.position.x) < 0.1f);
            // By 1.1 s in all its time has run out: the end callback has fired once and the bullet
            // is inactive.
            EngineHost.Run(0.6f);
            Assert.Equal(1, ends);
            Assert.False(sine.gameObject.activeSelf);

            // Two targets stand at x = ±3. The right one is moved to the player layer, outside the
            // bullet mask, so only the left one may be hit.
            var other = Target(3, 3, 0.5f, 10);
            other.gameObject.layer = GameScene.LayerPlayer;
            var enemy = Target(-3, 3, 0.5f, 10);
            // One boundary bullet is fired up each column with a second of flight, so the hits
            // list ends up holding just the enemy on the left.
            foreach (float x in new[] { 3f, -3f })
            {
                var shot = Bullet<Bullet_Sine>(DestroyTypes.Boundary, x);
                shot.SetBullet(new BulletStartInfomations(1 << GameScene.LayerEnemy, 0, 12, 1, 1, 0));
                shot.SetActions((obj, pos) => hits.Add(obj), (obj, pos) => ends++);
                Assert.True(shot.linecastOn);
                EngineHost.Run(1f);
            }
            Assert.Equal(new[] { enemy.gameObject }, hits);
            // After two more seconds, ends reads 2.
            EngineHost.Run(2f);
            Assert.Equal(2, ends);
            // A wall 2 wide but only 0.02 high at y = 1 on the enemy layer. Run with the extra Run
            // argument, the linecasting bullet must still record it as its second hit.
            var wall = Build.Node("wall", null, true, 0, 1);
            wall.layer = GameScene.LayerEnemy;
            Build.Add<BoxCollider2D>(wall, "size", new Vector2(2, 0.02f));
            Build.Finish();
            var fast = Bullet<Bullet_Sine>(DestroyTypes.Boundary);
            fast.SetBullet(new BulletStartInfomations(1 << GameScene.LayerEnemy, 0, 12, 1, 1, 0));
            fast.SetActions((obj, pos) => hits.Add(obj), null);
            EngineHost.Run(0.5f, 0.1f);
            Assert.Equal(wall, hits[1]);
            // The wall is switched off so it cannot catch the lerp-slow bullet fired next.
            wall.SetActive(false);

            // The lerp-slow bullet starts at half scale. By 0.5 s it is full size near y = 5, and
            // after 2 s it creeps only 0.2 per second.
            var slow = Bullet<Bullet_LerpSlow>(DestroyTypes.Boundary);
            slow.SetBullet(new BulletStartInfomations(1 << GameScene.LayerEnemy, 0, 10, 1, 1, 0));
            slow.SetActions((obj, pos) => hits.Add(obj), null);
            Assert.Equal(0.5f, slow.transform.localScale.x);
            EngineHost.Run(0.5f);
            Assert.Equal(new[] { 1f, 5f }, new[] { slow.transform.localScale.x, (float)System.Math.Round(slow.transform.position.y) });
            EngineHost.Run(1.5f);
            float y = slow.transform.position.y;
            EngineHost.Run(1f);
            Assert.Equal(0.2f, slow.transform.position.y - y, 2);
            // Placed just below the left enemy (centre y = 3, radius 0.5), it reaches that enemy
            // and records it as the third hit.
            slow.transform.position = new Vector3(-3, 2.2f, 4);
            EngineHost.Run(1f);
            Assert.Equal(enemy.gameObject, hits[2]);
        }

        /// <summary>
        /// A fake bullet and missile for launcher prefabs. It only records Time.time on each
        /// SetBullet, in a static list shared by every instance and every test phase.
        /// </summary>
        private class Shot : MonoBehaviour, IBullet, IMissile
        {
            public static readonly List<float> fired = new List<float>();
            public void SetBullet(BulletStartInfomations startInfo) { fired.Add(Time.time); }
            public void SetActions(BLT_Action collided, BLT_Action destroyed) { }
            public void SetTarget(Transform target, float angle) { }
        }

        /// <summary>
        /// Builds an active launcher at (0, y) with two barrels and the enemy parts an Enemy_Attack
        /// needs, and sets T's fields from the name/value pairs. barrels and parentRotate are wired
        /// before OnValidate and Build.Finish.
        /// </summary>
        private T Launcher<T>(float y, params object[] fields) where T : Enemy_Attack
        {
            var go = Build.Node("launcher", null, true, 0, y);
            var barrels = Build.Node("barrels", go.transform);
            Build.Node("b0", barrels.transform);
            Build.Node("b1", barrels.transform);
            Build.Add<ObjectPool>(go);
            go.AddComponent<Sub_Enemy>();
            go.AddComponent<Enemy_AirOutlook>();
            go.AddComponent<Enemy_Controller>();
            var attack = Build.Add<T>(go, fields);
            EngineHost.Set(attack, "barrels", barrels.transform);
            EngineHost.Set(attack, "parentRotate", go.transform);
            go.SendMessage("OnValidate");
            Build.Finish();
            return attack;
        }

        [Fact]
        public void RocketAttacksFireABarrelAtATimeInVolleysAndHoldWhileDisabled()
        {
            Stage();
            // A Shot prefab under id 8001, put first in the prefab list so that the launchers here
            // fire Shot fakes whose fire times can be read.
            var double8001 = GameScene.Prefab(8001, typeof(Shot));
            game.prefabs.Insert(0, double8001);
            Shot.fired.Clear();
            // Traced with delayFirstShot 1, barrelRateShot 0.1, rate 0.5, turnNumber 2 and
            // turnRate 2: nothing happens in the first 0.95 s. Then the two barrels fire at 1.0
            // and 1.1, the next pair at 1.7 and 1.8, and a fifth shot comes near 3.9–4.0 s, giving
            // six shots in 4.25 s.
            var gun = Launcher<Gun_Rocket_Attack>(0, "delayFirstShot", 1f, "barrelRateShot", 0.1f, "rate", 0.5f, "turnNumber", 2, "turnRate", 2f);
            gun.Init();
            gun.Attack();
            float start = Time.time;
            EngineHost.Run(0.95f);
            Assert.Empty(Shot.fired);
            EngineHost.Run(3.3f);
            // Fire times are taken relative to the start and rounded to tenths, so the frame step
            // does not upset the exact comparison.
            var times = Shot.fired.ConvertAll(t => (float)System.Math.Round((t - start) * 10) / 10);
            Assert.Equal(new[] { 1.0f, 1.1f, 1.7f, 1.8f }, times.GetRange(0, 4));
            Assert.Equal(6, times.Count);
            Assert.InRange(times[4], 3.9f, 4.0f);
            // Disable(5) holds the gun longer than the next 3 s, so the count stays at six.
            gun.Disable(5);
            EngineHost.Run(3f);
            Assert.Equal(6, Shot.fired.Count);
            gun.Stop();

            Shot.fired.Clear();
            // The tank rocket is given only delayFirstShot: it fires nothing by 0.9 s and at least
            // one shot by 1.4 s.
            var tank = Launcher<Tank_Rocket_Attack>(0, "delayFirstShot", 1f);
            tank.Init();
            EngineHost.Run(0.9f);
            Assert.Empty(Shot.fired);
            EngineHost.Run(0.5f);
            Assert.NotEmpty(Shot.fired);
            tank.Stop();

            Shot.fired.Clear();
            // Enemy_3215 starts at y = 12 and does not fire there. Moved to y = 5 it fires, and
            // moved down to y = -11 it is inactive within 0.1 s.
            var launcher = Launcher<Enemy_3215_Attack>(12, "delayFirstShot", 0.5f);
            EngineHost.Run(1f);
            Assert.Empty(Shot.fired);
            launcher.transform.position = new Vector3(0, 5, 6);
            EngineHost.Run(1f);
            Assert.NotEmpty(Shot.fired);
            launcher.transform.position = new Vector3(0, -11, 6);
            EngineHost.Run(0.1f);
            Assert.False(launcher.gameObject.activeSelf);

            Shot.fired.Clear();
            // With no player, none of the three launchers fires in 3 s.
            game.manager.player = null;
            Launcher<Gun_Rocket_Attack>(0).Attack();
            Launcher<Tank_Rocket_Attack>(0).Init();
            Launcher<Enemy_3215_Attack>(0);
            EngineHost.Run(3f);
            Assert.Empty(Shot.fired);
        }

        [Fact]
        public void MissilesTurnTowardTheirTargetAndHitOrExpire()
        {
            Stage();
            int collided = 0, expired = 0;
            // The real 8001 missile from the pool, masked to the player layer and told to home on
            // the player from a start angle of 90.
            var missile = PoolingManager.GetObject(8001, new Vector3(3, 3, 4));
            missile.GetComponent<IBullet>().SetBullet(new BulletStartInfomations(1 << GameScene.LayerPlayer, 0, 4, 5, 1, 90));
            missile.GetComponent<IBullet>().SetActions((obj, pos) => collided++, (obj, pos) => expired++);
            missile.GetComponent<IMissile>().SetTarget(game.manager.player.transform, 90);
            missile.SetActive(true);
            EngineHost.Run(0.5f);
            // After 0.5 s its heading has turned from 90 to between 120° and 140°.
            Assert.InRange(missile.transform.eulerAngles.z, 120, 140);
            EngineHost.Run(3f);
            // Within 3.5 s in all it collides once without expiring, and the hit leaves it
            // inactive.
            Assert.Equal(new[] { 1, 0 }, new[] { collided, expired });
            Assert.False(missile.activeSelf);

            // A second missile homes on a player that is then deactivated. It keeps heading 0 and,
            // after 1.1 s, expires instead of colliding, so the counts become 1 and 1.
            var lost = PoolingManager.GetObject(8001, new Vector3(0, 0, 4));
            lost.GetComponent<IBullet>().SetBullet(new BulletStartInfomations(1 << GameScene.LayerPlayer, 0, 0.5f, 1, 1, 0));
            lost.GetComponent<IBullet>().SetActions((obj, pos) => collided++, (obj, pos) => expired++);
            lost.GetComponent<IMissile>().SetTarget(game.manager.player.transform, 0);
            game.manager.player.SetActive(false);
            lost.SetActive(true);
            EngineHost.Run(1.1f);
            Assert.Equal(0f, lost.transform.eulerAngles.z);
            Assert.Equal(new[] { 1, 1 }, new[] { collided, expired });
        }
    }
}

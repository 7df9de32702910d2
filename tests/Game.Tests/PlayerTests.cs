/*
 * Drives a loaded game scene through the engine host to check the player's planes, drones, items
 * and plane swaps, and the stage's win, loss and reborn flow in GP_Manager. Most tests call Stage
 * first, then advance time with EngineHost.Run or with per-frame touches through Hold, and read
 * private fields with Get. Saved prefs and static GP_Manager or GameDatas values set before Stage
 * decide which planes, drones and levels load. The listeners Stage registers fill posted, which
 * the failure and damage tests then inspect.
 */
using System.Collections.Generic;
using Example;
using Observer;
using SkyWar;
using SkyWar.Enemy;
using SpaceShooter.Player;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The player's planes and drones, and the stage flow of GP_Manager.
    /// </summary>
    public class PlayerTests : EngineTest
    {
        /// <summary>
        /// Set by Stage or GameScene.Build; the Plane, Ship, Health and Sound helpers all read
        /// through it, so one of those calls must come first.
        /// </summary>
        private GameScene.Game game;
        /// <summary>
        /// Records, in order, only the two event IDs that Stage subscribes to. xUnit makes a new
        /// instance per test, so each test starts with an empty list.
        /// </summary>
        private readonly List<EventID> posted = new List<EventID>();

        /// <summary>
        /// With quiet left true, the ship's Player_Movement is switched off so touches cannot move
        /// it; tests that steer the ship pass false.
        /// </summary>
        private void Stage(bool quiet = true)
        {
            game = LoadGame();
            // With the wave spawner off, the only enemies are the ones a test places, which keeps
            // the exact health checks predictable.
            game.waves.gameObject.SetActive(false);
            if (quiet) Ship.GetComponent<Player_Movement>().enabled = false;
            // Since C# 5, foreach gives each pass its own id, so each lambda records the ID it was
            // registered for.
            foreach (var id in new[] { EventID.OnFailed, EventID.OnPlayerTakeDamage })
                game.manager.RegisterListener(id, e => posted.Add(id));
        }

        /// <summary>
        /// Whatever object the manager currently holds as player; swaps and reborn replace it,
        /// which is why tests keep earlier planes in locals.
        /// </summary>
        private GameObject Plane { get { return game.manager.player; } }
        /// <summary>
        /// The ship is child 0 of the plane; the tests find the drones at children 2 and 3.
        /// </summary>
        private Transform Ship { get { return Plane.transform.GetChild(0); } }
        /// <summary>
        /// Reads the private health field of Player_Ingame.
        /// </summary>
        private float Health { get { return Get<float>(Plane.GetComponent<Player_Ingame>(), "health"); } }
        /// <summary>
        /// Name of the clip currently loaded on the audio manager's private sound source.
        /// </summary>
        private string Sound { get { return Get<AudioSource>(game.audio, "soundSource").clip.name; } }

        /// <summary>
        /// Puts drone 2001 in both drone slots before the stage loads.
        /// </summary>
        private static void SaveDrones()
        {
            SavePrefs.SetInt("DroneSlot_0", 2001);
            SavePrefs.SetInt("DroneSlot_1", 2001);
        }

        [Fact]
        public void AStageShowsItsBackdropFliesThePlaneInWithItsDronesAndStarts()
        {
            SaveDrones();
            GP_Manager.stageIndex = 7;
            // Builds the scene directly instead of through Stage, so waves and movement stay as
            // built during the intro.
            game = GameScene.Build();
            float scaleAtStart = -1;
            // Captures Time.timeScale at the moment OnStartGame fires, which shows the game starts
            // at normal speed.
            game.manager.RegisterListener(EventID.OnStartGame, e => scaleAtStart = Time.timeScale);
            var backdrops = Get<GameObject[]>(game.manager, "listEffectMaps");
            Assert.Equal(new[] { false, true, false, false, false }, System.Array.ConvertAll(backdrops, b => b.activeSelf));
            // At 0.7 s the ship is still flying in below y -5.5 and the game has not started; one
            // second later it has started with the ship at (0, -5, 5).
            EngineHost.Run(0.7f);
            Assert.True(Ship.position.y < -5.5f);
            Assert.False(GP_Manager.gameStarted);
            Assert.StartsWith("Bgm_Game ", Get<AudioSource>(game.audio, "musicSource").clip.name);
            EngineHost.Run(1f);
            Assert.True(GP_Manager.gameStarted);
            Assert.Equal(1f, scaleAtStart);
            Assert.Equal(new Vector3(0, -5, 5), Ship.position);
            // The two drones sit 3 units to either side of the plane and 1 unit below it.
            var drones = new List<Transform> { Plane.transform.GetChild(2), Plane.transform.GetChild(3) };
            Assert.Equal(new[] { new Vector3(-3, -1, 0), new Vector3(3, -1, 0) }, drones.ConvertAll(d => d.localPosition));
            Assert.True(Get<bool>(drones[0].GetComponent<Player_Drone>(), "running"));
        }

        [Fact]
        public void GunDronesFireAtTheirPowerAndTheHealerHeals()
        {
            SavePrefs.SetInt("DroneSlot_0", 2002);
            SavePrefs.SetInt("DroneSlot_1", 2001);
            SavePrefs.SetInt("PlaneLevel_2001", 2);
            Stage();
            // Switches off the ship's own gun so only drone hits lower the target's health.
            Ship.GetComponent<Player_Attack_1>().enabled = false;
            var target = PoolingManager.GetObject(3001, new Vector3(3, 2, 6)).GetComponent<Sub_Enemy>();
            // startHealth is set before activation, so the target comes up with 1000 health.
            EngineHost.Set(target, "startHealth", 1000f);
            target.gameObject.SetActive(true);
            // The plane takes 30 damage here, and the test expects 75 health after 0.1 s.
            Plane.GetComponent<IDamageable>().TakeDamage(new Damager(30));
            EngineHost.Run(0.1f);
            Assert.Equal(75f, Health);
            // Health stays at 75 through 2.9 s and reaches 80 by 3.1 s, so the healer adds 5
            // within that window.
            EngineHost.Run(2.8f);
            Assert.Equal(75f, Health);
            EngineHost.Run(0.2f);
            Assert.Equal(80f, Health);
            // The health the target has lost must be a whole multiple of 14, so every gun-drone
            // hit lands at that same power.
            Assert.Equal(0f, (1000 - target.GetCurrentHealth()) % 14);
            Assert.True(target.GetCurrentHealth() < 1000);
        }

        /// <summary>
        /// The finger held over a world point for that many frames.
        /// </summary>
        private static void Hold(float x, float y, int frames)
        {
            // Each call to Touch with true counts as one frame of the finger held at (x, y).
            for (int i = 0; i < frames; i++) Touch(true, x, y);
        }

        [Fact]
        public void TouchMovesTheWholePlaneSoItsDronesAndAHomingRocketFollowTheShip()
        {
            SaveDrones();
            // Stage(false) leaves movement on so the touch can steer the ship.
            Stage(false);
            Hold(3, -2, 90);
            Assert.True(Ship.position.x > 2.5f && Ship.position.y > -2.5f);
            // After the ship moves, drone child 2 is still at its (-3, -1, 0) offset from the
            // ship, so the drones follow it.
            Assert.True(Vector3.Distance(Ship.position + new Vector3(-3, -1, 0), Plane.transform.GetChild(2).position) < 0.1f);
            GameObject hit = null;
            var rocket = PoolingManager.GetObject(8001, new Vector3(-3, 4, 4));
            // The first argument is the bit mask for the player layer, so the rocket can hit the
            // player.
            rocket.GetComponent<IBullet>().SetBullet(new BulletStartInfomations(1 << GameScene.LayerPlayer, 0, 4, 5, 1, 180));
            // The hit callback stores the object the rocket struck.
            rocket.GetComponent<IBullet>().SetActions((obj, pos) => hit = obj, null);
            // The rocket homes on the plane's root transform, yet the test expects it to strike
            // the ship child.
            rocket.GetComponent<IMissile>().SetTarget(Plane.transform, 180);
            rocket.SetActive(true);
            Hold(3, -2, 240);
            Assert.Same(Ship.gameObject, hit);
        }

        [Fact]
        public void TheBarSwapsPlanesBothWaysWhereTheShipWasWithTheDronesAndTheyFly()
        {
            SaveDrones();
            Stage(false);
            var first = Plane;
            Hold(2, -3, 60);
            // One frame after the press, the old plane's last child is a Prefab9012 clone, and 18
            // frames later the old plane is inactive.
            game.planeBar.OnPressButtonChangeTypePlayer(1);
            Hold(2, -3, 1);
            Assert.Equal("Prefab9012(Clone)", first.transform.GetChild(first.transform.childCount - 1).name);
            Hold(2, -3, 18);
            Assert.False(first.activeSelf);
            Assert.Equal(1002, Plane.GetComponent<ObjectPool>().id);
            // The new ship appears where the old plane stood, and its drones keep their offsets.
            Assert.True(Vector3.Distance(first.transform.position, Ship.position) < 0.05f);
            Assert.Equal(new Vector3(3, -1, 0), Plane.transform.GetChild(3).localPosition);
            float health = Health;
            Plane.GetComponent<IDamageable>().TakeDamage(new Damager(10));
            // Right after the swap, 10 damage leaves health unchanged.
            Assert.Equal(health, Health);

            Hold(-3, 0, 60);
            Assert.True(Ship.position.x < 0);
            var second = Plane;
            game.planeBar.OnPressButtonChangeTypePlayer(0);
            // Touches frame by frame, for at most 300 frames, until the manager's player changes
            // back.
            for (int i = 0; i < 300 && Plane == second; i++) Touch(true, -3, 0);
            Assert.Same(first, Plane);
            Assert.True(Vector3.Distance(second.transform.position, Ship.position) < 0.05f);
            // Swapping back turns movement and attack on again on the first plane's ship.
            Assert.True(Ship.GetComponent<Player_Movement>().enabled && Ship.GetComponent<Player_Attack_1>().enabled);
            Touch(false, -3, 0);
            Hold(1, 0, 60);
            Assert.True(Ship.position.x > 0);
            // Pressing the slot of the plane already flying leaves the first plane in place.
            game.planeBar.OnPressButtonChangeTypePlayer(0);
            Hold(1, 0, 30);
            Assert.Same(first, Plane);

            // Two swap requests five frames apart still end on the second plane, with its drones
            // in place.
            game.manager.PostEvent(EventID.GPChangePlanes, 1);
            Hold(1, 0, 5);
            game.manager.PostEvent(EventID.GPChangePlanes, 1);
            Hold(1, 0, 30);
            Assert.False(first.activeSelf);
            Assert.Equal(new Vector3(3, -1, 0), Plane.transform.GetChild(3).localPosition);
        }

        [Fact]
        public void ABossArrivalHoldsThePlaneUnhurtUntilItsTimeIsOver()
        {
            Stage(false);
            var boss = PoolingManager.GetObject(5001, new Vector3(0, 0, 7));
            boss.SetActive(true);
            // While the boss arrives, holding at (2, -3) does not carry the ship past x 0.5, and
            // 10 damage leaves health at 100.
            boss.GetComponent<IPath>().SetPath(2, Vector2.zero, 0, 0, 1);
            Hold(2, -3, 60);
            Assert.True(Ship.position.x < 0.5f);
            Plane.GetComponent<IDamageable>().TakeDamage(new Damager(10));
            Assert.Equal(100f, Health);
            // After 19 s the hold is lifted, and a fresh touch moves the ship right again.
            EngineHost.Run(19f);
            Touch(false, 2, -3);
            Hold(2, -3, 60);
            Assert.True(Ship.position.x > 1.5f);
        }

        [Fact]
        public void HeldItemsPowerUpAndShieldThePlaneOnceEach()
        {
            GameDatas.ItemPowerup = 1;
            GameDatas.ItemShield = 1;
            // Set before Stage so the test can show that loading a stage clears it.
            Player_Ingame.IsPowerUp = true;
            Stage();
            Assert.False(Player_Ingame.IsPowerUp);
            game.planeBar.OnPressButtonUseItem(0);
            game.planeBar.OnPressButtonUseItem(1);
            Assert.True(Player_Ingame.IsPowerUp && Player_Ingame.IsOnShield);
            // Using an item takes one from its stored count, so both counts go from 1 to 0.
            Assert.Equal(new[] { 0, 0 }, new[] { GameDatas.ItemPowerup, GameDatas.ItemShield });
            Plane.GetComponent<IDamageable>().TakeDamage(new Damager(10));
            Assert.Equal(100f, Health);
            game.planeBar.OnPressButtonChangeTypePlayer(1);
            EngineHost.Run(0.3f);
            // After a swap and 660 more frames, both effects have ended, and pressing the powerup
            // button with none left does not turn it on again.
            Hold(0, -5, 660);
            game.planeBar.OnPressButtonUseItem(0);
            Assert.False(Player_Ingame.IsPowerUp || Player_Ingame.IsOnShield);
        }

        [Fact]
        public void EnemyShotsHurtThePlaneAndBreakTheCombo()
        {
            Stage();
            var gunner = PoolingManager.GetObject(3001, new Vector3(0, 0, 6));
            gunner.SetActive(true);
            // Over 3 s, this gunner's shots take 10 health.
            EngineHost.Run(3f);
            Assert.Equal(90f, Health);
            gunner.SetActive(false);
            Assert.Equal("Combo lost", Get<TextMeshPro>(GP_Effects.instance, "textEfx").text);
            // Exactly one entry in posted equals OnPlayerTakeDamage.
            Assert.Single(posted, EventID.OnPlayerTakeDamage);
        }

        [Fact]
        public void TheFlameTurnsToTheNearestEnemyAndBurnsIt()
        {
            // Slot 0 holds plane 1002, the plane with the flame turret at ship child 1.
            SavePrefs.SetInt("PlaneSlot_0", 1002);
            Stage();
            var turret = Ship.GetChild(1);
            var enemy = PoolingManager.GetObject(3001, new Vector3(2, -2, 6));
            enemy.SetActive(true);
            EngineHost.Run(0.2f);
            Assert.True(enemy.GetComponent<Sub_Enemy>().GetCurrentHealth() < 3);
            // The enemy is below and right of the ship, so the turret turns clockwise to about
            // 320–340 degrees.
            Assert.InRange(turret.eulerAngles.z, 320, 340);
            EngineHost.Run(1f);
            Assert.False(enemy.GetComponent<Sub_Enemy>().IsAlive());
            EngineHost.Run(2f);
            // Unity reports eulerAngles in [0, 360), so a turret back at rest reads near 0 or just
            // under 360.
            Assert.True(turret.eulerAngles.z < 1 || turret.eulerAngles.z > 359);
        }

        [Fact]
        public void WinningLocksThePlaneFliesItOffAndOpensTheVictoryBoard()
        {
            SaveDrones();
            Stage();
            // Twenty 3002 kills meet the stage goal; the test further down shows that OnVictory
            // without kills fails.
            for (int i = 0; i < 20; i++) game.manager.PostEvent(EventID.OnEnemyDie, 3002);
            EngineHost.Run(2f);
            var ship = Ship;
            var drone = Plane.transform.GetChild(2).GetComponent<Player_Drone>();
            game.manager.PostEvent(EventID.OnVictory);
            // Victory switches off the ship's attack at once.
            Assert.False(ship.GetComponent<Player_Attack_1>().enabled);
            Assert.Equal(2, SavePrefs.GetInt("DailyQuest_1", 0));
            // The victory object shows and the drones stop after 6.1 s; one second later the ship
            // is above y 0, and 1.1 s after that time is frozen with the board open.
            EngineHost.Run(6.1f);
            Assert.True(Get<GameObject>(game.manager, "victory").activeSelf);
            Assert.False(Get<bool>(drone, "running"));
            EngineHost.Run(1f);
            Assert.True(ship.position.y > 0);
            EngineHost.Run(1.1f);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(game.victory.gameObject.activeSelf);
            Assert.Equal("Sfx_Victory", Sound);
        }

        [Fact]
        public void EndingWithAGoalUnmetIsAFailure()
        {
            Stage();
            // No goal was met, so OnVictory leads to the failure path.
            game.manager.PostEvent(EventID.OnVictory);
            Assert.True(Get<GameObject>(game.manager, "failed").activeSelf);
            Assert.Contains(EventID.OnFailed, posted);
            // Failing stops the map scrolling at once, and the failed board opens about 3 s later.
            Assert.Equal(0f, game.manager.mapController.speed);
            EngineHost.Run(3.1f);
            Assert.True(game.failed.gameObject.activeSelf);
            Assert.Equal("Sfx_Lose", Sound);
        }

        [Fact]
        public void HomeAfterALossLetsTimeRunOnlyOnceTheCurtainHasClosed()
        {
            Stage();
            // A boss is active when the failure starts.
            PoolingManager.GetObject(5001, new Vector3(0, 4, 7)).SetActive(true);
            game.manager.PostEvent(EventID.OnVictory);
            EngineHost.Run(3.1f);
            game.failed.OnPressedButtonHome();
            // Time stays frozen while the curtain closes; between 0.45 s and 0.55 s it runs again
            // and Menu is the active scene.
            EngineHost.Run(0.45f);
            Assert.Equal(0f, Time.timeScale);
            EngineHost.Run(0.1f);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void DyingOffersARebornForGemsThenFails()
        {
            SaveDrones();
            GameDatas.Gems = 25;
            Stage();
            var drone = Plane.transform.GetChild(2).GetComponent<Player_Drone>();
            // Fixes the ship's position so the test can check where the new plane appears.
            Ship.position = new Vector3(1, -2, 5);
            Plane.GetComponent<IDamageable>().TakeDamage(new Damager(1000));
            // The reborn board is not open at 1.9 s after death, but it is by 2.1 s, with time
            // frozen and all 3 continues left.
            EngineHost.Run(1.9f);
            Assert.False(game.reborn.gameObject.activeSelf);
            EngineHost.Run(0.2f);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("Continue?: 3/3", Get<TextMeshPro>(game.reborn, "textCount").text);
            var dead = Plane;
            // The dead plane hides its first two children.
            Assert.False(dead.transform.GetChild(0).gameObject.activeSelf || dead.transform.GetChild(1).gameObject.activeSelf);
            game.reborn.OnPressedButtonContinue();
            Assert.Equal(1f, Time.timeScale);
            // Continuing costs 10 gems here (25 to 15), builds a new plane at the old spot, moves
            // the drones onto it and restores full health.
            Assert.Equal(15, GameDatas.Gems);
            Assert.NotSame(dead, Plane);
            Assert.Same(Plane.transform, drone.transform.parent);
            Assert.Equal(new Vector3(1, -2, 5), Plane.transform.position);
            Assert.Equal(100f, Health);

            // Stops the new ship moving so it stays put for the second death.
            Ship.GetComponent<Player_Movement>().enabled = false;
            EngineHost.Run(3.1f);
            Plane.GetComponent<IDamageable>().TakeDamage(new Damager(1000));
            EngineHost.Run(2.1f);
            Assert.Equal("Continue?: 2/3", Get<TextMeshPro>(game.reborn, "textCount").text);
            // If continue is not pressed within 4.5 s, the board closes and the stage fails: the
            // map stops, OnFailed is posted and the drones stop.
            EngineHost.Run(4.5f);
            Assert.False(game.reborn.gameObject.activeSelf);
            Assert.Equal(0f, game.manager.mapController.speed);
            Assert.Contains(EventID.OnFailed, posted);
            Assert.False(Get<bool>(drone, "running"));
            EngineHost.Run(3.1f);
            Assert.True(game.failed.gameObject.activeSelf);
        }

        [Fact]
        public void ATrialPlaneFailsAtOnce()
        {
            GameDatas.Gems = 25;
            // Trial mode loads the plane in tryId whatever the saved slot holds.
            GP_Manager.tryModePlayer = true;
            GP_Manager.tryId = 1002;
            Stage();
            Assert.Equal(1002, Plane.GetComponent<ObjectPool>().id);
            Assert.False(Ship.GetComponent<Player_Attack_2>().enabled);
            Plane.GetComponent<IDamageable>().TakeDamage(new Damager(1000));
            // Even with gems on hand, a trial plane that dies fails at once, with no reborn offer.
            Assert.Contains(EventID.OnFailed, posted);
        }
    }
}

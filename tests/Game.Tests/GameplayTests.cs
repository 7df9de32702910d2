/*
 * Drives the Game scene from LoadGame, or single components, through engine frames and checks
 * gameplay rules by their events and visible state: wave spawning, misses and the single victory,
 * kill and combo goals, the debug clock, touch steering with slowed time, the tutorial's first
 * touch, pause, and a copied path. Each test gets a fresh engine from EngineTest, and Dispose
 * fails the test if any script logged an error. Listeners are attached to game.manager or to a
 * spawner before the frames they are meant to observe are run.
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
    /// The gameplay services: waves, stage goals, debug time, touch, tutorial and pause.
    /// </summary>
    public class GameplayTests : EngineTest
    {
        [Fact]
        public void WavesSpawnAlongTheirWaypointsMissTheOnesThatGetAwayAndEndInOneVictory()
        {
            var game = LoadGame();
            // Locking the player's actions for float.MaxValue, parking the ship in a corner and
            // turning the shield on keep the player out of the fight, so enemies escape or are
            // killed only by the test.
            game.manager.player.GetComponent<IPlayerAction>().ActionLockTime(float.MaxValue);
            game.manager.player.transform.GetChild(0).position = new Vector3(4.8f, -8.5f, 5);
            Player_Ingame.IsOnShield = true;
            var spawned = new List<GameObject>();
            var missed = new List<object>();
            int ended = 0;
            // spawned records only spawner 0's enemies and ended only spawner 2's end, while
            // missed collects the id posted with each OnEnemyMiss.
            game.spawners[0].onSpawnEnemy += spawned.Add;
            game.spawners[2].onSpawnEnded += () => ended++;
            game.manager.RegisterListener(EventID.OnEnemyMiss, missed.Add);

            // Spawner 0 spawns nothing in the first 0.9 s and seven enemies by 4.9 s.
            EngineHost.Run(0.9f);
            Assert.Empty(spawned);
            EngineHost.Run(4f);
            Assert.Equal(7, spawned.Count);
            // Enemy i is parented under game.enemies and follows the spawner's private list named
            // listPoints plus i+1, so the first enemy uses listPoints1.
            for (int i = 0; i < 7; i++)
            {
                Assert.Same(game.enemies, spawned[i].transform.parent);
                Assert.Equal(Get<List<Vector3>>(game.spawners[0], "listPoints" + (i + 1)), spawned[i].GetComponent<MoveEnemy>().waypoints);
            }
            // Registered only now, so the count covers just the kills below.
            int victories = 0;
            game.manager.RegisterListener(EventID.OnVictory, e => victories++);
            // After 21 more seconds there are 21 misses with id 3002, no enemy from spawner 0 is
            // still active, and spawner 2 has ended once.
            EngineHost.Run(21f);
            Assert.Equal(21, missed.FindAll(id => (int)id == 3002).Count);
            Assert.DoesNotContain(spawned, e => e.activeSelf);
            Assert.Equal(1, ended);

            // Waves that escape raise no victory on their own.
            Assert.Equal(0, victories);
            var boss = game.enemies.GetComponentInChildren<Sub_Boss_5>();
            // Killing every other active enemy and an extra pooled object from id 3001 still
            // leaves the boss alive, so no victory is raised; only the boss's death raises exactly
            // one.
            foreach (Transform enemy in game.enemies)
                if (enemy.gameObject.activeSelf && enemy != boss.transform) enemy.GetComponent<IDamageable>().TakeDamage(new Damager(1e6f), true);
            var mapEnemy = PoolingManager.GetObject(3001, new Vector3(0, 3, 6));
            mapEnemy.SetActive(true);
            mapEnemy.GetComponent<IDamageable>().TakeDamage(new Damager(1e6f), true);
            EngineHost.Run(1f);
            Assert.Equal(0, victories);
            boss.TakeDamage(new Damager(1e6f), true);
            EngineHost.Run(0.1f);
            Assert.Equal(1, victories);
        }

        [Fact]
        public void StageGoalsCountKillsAndCombos()
        {
            // Stage 1 at level 2 starts with a kill goal of 16.
            var game = LoadGame(1, 2);
            var kill = Get<TextMeshPro>(game.quests, "textQuestKill");
            var effect = Get<TextMeshPro>(GP_Effects.instance, "textEfx");
            Assert.Equal("16", kill.text);

            // Five kills of 3002 lower the goal to 11, so the kill of 5101 is not counted toward
            // it, yet it still shows Nice!.
            for (int i = 0; i < 5; i++) game.manager.PostEvent(EventID.OnEnemyDie, 3002);
            game.manager.PostEvent(EventID.OnEnemyDie, 5101);
            Assert.Equal(new[] { "11", "Nice!" }, new[] { kill.text, effect.text });
            // A miss of 5101 keeps the combo, while a miss of 3002 breaks it.
            game.manager.PostEvent(EventID.OnEnemyMiss, 5101);
            Assert.Equal("Nice!", effect.text);
            game.manager.PostEvent(EventID.OnEnemyMiss, 3002);
            Assert.Equal("Combo lost", effect.text);
            game.manager.PostEvent(EventID.OnEnemyDie, 3002);
            // Taking damage right after a kill shows no new text.
            game.manager.PostEvent(EventID.OnPlayerTakeDamage);
            Assert.Equal("Combo lost", effect.text);
            // Twenty more kills, 26 in all against the goal of 16, show Excellent! and play
            // Completed on both quest items.
            for (int i = 0; i < 20; i++) game.manager.PostEvent(EventID.OnEnemyDie, 3002);
            Assert.Equal(new[] { "Excellent!", "Completed", "Completed" }, new[] { effect.text,
                Get<GameObject[]>(game.quests, "allStageQuests")[0].GetComponent<Animator>().playedState,
                Get<GameObject[]>(game.quests, "allStageQuests")[1].GetComponent<Animator>().playedState });
            Assert.True(game.quests.IsQuestCompleted());
        }

        [Fact]
        public void DebugTimeCountsFromTheStartAndFillsItsLabels()
        {
            // The debug component is built on its own, switched into debug mode and finished
            // before any frame runs.
            var debug = GameScene.Debug(100);
            EngineHost.Set(debug, "isDebugMode", true);
            Build.Finish();
            // One second passes before OnStartGame, and after two more seconds the clock reads
            // about 2, so it counts from the start event rather than from load.
            EngineHost.Run(1f);
            debug.PostEvent(EventID.OnStartGame);
            EngineHost.Run(2f);
            Assert.Equal(2f, debug.GetTimeGame(), 1);
            Assert.Equal("60", Get<TextMesh>(debug, "textFPS").text);
            Assert.StartsWith("Map 2: 2", Get<TextMesh>(debug, "textTime").text);
            Assert.True(debug.transform.GetChild(0).gameObject.activeSelf);
        }

        [Fact]
        public void TouchMovesTheShipWithinItsBoundsAndTimeSlowsWhileReleased()
        {
            var game = LoadGame();
            var ship = game.manager.player.transform.GetChild(0);
            var ui = game.manager.player.transform.GetChild(1);
            // Touch maps world (3, -2) to screen (840, 760) on the 1080 by 1920 screen; the first
            // held frame already shows the ui's second child.
            Touch(true, 3, -2);
            Assert.True(ui.GetChild(1).gameObject.activeSelf);
            // After 30 held frames the ship has moved toward the finger and is banking, with its y
            // angle above 180.
            for (int i = 0; i < 30; i++) Touch(true, 3, -2);
            Assert.True(ship.position.x > 2.5f && ship.position.y > -2.5f);
            Assert.True(ship.eulerAngles.y > 180);
            // World x 9 maps to screen x 1440, past the 1080-pixel width, and the ship stops at
            // its bound of x 4.8.
            for (int i = 0; i < 60; i++) Touch(true, 9, -2);
            Assert.Equal(4.8f, ship.position.x, 3);
            // Lifting the finger shows the ui's first child and levels the ship.
            Touch(false, 9, -2);
            Assert.True(ui.GetChild(0).gameObject.activeSelf);
            Assert.Equal(0f, ship.eulerAngles.y);
            // One second with the finger up slows time below 0.2; holding again for 60 frames
            // brings it back above 0.9.
            EngineHost.Run(1f);
            Assert.True(Time.timeScale < 0.2f);
            for (int i = 0; i < 60; i++) Touch(true, 0, 0);
            Assert.True(Time.timeScale > 0.9f);

            // With TypeControl set to 1, a held touch at (-1, 1) leaves the ship's x where it was
            // to one decimal place.
            Player_Datas.TypeControl = 1;
            Touch(false, 0, 0);
            Vector3 before = ship.position;
            for (int i = 0; i < 40; i++) Touch(true, -1, 1);
            Player_Datas.TypeControl = 0;
            Assert.Equal(before.x, ship.position.x, 1);
            // While gamePaused is set, held touches do not move the ship.
            GP_Manager.gamePaused = true;
            for (int i = 0; i < 10; i++) Touch(true, 3, 3);
            Assert.Equal(before.x, ship.position.x, 1);
        }

        [Fact]
        public void TheGameTutorialWaitsForTheFirstTouch()
        {
            // Stage 0 has a tutorial, so LoadGame returns once inTut is set instead of waiting for
            // the game to start.
            var game = LoadGame(0);
            Assert.True(GameTutorial.inTut);
            Assert.True(GP_Manager.HasTut());
            Assert.True(Get<GameObject>(game.tutorial, "hint").activeSelf);
            // A full second passes without the game starting; the first held touch starts it, ends
            // the tutorial and hides the hint.
            EngineHost.Run(1f);
            Assert.False(GP_Manager.gameStarted);
            Touch(true, 0, 0);
            Assert.True(GP_Manager.gameStarted);
            Assert.False(GP_Manager.HasTut());
            Assert.False(GameTutorial.inTut);
            Assert.False(Get<GameObject>(game.tutorial, "hint").activeSelf);
        }

        [Fact]
        public void PauseStopsTimeUntilResumed()
        {
            var game = LoadGame();
            // Pausing sets timeScale to 0; resuming sets it back to 1 and hides the pause board.
            game.pause.OnPressedButtonPause();
            Assert.True(GP_Manager.gamePaused);
            Assert.Equal(0f, Time.timeScale);
            game.pause.OnPressedButtonResume();
            Assert.False(GP_Manager.gamePaused);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(game.pause.gameObject.activeSelf);
        }

        [Fact]
        public void PathGizmoCopiesPath1030OneUnitHigher()
        {
            // The component is made with no fields set, and after one frame its listPoints holds
            // the four points below.
            var copy = Make<PathGizmo>();
            EngineHost.Frame();
            Assert.Equal(new[] { new Vector2(-3, 1), new Vector2(0, 4), new Vector2(3, 1), new Vector2(0, -2) }, Get<Vector2[]>(copy, "listPoints"));
        }
    }
}

/*
 * Drives both scenes from a console program: a sceneLoaded handler builds the Menu or Game scene
 * by hand as each loads, and Main presses the buttons a player would while pumping frames through
 * EngineHost. Main seeds a save, opens a stage, buys a shield, plays it through Play, presses home
 * and checks that the menu loaded a second time. Play steers the input toward the lowest enemy
 * each frame and reads the end boards for the outcome. Reporter prints one line per event; the
 * exit code is 0 only when the menu came back and EngineHost logged no errors.
 */
using System;
using Observer;
using SkyWar;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The host's part: it builds each scene as it loads, runs the frames, and plays a stage as a
    /// player would, through the input and the boards' own buttons. It prints what happens.
    /// </summary>
    public static class Program
    {
        private static MenuScene.Menu menu;
        private static GameScene.Game game;
        private static int menuLoads;

        public static int Main()
        {
            // Any scene not named Menu is built as the Game scene. Watch runs on every load: on
            // the first Menu load game is still null, and on a later one it gets the last Game
            // built.
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                Console.WriteLine("scene loaded: " + scene.name);
                if (scene.name == "Menu") { menu = MenuScene.Build(); menuLoads++; }
                else game = GameScene.Build();
                Reporter.Watch(game);
            };
            // A returning player's save: some coins for the stage info's shop, and a drone.
            GameDatas.Coins = 500;
            // 2001 is the id of a drone prefab in the Game scene's pool.
            SavePrefs.SetInt("DroneSlot_0", 2001);
            Console.WriteLine(string.Format("energy {0}, coins {1}", GameDatas.Energy, GameDatas.Coins));
            SceneManager.LoadScene("Menu");
            // This frame carries out the load, so the handler runs and menu is built before its
            // boards are used below.
            EngineHost.Frame();

            // Opens stage 0's info board, backs out and opens it again, then buys item 1 with the
            // seeded coins.
            menu.maps.OnPressedButtonStage(0);
            menu.info.OnPressedButtonBack();
            menu.maps.OnPressedButtonStage(0);
            menu.info.OnPressedButtonBuyItem(1);
            Console.WriteLine("bought a shield: " + GameDatas.ItemShield);
            menu.info.OnPressedButtonPlay();
            // At 1/60 of a second per frame, up to about 120 frames for the Game scene to load.
            Run(2, () => game != null);
            if (game == null) return Fail("the Game scene did not load");

            string outcome = Play();
            if (outcome == null) return Fail("the stage did not end");
            Console.WriteLine("outcome: " + outcome + ", goals met: " + GP_StageQuests.instance.IsQuestCompleted() + ", coins collected: " + GP_Manager.coins);
            // Home is pressed on whichever end board Play saw open.
            if (outcome == "victory") game.victory.OnPressedButtonHome(); else game.failed.OnPressedButtonHome();
            // Stops once the second Menu load has been counted.
            Run(3, () => menuLoads == 2);
            Console.WriteLine(string.Format("energy {0}, coins {1}", GameDatas.Energy, GameDatas.Coins));
            Console.WriteLine(menuLoads == 2 ? "back in the menu" : "the menu did not load");
            return menuLoads == 2 && EngineHost.Errors.Count == 0 ? 0 : 1;
        }

        private static int Fail(string why)
        {
            Console.WriteLine("failed: " + why);
            return 1;
        }

        /// <summary>
        /// Frames until done says so, or seconds have passed.
        /// </summary>
        private static void Run(float seconds, Func<bool> done)
        {
            // t grows by 1/60 per frame and done is checked before each frame, so Run(2, ...)
            // pumps about 120 frames at most, and none if done is already true.
            for (float t = 0; t < seconds && !done(); t += 1f / 60) EngineHost.Frame();
        }

        /// <summary>
        /// Touches the screen, then keeps the finger under the lowest enemy while the plane fires;
        /// swaps the plane once and uses the shield; returns which end board opened.
        /// </summary>
        private static string Play()
        {
            var camera = game.manager.cameraPlayer;
            bool swapped = false, shielded = false;
            GameObject plane = null;
            // 150 seconds is about 9000 frames; null comes back if no end board opened by then.
            for (float t = 0; t < 150; t += 1f / 60)
            {
                if (game.victory.gameObject.activeSelf) return "victory";
                if (game.failed.gameObject.activeSelf) return "failure";
                // A spawn is a player object other than the last one seen, so a respawned plane
                // counts again.
                bool spawned = game.manager.player != null && game.manager.player != plane;
                if (spawned)
                {
                    plane = game.manager.player;
                    Console.WriteLine("plane spawned: " + plane.GetComponent<ObjectPool>().id);
                }
                if (game.reborn.gameObject.activeSelf) game.reborn.OnPressedButtonContinue();
                // The default target is (0, -6); only active enemies between y = -4 and y = 9
                // count, and the lowest of them sets the target's x.
                Vector3 target = new Vector3(0, -6, 0);
                float lowest = float.MaxValue;
                foreach (Transform enemy in game.enemies)
                {
                    if (enemy.gameObject.activeSelf && enemy.position.y > -4 && enemy.position.y < 9 && enemy.position.y < lowest)
                    {
                        lowest = enemy.position.y;
                        target.x = enemy.position.x;
                    }
                }
                // World x of -5.4 to 5.4 and y of -9.6 to 9.6 span the screen: the default target
                // (0, -6) maps to half the width and (-6 / 9.6 + 1) / 2 = 0.1875 of the height.
                var screen = new Vector3((target.x / 5.4f + 1) / 2 * camera.pixelWidth, (target.y / 9.6f + 1) / 2 * camera.pixelHeight, 0);
                // The finger lifts while the tutorial's hint asks for a touch, and as a plane
                // spawns, to touch it anew.
                EngineHost.SetMouse(!spawned && (!GameTutorial.inTut || !Input.GetMouseButton(0)), screen);
                // Slot 1 is chosen once, on the first frame past 15 seconds with the stage
                // started.
                if (GP_Manager.gameStarted && !swapped && t > 15)
                {
                    swapped = true;
                    Console.WriteLine("swapping the plane");
                    game.planeBar.OnPressButtonChangeTypePlayer(1);
                }
                // The shield, item 1, is used once, on the first frame past 27 seconds with the
                // stage started.
                if (GP_Manager.gameStarted && !shielded && t > 27)
                {
                    shielded = true;
                    Console.WriteLine("using the shield");
                    game.planeBar.OnPressButtonUseItem(1);
                }
                EngineHost.Frame();
            }
            return null;
        }
    }

    /// <summary>
    /// Prints one line for each thing that happens in a scene.
    /// </summary>
    public class Reporter : MonoBehaviour
    {
        public static void Watch(GameScene.Game game)
        {
            // Each scene load makes a new Reporter object with its own listeners.
            var reporter = new GameObject("Reporter").AddComponent<Reporter>();
            reporter.RegisterListener(EventID.OpenBoard, e => Console.WriteLine("board opened: " + ((BoardEvent)e).id));
            reporter.RegisterListener(EventID.OnStartGame, e => Console.WriteLine("stage started"));
            reporter.RegisterListener(EventID.GPChangePlanes, e => Console.WriteLine("plane slot " + e + " asked for"));
            reporter.RegisterListener(EventID.OnEnemyDie, e => Console.WriteLine("enemy " + e + " killed"));
            reporter.RegisterListener(EventID.OnEnemyMiss, e => Console.WriteLine("enemy " + e + " missed"));
            // The printed total is GP_Manager.coins plus the event's amount.
            reporter.RegisterListener(EventID.CollectCoins, e => Console.WriteLine("coins collected: " + (GP_Manager.coins + (int)e)));
            reporter.RegisterListener(EventID.OnPlayerDie, e => Console.WriteLine("plane down"));
            reporter.RegisterListener(EventID.OnVictory, e => Console.WriteLine("last wave gone, goals met: " + GP_StageQuests.instance.IsQuestCompleted()));
            reporter.RegisterListener(EventID.OnFailed, e => Console.WriteLine("stage failed"));
            // Skipped when game is null; each spawner's closure keeps its own count, so only a
            // wave's first spawn prints, numbered from 1.
            for (int i = 0; game != null && i < game.spawners.Count; i++)
            {
                int wave = i + 1, count = 0;
                game.spawners[i].onSpawnEnemy += e => { if (count++ == 0) Console.WriteLine("wave " + wave + " spawning"); };
            }
            reporter.RegisterListener(EventID.GRUpdate, e => Console.WriteLine(string.Format("wallet: coins {0}, gems {1}, energy {2}", GameDatas.Coins, GameDatas.Gems, GameDatas.Energy)));
        }
    }
}

using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// A fresh engine for each test, which fails if a script threw.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected EngineTest()
        {
            EngineHost.Reset();
            language.LanguageManager.language = language.Language.English;
            SkyWar.GP_Manager.tryModePlayer = SkyWar.GP_Manager.tryModeDrone = false;
            SpaceShooter.Player.Player_Ingame.IsPowerUp = SpaceShooter.Player.Player_Ingame.IsOnShield = false;
        }

        /// <summary>
        /// The Game scene of a stage, run until the stage has started (or its tutorial waits).
        /// </summary>
        protected static Example.GameScene.Game LoadGame(int stage = 1, int level = 0)
        {
            SkyWar.GP_Manager.stageIndex = stage;
            SkyWar.GP_Manager.stageLevel = level;
            var game = Example.GameScene.Build();
            for (int i = 0; i < 300 && !SkyWar.GP_Manager.gameStarted && !SkyWar.GameTutorial.inTut; i++) EngineHost.Frame();
            return game;
        }

        /// <summary>
        /// The finger, held or lifted, over a world point, for one frame.
        /// </summary>
        protected static void Touch(bool held, float x, float y)
        {
            EngineHost.SetMouse(held, new Vector3((x / 5.4f + 1) / 2 * 1080, (y / 9.6f + 1) / 2 * 1920, 0));
            EngineHost.Frame();
        }

        /// <summary>
        /// The Menu scene, loaded as the example host loads it.
        /// </summary>
        protected static Example.MenuScene.Menu LoadMenu()
        {
            Example.MenuScene.Menu menu = null;
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (scene.name == "Menu") menu = Example.MenuScene.Build();
            };
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
            EngineHost.Frame();
            return menu;
        }

        public virtual void Dispose()
        {
            Assert.Empty(EngineHost.Errors.Select(e => e.ToString()));
        }

        /// <summary>
        /// An object with the component, under parent, its serialized fields set as a scene's
        /// would be, in pairs of name and value.
        /// </summary>
        protected static T Make<T>(Transform parent = null, bool active = true, params object[] fields) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            var c = go.GetComponent<T>() ?? go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2) EngineHost.Set(c, (string)fields[i], fields[i + 1]);
            go.SetActive(active);
            return c;
        }

        protected static T Get<T>(object target, string field)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}

/*
 * Checks the reward boards against built scenes: box layout and staged crediting in Stage_Rewards,
 * the reward preview in the menu's stage info, the energy purchase in the shop, victory crediting,
 * daily quest progress and collection, the quest bar's buttons and the unlock popup's stats. Some
 * tests load whole scenes through LoadMenu or the scene builders followed by Build.Finish. Others
 * build a single component with Make, passing private field names and values in alternating pairs.
 * Results are read from private fields through Get and from GameDatas.
 */
using System;
using System.Collections.Generic;
using Example;
using Observer;
using SkyWar;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Example.Build;

namespace Game.Tests
{
    /// <summary>
    /// The boards the given code opens, stage rewards and daily quests.
    /// </summary>
    public class RewardsTests : EngineTest
    {
        /// <summary>
        /// Transform whose children are the reward boxes; in these tests child order follows coins,
        /// gems, shield, then power.
        /// </summary>
        private static Transform Boxes(Stage_Rewards rewards) { return Get<Transform>(rewards, "parentBonus"); }

        /// <summary>
        /// Text shown on the BonusBox at child i.
        /// </summary>
        private static string BoxValue(Transform boxes, int i) { return Get<TextMeshPro>(boxes.GetChild(i).GetComponent<BonusBox>(), "textValue").text; }

        [Fact]
        public void StageRewardsLayOutTheBoxesAndCreditThemInOrder()
        {
            var victory = GameScene.Victory();
            Build.Finish();
            victory.gameObject.SetActive(true);
            var rewards = Get<Stage_Rewards>(victory, "stageRewards");
            var boxes = Boxes(rewards);
            var bonus = new Bonus { bonusCoins = 10, bonusGems = 2, bonusShield = 1, bonusPower = 1 };

            rewards.SetMission(false, bonus);
            Assert.Equal(4, boxes.childCount);
            // Four boxes are spaced 2.2 apart and centred on zero, which gives -3.3, -1.1, 1.1 and
            // 3.3.
            Assert.Equal(new[] { -3.3f, -1.1f, 1.1f, 3.3f }, Array.ConvertAll(new[] { 0, 1, 2, 3 }, i => (float)Math.Round(boxes.GetChild(i).localPosition.x, 2)));
            Assert.Equal("2", BoxValue(boxes, 1));
            // With a single reward, only child 0 stays active and it moves to x 0.
            rewards.SetMission(false, new Bonus { bonusGems = 5 });
            Assert.Equal(0f, boxes.GetChild(0).localPosition.x);
            Assert.Equal(new[] { true, false, false, false }, Array.ConvertAll(new[] { 0, 1, 2, 3 }, i => boxes.GetChild(i).gameObject.activeSelf));

            rewards.SetMission(false, bonus);
            // Time is frozen as on the victory board, yet crediting still advances.
            Time.timeScale = 0;
            int called = 0;
            // Coins are paid at once, then gems at 0.25 s, shield at 0.45 s, power at 0.65 s and
            // the callback at 0.85 s, about 0.2 s apart.
            rewards.SetMissionVictory(false, bonus, () => called++);
            Assert.Equal(new[] { 10, 0 }, new[] { GameDatas.Coins, GameDatas.Gems });
            EngineHost.Run(0.25f);
            Assert.Equal(new[] { 2, 0 }, new[] { GameDatas.Gems, GameDatas.ItemShield });
            EngineHost.Run(0.2f);
            Assert.Equal(new[] { 1, 0 }, new[] { GameDatas.ItemShield, GameDatas.ItemPowerup });
            EngineHost.Run(0.2f);
            Assert.Equal(new[] { 1, 0 }, new[] { GameDatas.ItemPowerup, called });
            EngineHost.Run(0.2f);
            Assert.Equal(1, called);
            Assert.True(Get<GameObject>(boxes.GetChild(3).GetComponent<BonusBox>(), "claimed").activeSelf);

            // With the first argument true, the callback runs at once and no coins are added
            // again.
            rewards.SetMissionVictory(true, bonus, () => called++);
            Assert.Equal(new[] { 2, 10 }, new[] { called, GameDatas.Coins });
        }

        [Fact]
        public void StageInfoShowsTheChosenLevelsRewards()
        {
            var menu = LoadMenu();
            // Level 0 of stage 1 shows a single 200 box; level 1 shows 400, 2 and 5.
            menu.maps.OnPressedButtonStage(1);
            var boxes = Boxes(Get<Stage_Rewards>(menu.info, "stageRewardScript"));
            Assert.Equal("200", BoxValue(boxes, 0));
            Assert.Equal(1, boxes.childCount);
            menu.info.OnPressedButtonChangeStageLevel(1);
            Assert.Equal(new[] { "400", "2", "5" }, new[] { BoxValue(boxes, 0), BoxValue(boxes, 1), BoxValue(boxes, 2) });
        }

        [Fact]
        public void ShopSellsEnergyForGemsAndOpensOnItsBar()
        {
            var menu = LoadMenu();
            // The flag opens the energy bar, and opening the shop clears it.
            Board_Shop.openBar = true;
            menu.maps.PostEvent(EventID.OpenBoard, new BoardEvent(BoardID.BoardShop, LoadBoardMode.Additive));
            Assert.True(Get<GameObject>(menu.shop, "energyBar").activeSelf);
            Assert.False(Board_Shop.openBar);

            GameDatas.Energy = 50;
            menu.shop.OnPressedButtonBuyEnergy();
            Assert.Equal("Not enough gems", Get<TextMeshPro>(menu.attention, "textLabel").text);
            Assert.Equal(50, GameDatas.Energy);
            GameDatas.Gems = 30;
            // With 30 gems, energy goes from 50 to 100 and gems from 30 to 10, so the purchase
            // costs 20 gems.
            menu.shop.OnPressedButtonBuyEnergy();
            Assert.Equal(new[] { 100, 10 }, new[] { GameDatas.Energy, GameDatas.Gems });

            // Escape closes the shop and returns to the maps board.
            EngineHost.PressKey(KeyCode.Escape);
            EngineHost.Frame();
            Assert.False(menu.shop.gameObject.activeSelf);
            Assert.True(menu.maps.gameObject.activeSelf);
        }

        [Fact]
        public void VictoryCreditsTheLevelOnceAndTheCoinsEachTime()
        {
            MenuScene.Build();
            var victory = GameScene.Victory();
            Build.Finish();
            GP_Manager.stageIndex = 0;
            GP_Manager.stageLevel = 0;
            // Coins earned in the stage; the board adds them on every open.
            GP_Manager.coins = 7;
            Time.timeScale = 0;

            victory.OpenBoard();
            EngineHost.Run(0.5f);
            Assert.True(StateDatas.GetStageLevelCompleted(0, 0));
            // The first open pays 100 for the level plus the 7 stage coins (107); the second pays
            // only the 7 (114), because the level is already completed.
            Assert.Equal(107, GameDatas.Coins);
            Assert.True(Get<GameObject>(victory, "btnHome").activeSelf);
            victory.OpenBoard();
            EngineHost.Run(0.5f);
            Assert.Equal(114, GameDatas.Coins);

            victory.OnPressedButtonHome();
            EngineHost.Run(1f);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void DailyQuestsCountShowAndPayOnce()
        {
            // Progress adds up to 350, but the quest bar reads 300/300, so progress stops at the
            // goal.
            Board_Quest.AddCountDailyQuestProcessValue((int)DailyQuest.CompleteStage, 200);
            Board_Quest.AddCountDailyQuestProcessValue((int)DailyQuest.CompleteStage, 150);
            var menu = LoadMenu();
            menu.maps.OnPressedButtonQuest();
            var rows = Get<List<QuestBarScript>>(menu.quest, "rows");
            Assert.Equal("300/300", Get<TextMeshPro>(rows[1], "textQuestProc").text);
            Assert.True(Get<GameObject>(rows[1], "btnCollect").activeSelf);
            Assert.True(Get<GameObject>(rows[0], "btnWatch").activeSelf);

            rows[1].OnPressedButtonQuestCollect();
            // A second collect pays nothing: coins stay at the one 200 payout and the button
            // hides.
            rows[1].OnPressedButtonQuestCollect();
            Assert.Equal(200, GameDatas.Coins);
            Assert.False(Get<GameObject>(rows[1], "btnCollect").activeSelf);

            rows[0].OnPressedButtonQuestGo();
            Assert.Equal("Video not ready", Get<TextMeshPro>(menu.attention, "textLabel").text);
            // Closes the attention board before retrying.
            menu.attention.SendMessage("QuitBoard");
            AdsUnity.instance.SetVideoLoaded(true);
            rows[0].OnPressedButtonQuestGo();
            Assert.True(Get<GameObject>(rows[0], "btnCollect").activeSelf);
        }

        [Fact]
        public void QuestBarShowsProgressAndTheButtonForItsState()
        {
            var slider = new GameObject("slider").AddComponent<SpriteRenderer>();
            slider.size = new Vector2(0, 0.4f);
            // Make takes alternating field names and values; sliderLength 2 is the full slider
            // width.
            var bar = Make<QuestBarScript>(null, true, "questBarRenderer", new GameObject().AddComponent<SpriteRenderer>(),
                "iconQuestRenderer", new GameObject().AddComponent<SpriteRenderer>(), "questSliderRenderer", slider, "sliderLength", 2f,
                "textQuestName", new GameObject().AddComponent<TextMeshPro>(), "textQuestDesc", new GameObject().AddComponent<TextMeshPro>(),
                "textQuestProc", new GameObject().AddComponent<TextMeshPro>(), "textQuestRewa", new GameObject().AddComponent<TextMeshPro>(),
                "btnGo", new GameObject("go"), "btnCollect", new GameObject("collect"), "btnWatch", new GameObject("watch"));
            var went = new List<int>();

            // Progress 3 of 4 on a width of 2 gives a slider width of 3 / 4 × 2 = 1.5, and the go
            // action receives the quest's first value, 3.
            bar.SetQuestBar(null, null, new Quest(3, "text_item_shield", "text_item_powerup", 3, 4, TypeQuest.Daily, 50), false, went.Add, null);
            Assert.Equal("<color=#F9D921FF>Shield</color>", Get<TextMeshPro>(bar, "textQuestName").text);
            Assert.Equal(new Vector2(1.5f, 0.4f), slider.size);
            Assert.Equal(new[] { true, false, false }, new[] { Get<GameObject>(bar, "btnGo").activeSelf, Get<GameObject>(bar, "btnWatch").activeSelf, Get<GameObject>(bar, "btnCollect").activeSelf });
            bar.OnPressedButtonQuestGo();
            Assert.Equal(new[] { 3 }, went);

            // A finished quest shows only Collect, and with the flag true the name is white rather
            // than yellow.
            bar.SetQuestBar(null, null, new Quest(0, "text_item_shield", "x", 4, 4, TypeQuest.Daily, 50), true, null, null);
            Assert.Equal("<color=white>Shield</color>", Get<TextMeshPro>(bar, "textQuestName").text);
            Assert.Equal(new[] { false, false, true }, new[] { Get<GameObject>(bar, "btnGo").activeSelf, Get<GameObject>(bar, "btnWatch").activeSelf, Get<GameObject>(bar, "btnCollect").activeSelf });
            // An unfinished quest whose first value is 0 shows Watch instead of Go.
            bar.SetQuestBar(null, null, new Quest(0, "a", "b", 1, 4, TypeQuest.Daily, 50), false, null, null);
            Assert.True(Get<GameObject>(bar, "btnWatch").activeSelf);
        }

        [Fact]
        public void UnlockPlaneShowsStatsAndClosesOnlyOnceOpened()
        {
            var nameGo = new GameObject("name");
            var name = nameGo.AddComponent<TextMeshPro>();
            nameGo.AddComponent<LanguageTextMeshPro>();
            var stats = Many(4, i => new GameObject("stat" + i).AddComponent<TextMesh>());
            var popup = Make<Unlock_Plane>(null, false, "animator", new GameObject().AddComponent<Animator>(),
                "avatar", new GameObject().AddComponent<SpriteRenderer>(), "textPlaneName", name, "listTextStats", stats,
                "listRendererStats", Many(4, i => new GameObject().AddComponent<SpriteRenderer>()), "statSprites", Many(7, i => new Sprite()));
            // Level 2 of plane 1002 drives the next-level bonuses shown in green.
            SavePrefs.SetInt("PlaneLevel_1002", 2);
            // Runs one frame so the popup's components start before use.
            EngineHost.Frame();
            int closed = 0;

            popup.SetPlaneInfo(1002, null, () => closed++);
            Assert.Equal("Dragon", name.text);
            Assert.Equal(new[] { "144<color=#2DCC91FF> + 12</color>", "8<color=#2DCC91FF> + 1</color>", "0.05", "4" }, Array.ConvertAll(stats, s => s.text));
            popup.SetPlaneInfo(1001, null, () => closed++);
            // Plane 1001 shows ∞ in its last stat.
            Assert.Equal("<color=#823094>∞</color>", stats[3].text);

            popup.SetDroneInfo(2002, null, () => closed++);
            // A drone fills only the first two stats and leaves the other texts null.
            Assert.Equal(new[] { "5<color=#2DCC91FF> + 1</color>", "3", null, null }, Array.ConvertAll(stats, s => s.text));
            popup.SetDroneInfo(2999, null, () => closed++);
            // An unknown drone id leaves every stat text null.
            Assert.Equal(new string[4], Array.ConvertAll(stats, s => s.text));

            var animator = Get<Animator>(popup, "animator");
            // Before Opened arrives, close only plays the active state.
            popup.OnPressedButtonClose();
            Assert.Equal("active", animator.playedState);
            popup.SendMessage("Opened");
            popup.OnPressedButtonClose();
            Assert.Equal("close", animator.playedState);
            popup.SendMessage("Quit");
            // Quit runs the close callback only once, and the popup ends hidden.
            popup.SendMessage("Quit");
            Assert.Equal(1, closed);
            Assert.False(popup.gameObject.activeSelf);
        }

        /// <summary>
        /// Forwards to Build.Many to make n items, each from its index.
        /// </summary>
        private static T[] Many<T>(int n, Func<int, T> make) { return Build.Many(n, make); }
    }
}

/*
 * Builds the menu and game boards and drives them through their button handlers, QuitBoard
 * messages and engine frames, checking texts, active objects, saved data and scene changes. Boards
 * are opened by static SetBoardStatic calls and answer their callback only when QuitBoard arrives
 * after they start closing. Saved values are set before LoadMenu so the menu reads them while it
 * builds. The energy and stage info tests follow boards handing off to one another: info opens the
 * attention board, and the attention board's answer opens the shop.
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
    /// The menu boards on the events, boards, scenes, saved data and languages.
    /// </summary>
    public class MenuTests : EngineTest
    {
        /// <summary>
        /// Reads the text of a board's TextMeshPro field through the reflection helper Get.
        /// </summary>
        private static string Text(Component board, string field) { return Get<TextMeshPro>(board, field).text; }

        [Fact]
        public void AttentionDialogAsksAndAnswersOnce()
        {
            // Opening a board before any Attention board exists must not invoke the callback,
            // which would throw here.
            Board_Attention.SetBoardStatic(Attention.Energy, b => throw new Exception("no board, no answer"));
            var board = MenuScene.Attention();
            Build.Finish();
            var answers = new List<bool>();
            var animator = board.GetComponent<Animator>();

            // The energy variant hides the return button and centres confirm at x 0.
            Board_Attention.SetBoardStatic(Attention.Energy, answers.Add);
            Assert.Equal("Not enough energy", Text(board, "textLabel"));
            Assert.Equal("Refill your energy in the shop.", Text(board, "textQuestion"));
            Assert.False(Get<GameObject>(board, "btnReturn").activeSelf);
            Assert.Equal(0f, Get<GameObject>(board, "btnConfirm").transform.localPosition.x);
            Assert.Equal("Open", animator.playedState);

            // Confirm only starts the Close animation; the answer comes with QuitBoard, and a
            // second QuitBoard does not answer again.
            board.OnPressedButtonConfirm();
            Assert.Equal("Close", animator.playedState);
            board.SendMessage("QuitBoard");
            board.SendMessage("QuitBoard");
            Assert.Equal(new[] { true }, answers);
            Assert.False(board.gameObject.activeSelf);

            // Escape on a Question board answers false.
            Board_Attention.SetBoardStatic(Attention.Question, answers.Add);
            board.Escape();
            board.SendMessage("QuitBoard");
            Assert.Equal(new[] { true, false }, answers);

            // A callback may reopen the board: after confirming, the board stays active as the
            // Energy variant, and confirming that answers true.
            Board_Attention.SetBoardStatic(Attention.Question, b => Board_Attention.SetBoardStatic(Attention.Energy, answers.Add));
            board.OnPressedButtonConfirm();
            board.SendMessage("QuitBoard");
            Assert.True(board.gameObject.activeSelf);
            board.OnPressedButtonConfirm();
            board.SendMessage("QuitBoard");
            Assert.Equal(new[] { true, false, true }, answers);
        }

        [Fact]
        public void EnergyBoardCountsToTheNextPointAndHandsOnToTheShop()
        {
            // Energy 40 saved 1000 s ago: at 12 an hour, one point per 300 s, 900 s add three
            // points to make 43, and the remaining 100 s leave 200 s, 03:20, until the next; 03:19
            // allows for a second ticking over.
            SavePrefs.SetInt("Energy", 40);
            SavePrefs.SetString("EnergyTimeString", DateTime.UtcNow.AddSeconds(-1000).ToString("o"));
            var menu = LoadMenu();
            menu.maps.OnPressedButtonEnergy();
            Assert.Matches("^Next energy in: 03:(19|20)$", Text(menu.energy, "textTimer"));
            Assert.Equal(43, GameDatas.Energy);
            Assert.True(Get<GameObject>(menu.energy, "parentRecovery").activeSelf);
            Assert.False(Get<TextMeshPro>(menu.energy, "textRecoveryRate").gameObject.activeSelf);

            // Return plays close, in lower case here, and QuitBoard hides the board.
            menu.energy.OnPressedButtonReturn();
            Assert.Equal("close", menu.energy.GetComponent<Animator>().playedState);
            menu.energy.SendMessage("QuitBoard");
            Assert.False(menu.energy.gameObject.activeSelf);

            // At 100 energy the board shows the hourly rate instead of the countdown.
            GameDatas.Energy = 100;
            menu.maps.OnPressedButtonEnergy();
            Assert.Equal("+12 energy an hour", Text(menu.energy, "textRecoveryRate"));
            Assert.True(Get<TextMeshPro>(menu.energy, "textRecoveryRate").gameObject.activeSelf);
            Assert.False(Get<GameObject>(menu.energy, "parentRecovery").activeSelf);

            // Buying energy opens the shop while the maps stay active.
            menu.energy.OnPressedButtonBuyEnergy();
            Assert.True(menu.shop.gameObject.activeSelf);
            Assert.True(menu.maps.gameObject.activeSelf);
        }

        [Fact]
        public void RebornBoardOffersAContinueAndCountsDownOnUnscaledTime()
        {
            GameScene.Debug(100);
            var board = GameScene.Reborn();
            Build.Finish();
            var answers = new List<bool>();

            // Continue 2 of 3 costs 10; a second press after the first answers nothing more.
            Board_Reborn.SetBoardStatic(2, 3, answers.Add);
            Assert.Equal("Continue?: 2/3", Get<TextMeshPro>(board, "textCount").text);
            Assert.Equal("10", Get<TextMesh>(board, "textCost").text);
            board.OnPressedButtonContinue();
            board.OnPressedButtonContinue();
            Assert.Equal(new[] { true }, answers);
            Assert.False(board.gameObject.activeSelf);

            // With timeScale at 0 the countdown still runs, showing 3, 2, 1 and 0 once each, then
            // answers false and closes; the slider keeps a positive width.
            EngineHost.Run(1f);
            Time.timeScale = 0;
            Board_Reborn.SetBoardStatic(1, 3, answers.Add);
            var counted = new List<string>();
            // The loop stops as soon as the board closes, with 300 frames as the limit.
            for (int i = 0; i < 300 && board.gameObject.activeSelf; i++)
            {
                EngineHost.Frame();
                string shown = Get<TextMesh>(board, "textTimer").text;
                if (shown != null && !counted.Contains(shown)) counted.Add(shown);
            }
            Assert.True(Get<SpriteRenderer>(board, "sliderRenderer").size.x > 0);
            Assert.Equal(new[] { "3", "2", "1", "0" }, counted);
            Assert.Equal(new[] { true, false }, answers);
            Assert.False(board.gameObject.activeSelf);
        }

        [Fact]
        public void LanguageBoardAppliesTheChosenLanguageAndReloadsTheMenu()
        {
            var menu = LoadMenu();
            var labels = new List<TextMeshPro>();
            // Three LanguageText labels are made, the last with a key that has no entry.
            foreach (var key in new[] { "text_language", "text_back", "text_nowhere" })
            {
                var go = new GameObject(key);
                go.SetActive(false);
                labels.Add(go.AddComponent<TextMeshPro>());
                Add<LanguageText>(go, "key", key);
                go.SetActive(true);
            }
            EngineHost.Frame();
            // The board lists two languages, the current one first and highlighted in the active
            // colour.
            menu.language.gameObject.SetActive(true);
            var items = Get<Transform>(menu.language, "parentItems");
            Color active = new Color(1, 0.85f, 0.1f);
            Assert.Equal(2, items.childCount);
            Assert.Equal(active, Get<SpriteRenderer>(items.GetChild(0).GetComponent<ItemLanguageScript>(), "barRenderer").color);

            // Choosing an item moves the highlight to it and turns the previous item white.
            menu.language.OnPressedButtonChooseLanguage(items.GetChild(1));
            Assert.Equal(active, Get<SpriteRenderer>(items.GetChild(1).GetComponent<ItemLanguageScript>(), "barRenderer").color);
            Assert.Equal(Color.white, Get<SpriteRenderer>(items.GetChild(0).GetComponent<ItemLanguageScript>(), "barRenderer").color);

            // Applying sets Vietnamese, retranslates the labels at once and leaves an unknown key
            // as its own text; a second later the active scene is Menu again and the old board
            // reads as destroyed.
            menu.language.OnPressedButtonApplyLanguage();
            Assert.Equal(language.Language.Vietnamese, language.LanguageManager.language);
            Assert.Equal(new[] { "Ngôn ngữ", "Back", "text_nowhere" }, labels.ConvertAll(l => l.text));
            EngineHost.Run(1f);
            Assert.True(menu.language == null);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);

            int changes = 0;
            // The handler calls GetText again at most four times, so if GetText raised
            // onChangeLanguage the count would end above zero instead of recursing without end.
            System.Action count = () => { if (++changes < 5) language.LanguageManager.GetText("text_back"); };
            // With the undefined language value 9, GetText gives the English text without raising
            // onChangeLanguage.
            language.LanguageManager.language = (language.Language)9;
            language.LanguageManager.onChangeLanguage += count;
            Assert.Equal("Back", language.LanguageManager.GetText("text_back"));
            language.LanguageManager.onChangeLanguage -= count;
            Assert.Equal(0, changes);
        }

        [Fact]
        public void StageInfoLeadsANewPlayerAndLocksLevelsUntilTheOneBeforeIsWon()
        {
            var menu = LoadMenu();
            var play = Get<GameObject>(menu.info, "btnPlay");
            var hand = Get<GameObject>(menu.pointer, "pointer");
            // A new player's first stage hides Play and points the hand at Back; reopening the
            // stage after Back shows Play and moves the hand onto it.
            menu.maps.OnPressedButtonStage(0);
            Assert.False(menu.maps.gameObject.activeSelf);
            Assert.False(play.activeSelf);
            Assert.True(hand.activeSelf);
            Assert.Equal(Get<GameObject>(menu.info, "btnBack").transform.position, hand.transform.position);

            menu.info.OnPressedButtonBack();
            Assert.False(hand.activeSelf);
            Assert.True(menu.maps.gameObject.activeSelf);
            menu.maps.OnPressedButtonStage(0);
            Assert.True(play.activeSelf);
            Assert.Equal(play.transform.position, hand.transform.position);

            // Level 1 stays locked, with the tip shown, until level 0 of stage 0 is completed;
            // switching to 0 and back to 1 then unlocks it and sets GP_Manager.stageLevel.
            menu.info.OnPressedButtonChangeStageLevel(1);
            Assert.False(play.activeSelf);
            Assert.True(Get<GameObject>(menu.info, "textTip").activeSelf);
            StateDatas.SetStageLevelCompleted(0, 0);
            menu.info.OnPressedButtonChangeStageLevel(0);
            menu.info.OnPressedButtonChangeStageLevel(1);
            Assert.True(play.activeSelf);
            Assert.Equal(1, GP_Manager.stageLevel);

            // Playing spends energy, leaving 95, marks the play tutorial step as done and loads
            // Game within a second.
            menu.info.OnPressedButtonPlay();
            Assert.Equal(95, GameDatas.Energy);
            Assert.True(GameStates.IsTutorialCompleted((int)TutorialGuide.TutorialStep.TutStage1_Play));
            EngineHost.Run(1f);
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void StageInfoSendsAPlayerShortOfEnergyOrCoinsToTheShop()
        {
            // Energy 3 is too little for stage 9, whose info shows 7.
            GameDatas.Energy = 3;
            GameDatas.Coins = 400;
            var menu = LoadMenu();
            menu.maps.OnPressedButtonStage(9);
            Assert.Equal("7", Get<TextMesh>(menu.info, "textEnergy").text);

            // 400 coins buy item 0 and leave 100, too few for item 1, so buying item 1 opens the
            // attention board instead.
            menu.info.OnPressedButtonBuyItem(0);
            Assert.Equal(1, GameDatas.ItemPowerup);
            Assert.Equal(100, GameDatas.Coins);
            menu.info.OnPressedButtonBuyItem(1);
            Assert.Equal(0, GameDatas.ItemShield);
            Assert.Equal("Not enough coins", Text(menu.attention, "textLabel"));
            // Back while attention is open closes only the attention board; info stays active.
            menu.info.OnPressedButtonBack();
            Assert.Equal("Close", menu.attention.GetComponent<Animator>().playedState);
            Assert.True(menu.info.gameObject.activeSelf);
            menu.attention.SendMessage("QuitBoard");

            // Playing without enough energy spends nothing; confirming the attention board then
            // closes info and opens the shop on its energy bar.
            menu.info.OnPressedButtonPlay();
            Assert.Equal(3, GameDatas.Energy);
            Assert.Equal("Not enough energy", Text(menu.attention, "textLabel"));
            menu.attention.OnPressedButtonConfirm();
            menu.attention.SendMessage("QuitBoard");
            Assert.False(menu.info.gameObject.activeSelf);
            Assert.True(menu.shop.gameObject.activeSelf);
            Assert.True(Get<GameObject>(menu.shop, "energyBar").activeSelf);
        }
    }
}

/*
 * Builds the Menu scene by hand: the loading curtain, ads, pointer, the map board and the boards
 * beside it, the attention and language boards, the shared coin effect and a BoardManager. Each
 * helper queues its objects through Node, and the Finish at the end of Build switches on, in
 * creation order, those made active, so each field is set before its component wakes. Build
 * returns a Menu holding the boards the host presses; Box and Effects are public because the Game
 * scene builds them too.
 */
using System.Collections.Generic;
using UnityEngine;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The Menu scene: loading curtain, boards and their manager, pointer, rewards and language.
    /// </summary>
    public static class MenuScene
    {
        /// <summary>
        /// What the scene holds, for the host to press its buttons.
        /// </summary>
        public class Menu
        {
            public Board_Maps maps;
            public Board_StageInfo info;
            public Board_Energy energy;
            public Board_Shop shop;
            public Board_Quest quest;
            public Board_Attention attention;
            public Board_Settings_Language language;
            public PointerManager pointer;
        }

        public static Menu Build()
        {
            var loading = Node("Loading");
            // The Animator is added first and becomes the animator field, so both sit on the
            // Loading object.
            Add<LoadingManager>(loading, "animator", Add<Animator>(loading));
            Add<AdsUnity>(Node("Ads"));

            var pointer = Node("Pointer");
            // The hand is made off; the PointerManager holds it.
            Add<PointerManager>(pointer, "pointer", Node("Hand", pointer.transform, false));

            var maps = Node("BoardMaps");
            // The map board is on from the start; the component is fetched again with GetComponent
            // when the Menu is filled.
            Add<Board_Maps>(maps);
            Node("QuestButton", maps.transform);
            Node("EnergyButton", maps.transform);

            // Object initializers run in written order, so StageInfo, Energy and Quests queue
            // their boards in that order.
            var menu = new Menu { maps = maps.GetComponent<Board_Maps>(), info = StageInfo(), energy = Energy(), quest = Quests() };
            var shop = Node("BoardShop", null, false);
            // The shop board is made off, with an energy bar and a cost text as children.
            menu.shop = Add<Board_Shop>(shop, "energyBar", Node("EnergyBar", shop.transform), "textEnergyCost", Text("Cost", shop.transform));
            // The attention board is made on; neither it nor the language board is registered with
            // the BoardManager below.
            menu.attention = Attention();
            menu.language = Language();
            menu.pointer = pointer.GetComponent<PointerManager>();
            Effects();

            var manager = Node("BoardManager");
            // Five boards are registered by id: the map board and four boards made off.
            Add<BoardManager>(manager, "boards", new List<BoardEntry>
            {
                new BoardEntry { id = BoardID.BoardMaps, board = menu.maps },
                new BoardEntry { id = BoardID.BoardStageInfo, board = menu.info },
                new BoardEntry { id = BoardID.BoardEnergy, board = menu.energy },
                new BoardEntry { id = BoardID.BoardShop, board = menu.shop },
                new BoardEntry { id = BoardID.BoardQuest, board = menu.quest },
            });
            // Switches on, in creation order, every object queued since the last Finish.
            Finish();
            return menu;
        }

        private static Board_StageInfo StageInfo()
        {
            var info = Node("BoardStageInfo", null, false);
            var t = info.transform;
            var levels = Node("Levels", t).transform;
            // Three level markers at x = -2, 0 and 2 under Levels, which becomes
            // parentStageLevels.
            for (int i = 0; i < 3; i++) Node("Level" + i, levels, true, i * 2 - 2, 0);
            var rewards = Node("Rewards", t);
            var boxes = Node("Boxes", rewards.transform);
            Box(boxes.transform);
            // Every part is a child of the board; Many gives two count, name and buy parts for the
            // two items and three of each star and level part, while textTip gets a GameObject and
            // lockLevelSprites a single sprite.
            return Add<Board_StageInfo>(info,
                "textCountItems", Many(2, i => Mesh("Count" + i, t)),
                "textNameItems", Many(2, i => Text("Name" + i, t)),
                "btnBuyItemRenderers", Many(2, i => Sprite("Buy" + i, t)),
                "textCostPower", Mesh("CostPower", t),
                "textCostShield", Mesh("CostShield", t),
                "textTip", Node("Tip", t),
                "btnPlayRenderer", Sprite("PlayArt", t),
                "textStage", Text("Stage", t),
                "textEnergy", Mesh("Energy", t),
                "stageRewardScript", Add<Stage_Rewards>(rewards, "parentBonus", boxes.transform,
                    "listSprites", Many(8, i => Art("Reward" + i))),
                "btnPlay", Node("Play", t),
                "btnBack", Node("Back", t),
                "parentStageLevels", levels,
                "starsStage", Many(3, i => Node("StarStage" + i, t)),
                "starsLevel", Many(3, i => Node("StarLevel" + i, t)),
                "listLevelRenderers", Many(3, i => Sprite("LevelArt" + i, t)),
                "listLevelSprites", Many(3, i => Art("Level" + i)),
                "lockLevelSprites", Art("Lock"),
                "lightObject", Node("Light", t).transform);
        }

        public static void Box(Transform parent)
        {
            var box = Node("Box", parent);
            // One BonusBox with icon and frame sprites, a value text and a Claimed marker made
            // off; the victory board builds its box through this too.
            Add<BonusBox>(box, "iconRenderer", Sprite("Icon", box.transform), "boxRenderer", Sprite("Frame", box.transform),
                "textValue", Text("Value", box.transform), "claimed", Node("Claimed", box.transform, false));
        }

        private static Board_Energy Energy()
        {
            var energy = Node("BoardEnergy", null, false);
            // The board is made off, with an Animator on its root.
            Add<Animator>(energy);
            return Add<Board_Energy>(energy, "parentRecovery", Node("Recovery", energy.transform),
                "textRecoveryRate", Text("Rate", energy.transform), "textTimer", Text("Timer", energy.transform));
        }

        private static Board_Quest Quests()
        {
            var quest = Node("BoardQuest", null, false);
            var rows = Many(2, i =>
            {
                // Rows stack downward two units apart: row 0 at y = 0, row 1 at y = -2.
                var row = Node("Quest" + i, quest.transform, true, 0, -2 * i);
                var r = row.transform;
                // Each row has its own bar, icon and slider renderers, four texts and three
                // buttons, with a slider length of 4.
                return Add<QuestBarScript>(row, "questBarRenderer", Sprite("Bar", r), "iconQuestRenderer", Sprite("Icon", r),
                    "questSliderRenderer", Sprite("Slider", r), "sliderLength", 4f,
                    "textQuestName", Text("Name", r), "textQuestDesc", Text("Desc", r), "textQuestProc", Text("Proc", r),
                    "textQuestRewa", Text("Reward", r), "btnGo", Node("Go", r), "btnCollect", Node("Collect", r), "btnWatch", Node("Watch", r));
            });
            // The rows are copied from the array into a list; the bar sprite and two icon sprites
            // are art objects with only a name.
            return Add<Board_Quest>(quest, "rows", new List<QuestBarScript>(rows), "sprBar", Art("QuestBar"),
                "sprIcons", Many(2, i => Art("QuestIcon" + i)));
        }

        public static Board_Attention Attention()
        {
            var attention = Node("BoardAttention");
            var t = attention.transform;
            Add<Animator>(attention);
            // Return sits at x = -2 and Confirm at x = 2, both two units down; each button's text
            // is made as its child.
            var btnReturn = Node("Return", t, true, -2, -2);
            var btnConfirm = Node("Confirm", t, true, 2, -2);
            return Add<Board_Attention>(attention, "textLabel", Text("Label", t), "textQuestion", Text("Question", t),
                "textReturn", Text("ReturnText", btnReturn.transform), "textConfirm", Text("ConfirmText", btnConfirm.transform),
                "btnReturn", btnReturn, "btnConfirm", btnConfirm);
        }

        private static Board_Settings_Language Language()
        {
            var board = Node("BoardLanguage", null, false);
            // The item template is a root of its own, made off, so Finish leaves it off.
            var template = Node("LanguageItem", null, false);
            Add<ItemLanguageScript>(template, "barRenderer", Sprite("Bar", template.transform),
                "flagRenderer", Sprite("Flag", template.transform), "textLanguage", Text("Name", template.transform));
            // Two items, English and Vietnamese, each with its shown name and a named flag sprite;
            // the active item colour is (1, 0.85, 0.1) and the inactive one white.
            var languages = Add<Board_Settings_Language>(board, "parentItems", Node("Items", board.transform).transform,
                "activeColor", new Color(1, 0.85f, 0.1f), "deactiveColor", Color.white, "itemTemplateObject", template,
                "listItemLanguage", new[]
                {
                    new ItemLanguage { language = language.Language.English, strLanguage = "English", flag = Art("FlagEnglish") },
                    new ItemLanguage { language = language.Language.Vietnamese, strLanguage = "Tiếng Việt", flag = Art("FlagVietnamese") },
                });
            var title = Node("Title", board.transform);
            // The title gets a TextMeshPro before its LanguageText, which is given the key
            // text_language.
            Add<TMPro.TextMeshPro>(title);
            Add<LanguageText>(title, "key", "text_language");
            return languages;
        }

        public static void Effects()
        {
            var efx = Node("EfxGcoinExp");
            // Both effects are made off under one active parent.
            Add<Sub_EfxGcoinExp>(efx, "efxGcoin", Node("Gcoin", efx.transform, false), "efxGem", Node("Gem", efx.transform, false));
        }
    }
}

/*
 * Saved progress and collected flags are keyed in SavePrefs by quest id, which also indexes
 * quests, rows and sprIcons. Progress arrives through AddCountDailyQuestProcessValue. SetRows
 * redraws every row on open and after a video or a collect, and a quest pays once, when its
 * progress reaches its max.
 */
using System.Collections.Generic;
using Observer;
using UnityEngine;

/// <summary>
/// Daily quest ids. 0 is the watch-a-video quest.
/// </summary>
public enum DailyQuest
{
    WatchVideo = 0,
    CompleteStage = 1,
}

/// <summary>
/// The daily quests: one row each, with its saved progress, collected once for coins.
/// </summary>
public class Board_Quest : Board
{
    private class QuestInfo
    {
        public int max, reward;
    }

    /// <summary>
    /// Indexed by quest id: WatchVideo needs a progress of 1 for 100 coins, and CompleteStage needs
    /// 300 for 200.
    /// </summary>
    private static readonly QuestInfo[] quests =
    {
        new QuestInfo { max = 1, reward = 100 },
        new QuestInfo { max = 300, reward = 200 },
    };

    [SerializeField] private List<QuestBarScript> rows = new List<QuestBarScript>();
    [SerializeField] private Sprite sprBar;
    [SerializeField] private Sprite[] sprIcons;

    public static void AddCountDailyQuestProcessValue(int questId, int value)
    {
        // Progress is not capped when saved: two videos store 2, and SetRows caps the shown value
        // at max.
        SavePrefs.SetInt("DailyQuest_" + questId, GetProgress(questId) + value);
    }

    private static int GetProgress(int questId)
    {
        return SavePrefs.GetInt("DailyQuest_" + questId, 0);
    }

    private static bool IsCollected(int questId)
    {
        return SavePrefs.GetInt("DailyQuestCollected_" + questId, 0) == 1;
    }

    private static bool IsCollectable(int questId)
    {
        return !IsCollected(questId) && GetProgress(questId) >= quests[questId].max;
    }

    public override void OpenBoard()
    {
        gameObject.SetActive(true);
        SetRows();
    }

    public override void CloseBoard()
    {
        gameObject.SetActive(false);
    }

    public override void Escape()
    {
        this.PostEvent(EventID.CloseBoard, BoardID.BoardQuest);
    }

    private void SetRows()
    {
        // Stops at whichever of quests and rows is shorter.
        for (int id = 0; id < quests.Length && id < rows.Count; id++)
        {
            var data = new Quest(id, "text_quest_name_" + id, "text_quest_desc_" + id,
                Mathf.Min(GetProgress(id), quests[id].max), quests[id].max, TypeQuest.Daily, quests[id].reward);
            rows[id].SetQuestBar(sprBar, sprIcons[id], data, IsCollectable(id), OnQuestGo, OnQuestCollect);
        }
    }

    private void OnQuestGo(int questId)
    {
        // Every quest but the video one sends the player to the map, which in Single mode closes
        // this board.
        if (questId != (int)DailyQuest.WatchVideo)
        {
            this.PostEvent(EventID.OpenBoard, new BoardEvent(BoardID.BoardMaps, LoadBoardMode.Single));
        }
        else if (!VideoRewardManager.IsVideoReady())
        {
            Board_Attention.SetBoardStatic(Attention.VideoNotReady, null);
        }
        else
        {
            VideoRewardManager.ShowVideoHasCheck((watched) =>
            {
                if (watched) AddCountDailyQuestProcessValue(questId, 1);
                // Runs whether or not the video was watched, so the row refreshes either way.
                SetRows();
            });
        }
    }

    private void OnQuestCollect(int questId, Transform icon)
    {
        // Rechecked here so a second press, after the collected flag is saved, pays nothing.
        if (!IsCollectable(questId)) return;
        SavePrefs.SetInt("DailyQuestCollected_" + questId, 1);
        GameDatas.Coins += quests[questId].reward;
        Sub_EfxGcoinExp.CallEffectStatic(TypeEfxGcoinExp.Gcoin, icon, null, -1, -1);
        this.PostEvent(EventID.GRUpdate);
        SetRows();
    }
}

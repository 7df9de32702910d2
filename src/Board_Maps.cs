using Observer;
using SkyWar;
using UnityEngine;

/// <summary>
/// The root board of the Menu scene: the stages, each opening its stage info, and the buttons of
/// the daily quests and the energy.
/// </summary>
public class Board_Maps : Board
{
    public override void OpenBoard()
    {
        gameObject.SetActive(true);
    }

    public override void CloseBoard()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The root board has nowhere to go back to.
    /// </summary>
    public override void Escape()
    {
    }

    public void OnPressedButtonStage(int stageIndex)
    {
        GP_Manager.stageIndex = stageIndex;
        this.PostEvent(EventID.OpenBoard, new BoardEvent(BoardID.BoardStageInfo, LoadBoardMode.Single));
    }

    public void OnPressedButtonQuest()
    {
        this.PostEvent(EventID.OpenBoard, new BoardEvent(BoardID.BoardQuest, LoadBoardMode.Single));
    }

    /// <summary>
    /// The energy board is a popup over the map.
    /// </summary>
    public void OnPressedButtonEnergy()
    {
        this.PostEvent(EventID.OpenBoard, new BoardEvent(BoardID.BoardEnergy, LoadBoardMode.Additive));
    }
}

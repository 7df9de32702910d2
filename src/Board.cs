using UnityEngine;

/// <summary>
/// A menu or dialog that BoardManager opens and closes by its BoardID.
/// </summary>
public abstract class Board : MonoBehaviour
{
    public abstract void OpenBoard();
    public abstract void CloseBoard();
    public abstract void Escape();
}

public enum BoardID
{
    BoardMaps,
    BoardStageInfo,
    BoardEnergy,
    BoardShop,
    BoardQuest,
    BoardVictory,
    BoardFailed,
    BoardPause,
}

public enum LoadBoardMode
{
    Single,
    Additive,
}

/// <summary>
/// Payload of EventID.OpenBoard.
/// </summary>
public class BoardEvent
{
    public BoardID id;
    public LoadBoardMode mode;

    public BoardEvent(BoardID id, LoadBoardMode mode)
    {
        this.id = id;
        this.mode = mode;
    }
}

public enum Attention
{
    GCoins,
    Gems,
    Energy,
    QuestLogIn,
    Question,
    Rate,
    About,
    MoreGames,
    Feedback,
    Errors,
    DailyTicket,
    NetworkNotConnection,
    NotEnoughTicket,
    VideoNotReady,
}

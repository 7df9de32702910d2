/*
 * Freezes play while shown: opening posts GamePausedEvent and sets timeScale to 0, and closing
 * posts GameResumedEvent and restores 1. Its buttons and the back key only post events, so
 * BoardManager does the actual opening and closing.
 */
using Observer;
using UnityEngine;

/// <summary>
/// Pauses the stage while open.
/// </summary>
public class Board_Pause : Board
{
    public override void OpenBoard()
    {
        gameObject.SetActive(true);
        this.PostEvent(EventID.GamePausedEvent);
        Time.timeScale = 0;
    }

    public override void CloseBoard()
    {
        gameObject.SetActive(false);
        this.PostEvent(EventID.GameResumedEvent);
        Time.timeScale = 1;
    }

    public override void Escape()
    {
        OnPressedButtonResume();
    }

    /// <summary>
    /// GP_Manager's pause button.
    /// </summary>
    public void OnPressedButtonPause()
    {
        this.PostEvent(EventID.OpenBoard, new BoardEvent(BoardID.BoardPause, LoadBoardMode.Additive));
    }

    public void OnPressedButtonResume()
    {
        this.PostEvent(EventID.CloseBoard, BoardID.BoardPause);
    }
}

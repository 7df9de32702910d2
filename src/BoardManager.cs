/*
 * Boards are driven only through EventDispatcher events. Awake subscribes to OpenBoard and
 * CloseBoard, whose handlers look the id up in the inspector list and keep opened as a stack.
 */
using System;
using System.Collections.Generic;
using Observer;
using UnityEngine;

[Serializable]
public class BoardEntry
{
    public BoardID id;
    public Board board;
}

/// <summary>
/// Holds the scene's boards: OpenBoard Single closes every open board before opening the one
/// named, Additive opens it over them; the back key goes to the board opened last.
/// </summary>
public class BoardManager : MonoBehaviour
{
    [SerializeField] private List<BoardEntry> boards = new List<BoardEntry>();

    private readonly List<Board> opened = new List<Board>();

    private void Awake()
    {
        this.RegisterListener(EventID.OpenBoard, (param) => Open((BoardEvent)param));
        this.RegisterListener(EventID.CloseBoard, (param) => Close((BoardID)param));
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Boards hidden without a CloseBoard event stay in opened, so inactive or destroyed
            // ones are dropped first and Escape reaches a visible board.
            opened.RemoveAll(b => b == null || !b.gameObject.activeSelf);
            if (opened.Count > 0)
            {
                opened[opened.Count - 1].Escape();
            }
        }
    }

    private Board Find(BoardID id)
    {
        var entry = boards.Find(e => e.id == id);
        return entry != null ? entry.board : null;
    }

    private void Open(BoardEvent e)
    {
        var board = Find(e.id);
        // An id missing from boards is ignored, and Close does the same.
        if (board == null) return;
        if (e.mode == LoadBoardMode.Single)
        {
            foreach (var other in boards)
            {
                // The named board is skipped, so reopening it in Single mode does not close it
                // first.
                if (other.board != board && other.board.gameObject.activeSelf) other.board.CloseBoard();
            }
            opened.Clear();
        }
        // Removing first moves an already open board to the top instead of listing it twice.
        opened.Remove(board);
        opened.Add(board);
        board.OpenBoard();
    }

    private void Close(BoardID id)
    {
        var board = Find(id);
        if (board == null) return;
        opened.Remove(board);
        board.CloseBoard();
    }
}

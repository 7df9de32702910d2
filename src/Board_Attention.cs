/*
 * Shows one modal attention board with a localized title, message and up to two buttons, then
 * reports the player's choice to a callback supplied by the caller. Callers use the static
 * SetBoardStatic and CloseBoardStatic, which forward to the single instance registered in Awake.
 * SetBoard picks the texts by Attention type, lays out the buttons and opens the board. Either
 * button, or Escape, records the confirm flag and plays the close animation. QuitBoard then hides
 * the object and invokes the callback once with that flag, while isQuiting blocks further input
 * from the start of closing until the next open.
 */
using System;
using UnityEngine;
using TMPro;
using language;

public class Board_Attention : Board
{
    
    /// <summary>
    /// Set by the most recent Awake; while it is null, the static entry points do nothing, so calls
    /// made before any board has woken are dropped.
    /// </summary>
    private static Board_Attention instance = null;

    /// <summary>
    /// Title, message and the two button captions; in SetBoard, a null or empty caption also hides
    /// its button.
    /// </summary>
    [SerializeField] private TextMeshPro textLabel;
    [SerializeField] private TextMeshPro textQuestion;
    [SerializeField] private TextMeshPro textReturn;
    [SerializeField] private TextMeshPro textConfirm;

    /// <summary>
    /// Each SetBoard shows, hides and moves these buttons; it rewrites their x position but takes y
    /// and z from btnReturn.
    /// </summary>
    [SerializeField] private GameObject btnReturn;
    [SerializeField] private GameObject btnConfirm;
    
    /// <summary>
    /// Callback for the current board; SetBoard overwrites it, so if a new board opens before the
    /// previous one quits, the previous callback is never run.
    /// </summary>
    private Action<bool> confirmAction = null;
    /// <summary>
    /// Result passed to the callback: true for confirm, false for return or Escape.
    /// </summary>
    private bool confirm = false;

    /// <summary>
    /// True from CloseBoard until the next OpenBoard; while it is set, button presses are ignored,
    /// so a second press during the close animation can't change the result.
    /// </summary>
    private bool isQuiting = false;

    /// <summary>
    /// Registers this board as the shared instance and keeps it hidden until SetBoard opens it.
    /// </summary>
    private void Awake() {
        instance = this;
        gameObject.SetActive(false);
    }

    public static void SetBoardStatic(Attention _type, Action<bool> _confirmCallback) {
        if(instance != null) {
            instance.SetBoard(_type, _confirmCallback);
        }
    }

    public static void CloseBoardStatic() {
        if(instance != null) {
            instance.Escape();
        }
    }

    /// <summary>
    /// Every case, default included, assigns all four strings, so the literals below are always
    /// replaced before use.
    /// </summary>
    public void SetBoard(Attention _type, Action<bool> _confirmCallback) {

        this.confirmAction = _confirmCallback;

        string _label = "Attention!";
        string _question = "Are you sure?";

        string _cancel = "No";
        string _confirm = "Yes";

        // No named type sets a cancel caption; only the default case shows both No and Yes. Types
        // with both captions null, such as GCoins, show no buttons, so that board closes only
        // through Escape or CloseBoardStatic.
        switch(_type) {
            case Attention.GCoins:
                
                _label = LanguageManager.GetText("text_attention_notenoughgcoin");
                _question = LanguageManager.GetText("text_attention_quest_notenoughgcoin");
                _cancel = null;
                _confirm = null;

                break;
            case Attention.Gems:

                _label = LanguageManager.GetText("text_attention_notenoughgem");
                _question = LanguageManager.GetText("text_attention_quest_notenoughgem");
                _cancel = null;
                _confirm = LanguageManager.GetText("text_attention_label_btn_gotoshop");

                break;
            case Attention.Energy:

                _label = LanguageManager.GetText("text_attention_notenoughenergy");
                _question = LanguageManager.GetText("text_attention_quest_notenoughenergy");
                _cancel = null;
                _confirm = LanguageManager.GetText("text_attention_label_btn_gotoshop");

                break;
            case Attention.QuestLogIn:

                _label = LanguageManager.GetText("text_attention_loginontime");
                _question = LanguageManager.GetText("text_attention_quest_loginontime");
                _cancel = null;
                _confirm = null;

                break;
            case Attention.Question:

                _label = LanguageManager.GetText("text_attention_attention");
                _question = LanguageManager.GetText("text_attention_quest_attention");
                _cancel = null;
                _confirm = LanguageManager.GetText("text_attention_label_btn_yes");

                break;
            case Attention.Rate:

                _label = LanguageManager.GetText("text_attention_rate");
                _question = LanguageManager.GetText("text_attention_quest_rate");
                _cancel = null;
                _confirm = LanguageManager.GetText("text_attention_label_btn_go");

                break;
            case Attention.About:

                _label = LanguageManager.GetText("text_attention_about");
                _question = LanguageManager.GetText("text_attention_quest_about");
                _cancel = null;
                _confirm = LanguageManager.GetText("text_attention_label_btn_go");

                break;
            case Attention.MoreGames:

                _label = LanguageManager.GetText("text_attention_moregames");
                _question = LanguageManager.GetText("text_attention_quest_moregames");
                _cancel = null;
                _confirm = LanguageManager.GetText("text_attention_label_btn_go");

                break;
            case Attention.Feedback:

                _label = LanguageManager.GetText("text_attention_feedback");
                _question = LanguageManager.GetText("text_attention_quest_feedback");
                _cancel = null;
                _confirm = LanguageManager.GetText("text_attention_label_btn_go");

                break;
            case Attention.Errors:

                _label = LanguageManager.GetText("text_attention_error");
                _question = LanguageManager.GetText("text_attention_quest_error");
                _cancel = null;
                _confirm = null;

                break;
            case Attention.DailyTicket:

                _label = LanguageManager.GetText("text_attention_dailyticket");
                _question = LanguageManager.GetText("text_attention_quest_dailyticket");
                _cancel = null;
                _confirm = null;

                break;
            case Attention.NetworkNotConnection:

                _label = LanguageManager.GetText("text_attention_networknotconnection");
                _question = LanguageManager.GetText("text_attention_quest_networknotconnection");
                _cancel = null;
                _confirm = null;

                break;
            case Attention.NotEnoughTicket:

                _label = LanguageManager.GetText("text_attention_notenoughticket");
                _question = LanguageManager.GetText("text_attention_quest_notenoughticket");
                _cancel = null;
                _confirm = null;

                break;
            case Attention.VideoNotReady:

                _label = LanguageManager.GetText("text_attention_videonotready");
                _question = LanguageManager.GetText("text_attention_quest_videonotready");
                _cancel = null;
                _confirm = null;

                break;
            default:

                _label = LanguageManager.GetText("text_attention_attention");
                _question = LanguageManager.GetText("text_attention_quest_attention");
                _cancel = LanguageManager.GetText("text_attention_label_btn_no");
                _confirm = LanguageManager.GetText("text_attention_label_btn_yes");

                break;
        }

        textLabel.text = _label;
        textQuestion.text = _question;

        textReturn.text = _cancel;
        textConfirm.text = _confirm;

        // Layout depends on which captions exist: cancel only centers the return button, confirm
        // only centers the confirm button at x 0, and otherwise the buttons go to x -2 and 2. When
        // both captions are empty the last branch still runs, and the lines below then hide both
        // buttons.
        if (!string.IsNullOrEmpty(_cancel) && string.IsNullOrEmpty(_confirm)) {
            btnReturn.transform.localPosition = new Vector3(0f, btnReturn.transform.localPosition.y, btnReturn.transform.localPosition.z);
        } else if (string.IsNullOrEmpty(_cancel) && !string.IsNullOrEmpty(_confirm)) {
            btnConfirm.transform.localPosition = new Vector3(0f, btnReturn.transform.localPosition.y, btnReturn.transform.localPosition.z);
        } else {
            btnReturn.transform.localPosition = new Vector3(-2f, btnReturn.transform.localPosition.y, btnReturn.transform.localPosition.z);
            btnConfirm.transform.localPosition = new Vector3(2f, btnReturn.transform.localPosition.y, btnReturn.transform.localPosition.z);
        }

        // Visibility follows the captions, so a null caption from the switch hides its button.
        btnReturn.SetActive(!string.IsNullOrEmpty(_cancel));
        btnConfirm.SetActive(!string.IsNullOrEmpty(_confirm));

        OpenBoard();
    }

    /// <summary>
    /// Clears isQuiting so the new board accepts input again, and places the board at world z -8
    /// before activating it and playing Open.
    /// </summary>
    public override void OpenBoard() {

        this.isQuiting = false;
        transform.position = new Vector3(0f, 0f, -8f);

        gameObject.SetActive(true);
        GetComponent<Animator>().Play("Open");
    }

    /// <summary>
    /// Only starts the Close animation; the object stays active, and the callback waits for
    /// QuitBoard.
    /// </summary>
    public override void CloseBoard() {
        this.isQuiting = true;
        GetComponent<Animator>().Play("Close");
    }

    /// <summary>
    /// Escape counts as declining, so the callback receives false.
    /// </summary>
    public override void Escape() {
        this.OnPressedButtonReturn();
    }

    /// <summary>
    /// Both button handlers record the choice only once; after the first press isQuiting is true,
    /// and later presses are ignored until the board reopens.
    /// </summary>
    public void OnPressedButtonReturn() {
        if(!this.isQuiting) {
            this.confirm = false;
            this.CloseBoard();
        }
    }

    public void OnPressedButtonConfirm() {
        if(!this.isQuiting) {
            this.confirm = true;
            this.CloseBoard();
        }
    }

    /// <summary>
    /// Hides the board and passes the stored result to the callback, clearing both first, so each
    /// board's callback runs at most once.
    /// </summary>
    private void QuitBoard() {
        gameObject.SetActive(false);

        if(confirmAction != null) {
            // The board is hidden and its state reset before the callback runs, so a callback that
            // opens a new board keeps that board and its callback.
            Action<bool> _action = confirmAction;
            bool _confirm = confirm;
            confirm = false;
            confirmAction = null;
            _action(_confirm);
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using SkyWar;
using language;
using UnityEngine;

/// <summary>
/// Screen reborn.
/// </summary>
public class Board_Reborn : Board
{
    #region === Private serializeField ===

    [SerializeField] private TextMesh textTimer = null;       // текст таймера
    [SerializeField] private TMPro.TextMeshPro textCount = null;      // текст количества возрождений from - max
    [SerializeField] private TextMesh textCost = null;        // текст "стоит"
    [SerializeField] private Animator timerAnimator = null;   // аниматор таймера

    #endregion

    #region === Private fields ===

    private static Board_Reborn instance = null;
    private bool isWaiting = false;                               // ждем;

    public System.Action<bool> continueCallback = null;          // на возрождение;

    #endregion

    #region === Progress line ===

    /// <summary>
    /// Карьер для паузы.
    /// </summary>
    [SerializeField] private SpriteRenderer sliderRenderer = null;
    /// <summary>
    /// Ручка на карьере.
    /// </summary>
    [SerializeField] private Transform handleObj = null;

    #endregion

    #region === MONO ===
    /// <summary>
    /// Raises the enable event.
    /// </summary>
    void OnEnable()
    {
        // The countdown restarts each time the board is enabled, so every OpenBoard begins a fresh
        // progress run and countdown.
        StartCoroutine(CountTimer());
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // Awake stores the single instance for the static helpers, then hides the board until
        // SetBoardStatic opens it.
        instance = this;
        textCost.text = GameBalance.CostReborn.ToString();
        gameObject.SetActive(false);
    }
    #endregion

    #region === Public methods ===

    /// <summary>
    /// Задать экран REBORN и открыть его
    /// </summary>
    /// <param name="count">Количество возрождений игрока.</param>
    public static void SetBoardStatic(int count, int max, System.Action<bool> _continueCallback)
    {
        // The callback is stored before opening, so it is in place when OnEnable starts the
        // countdown.
        instance.continueCallback = _continueCallback;
        instance.OpenBoard();
        instance.SetCountReborn(count, max);
    }

    /// <summary>
    /// Принудительно закрыть окно страховки, без активации.
    /// </summary>
    public static void ForceOffBoardStatic()
    {
        instance.CloseBoard();
    }

    /// <summary>
    /// Задать счетчик (сколько раз можно воскреситься) текущий - максимальный.
    /// </summary>
    /// <param name="count"></param>
    /// <param name="max"></param>
    public void SetCountReborn(int count, int max)
    {
        textCount.text = string.Format("{0}: {1}/{2}", LanguageManager.GetText("text_respawn"), count, max);
    }

    public override void OpenBoard()
    {
        isWaiting = true;

        // Fixed z of -8 places the board in front of the rest of the scene.
        transform.position = new Vector3(0.0f, 0.0f, -8.0f);
        gameObject.SetActive(true);
    }

    public override void CloseBoard()
    {
        gameObject.SetActive(false);
    }

    public override void Escape()
    {

    }
    #endregion

    #region === Button presses ===

    public void OnPressedButtonContinue()
    {
        // Presses after the countdown has finished are ignored.
        if (isWaiting)
        {
            if (continueCallback != null)
            {
                continueCallback(true);
                // Clearing the callback ensures it fires at most once, whether from a button press
                // or from the timer.
                continueCallback = null;
            }
            CloseBoard();
        }
    }

    #endregion

    #region === Coroutines ===

    /// <summary>
    /// Таймер истечения ожидания.
    /// </summary>
    IEnumerator CountTimer()
    {
        sliderRenderer.size = new Vector2(0, sliderRenderer.size.y);
        textTimer.text = null;

        // Animation target is clamped to between 0 and one step short of the default time, drawn
        // in about 50 steps.
        float timePlayed = GP_Debug.instance.GetTimeGame();
        float timeDefault = GP_Debug.instance.timeGameDefault;
        float step = timeDefault / 50f;
        // точка 1..1
        timePlayed = Mathf.Min(timePlayed, (timeDefault - step));
        timePlayed = Mathf.Max(timePlayed, 0f);
        float t = 0.0f;
        float x;
        while (t < timePlayed)
        {
            t = Mathf.Min(timePlayed, t + step);
            // Width 4.4 is the full bar length: with timeDefault 50 and t 25 the fill and handle
            // sit at 2.2.
            x = (t / timeDefault) * 4.4f;
            sliderRenderer.size = new Vector2(x, sliderRenderer.size.y);
            handleObj.localPosition = new Vector3(x, handleObj.localPosition.y, handleObj.localPosition.z);
            // Realtime waits keep the animation and countdown running even while the game time
            // scale is paused.
            yield return new WaitForSecondsRealtime(0.02f);
        }

        // Shows 3, 2, 1, 0, one second apart, so the countdown takes about four seconds after the
        // bar finishes filling.
        for (int i = 3; i >= 0; i--)
        {
            yield return new WaitForSecondsRealtime(0.5f);
            timerAnimator.SetTrigger("Update");
            textTimer.text = i.ToString();
            yield return new WaitForSecondsRealtime(0.5f);
        }

        // Timing out reports false, so the caller treats it as the player declining to continue.
        isWaiting = false;
        if (continueCallback != null)
        {
            continueCallback(false);
            continueCallback = null;
        }
        CloseBoard();
    }
    #endregion
}

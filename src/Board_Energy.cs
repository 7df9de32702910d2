/*
 * Shows an energy board whose countdown to the next recovery tick refreshes every real-time second
 * while energy is below 100, then switches to showing the recovery rate. The return and buy
 * buttons post close (and shop-open) events through the observer, and are ignored once closing has
 * begun.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using Observer;

public class Board_Energy : Board
{
	/// <summary>
	/// Set by CloseBoard and cleared by OpenBoard, so button presses during the close animation
	/// post no further events.
	/// </summary>
	private bool isQuiting;
	[SerializeField] GameObject parentRecovery;
	[SerializeField] TextMeshPro textRecoveryRate;

	double totalSecs;
	const string keySysTime = "EnergyTimeString";
	[SerializeField] TextMeshPro textTimer;
	Coroutine updateTimerCoroutine;

	private void OnEnable()
	{
		// Stopping the previous loop first keeps a re-enabled board from running two timers that
		// write the same texts.
		if (updateTimerCoroutine != null)
			StopCoroutine(updateTimerCoroutine);

		updateTimerCoroutine = StartCoroutine(UpdateTimer());
	}

	#region OVERRIDE
	public override void OpenBoard()
	{
		isQuiting = false;
		transform.position = new Vector3(0, 0, -8);
		gameObject.SetActive(true);
		GetComponent<Animator>().Play("open");
	}

	public override void CloseBoard()
	{
		isQuiting = true;
		GetComponent<Animator>().Play("close");
	}

	public override void Escape()
	{
		OnPressedButtonReturn();
	}
	#endregion

	#region PUBLIC METHODS
	public void OnPressedButtonReturn()
	{
		if (!isQuiting)
		{
			this.PostEvent(EventID.CloseBoard, BoardID.BoardEnergy);
		}
	}

	public void OnPressedButtonBuyEnergy()
	{
		if (!isQuiting)
		{
			this.PostEvent(EventID.CloseBoard, BoardID.BoardEnergy);
			this.PostEvent(EventID.OpenBoard, new BoardEvent(BoardID.BoardShop, LoadBoardMode.Additive));
		}
	}
	#endregion

	#region PRIVATE METHODS
	void QuitBoard()
	{
		gameObject.SetActive(false);
	}

	IEnumerator UpdateTimer()
	{
		textRecoveryRate.gameObject.SetActive(GameDatas.Energy >= 100);
		parentRecovery.SetActive(GameDatas.Energy < 100);
		textRecoveryRate.text = string.Format("+{0} {1}", GameBalance.energyRecoveryRate, language.LanguageManager.GetText("text_recovery_rate"));

		while (GameDatas.Energy < 100)
		{
			totalSecs = MyLibrary.GetTotalSecondsTravelTime(keySysTime);
			// One tick lasts 3600/rate seconds, so the time left is the tick length minus elapsed
			// time modulo it; with rate 12 and 1000 s elapsed, 300 − 100 = 200 s.
			double remainTime = (3600f / GameBalance.energyRecoveryRate) - (totalSecs % (3600f / GameBalance.energyRecoveryRate));
			textTimer.text = language.LanguageManager.GetText("text_recovery_remain_time") + ": " + MyLibrary.MinutesToString((int)remainTime);
			// Real-time waits keep the countdown running even when the game's time scale is zero.
			yield return new WaitForSecondsRealtime(1f);
		}

		// Energy that fills while the board is open swaps the countdown for the recovery rate.
		textRecoveryRate.gameObject.SetActive(true);
		parentRecovery.SetActive(false);
	}
	#endregion
}

/*
 * Base for game screens. It pauses and resumes through Time.timeScale, and sends CheckGameOver to
 * this object once the time limit has run out.
 */
using UnityEngine;

/// <summary>
/// ゲーム画面の基本。盤面、制限時間、メニュー、リザルト、スコアを持ち、一時停止と再開をします
/// </summary>
public class GameManager : MonoBehaviour
{
	public BubbleManager bubbleManager;
	public TimeGauge timeGauge;
	public MessageWindow menuWindow;
	public ResultWindow resultWindow;
	public Score score;

	[HideInInspector]
	public bool resultFlag;

	protected void Init()
	{
		Time.timeScale = 1.0f;
		resultFlag = false;
	}

	// 一時停止
	protected void Stop()
	{
		Time.timeScale = 0.0f;
	}

	// 再開
	protected void StopFinish()
	{
		Time.timeScale = 1.0f;
	}

	protected virtual void Update()
	{
		// 時間切れは撃ったバブルが止まってから
		if (timeGauge.maxTime > 0.0f && timeGauge.restTime <= 0.0f && !bubbleManager.bShoot && !resultFlag)
		{
			// This is sent every frame until resultFlag is set true, and a maxTime of 0 never
			// triggers it.
			SendMessage("CheckGameOver");
		}
	}
}

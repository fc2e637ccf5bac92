/*
 * Counts the stage time limit down by scaled time multiplied by speed, clamping at 0. It shows the
 * remaining time as a fill ratio and as a rounded-up number of seconds.
 */
using UnityEngine;

/// <summary>
/// 制限時間のゲージ。ステージ表の時間(秒)から減っていきます。maxTime が 0 なら時間制限なし
/// </summary>
public class TimeGauge : MonoBehaviour
{
	public UISprite gauge;
	public UILabel timeLabel;

	public float speed = 1.0f;
	public float maxTime;
	public float restTime;
	public bool stop;

	public void Init()
	{
		// Stage numbers start at 1 while the stage data is indexed from 0, hence the minus one.
		maxTime = float.Parse(WorldManager.GetStageData(WorldManager.GetStageNumber() - 1, StageData.DataOffset.Time));
		restTime = maxTime;
		stop = false;
		UpdateGauge();
	}

	/// <summary>
	/// 時間を足します。start なら止まっていたゲージを動かします
	/// </summary>
	public void AddTime(float time, bool start)
	{
		restTime += time;
		if (start)
		{
			stop = false;
		}
		UpdateGauge();
	}

	void Update()
	{
		if (stop || maxTime <= 0.0f || restTime <= 0.0f)
		{
			return;
		}
		restTime -= Time.deltaTime * speed;
		if (restTime < 0.0f)
		{
			restTime = 0.0f;
		}
		UpdateGauge();
	}

	private void UpdateGauge()
	{
		gauge.fillAmount = maxTime > 0.0f ? Mathf.Clamp01(restTime / maxTime) : 0.0f;
		// Rounds up, so 2.1 seconds shows as 3. Time added past maxTime fills the gauge
		// completely, but the label shows the larger number.
		timeLabel.text = Mathf.CeilToInt(restTime).ToString();
	}
}

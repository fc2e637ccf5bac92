/*
 * Fills a gauge with the share of moves left in one star's section: 4 of 10 gives 0.4, and a total
 * of 0 leaves it empty.
 */
using UnityEngine;

/// <summary>
/// 残りの手数のゲージの星ひとつ分。setBubble で区間の手数を決め、updateBubble でその中の残りを表示します
/// </summary>
public class StarGauge : MonoBehaviour
{
	public UISprite gauge;
	private int bubbleTotal;

	public void setBubble(int total)
	{
		bubbleTotal = total;
	}

	public void updateBubble(int rest)
	{
		gauge.fillAmount = bubbleTotal > 0 ? Mathf.Clamp01((float)rest / bubbleTotal) : 0.0f;
	}
}

/*
 * Sends OnClick to the chosen button when Execute runs, but does nothing while either static
 * ranking flag is set.
 */
using UnityEngine;

/// <summary>
/// 端末の戻るキーで画面の戻るボタンを押します。ランキングが開いている間はランキングが閉じるので押しません
/// </summary>
public class AndroidBackButtonCustom : Cross.Android.AndroidButton
{
	public static bool NormalRankingFlag;
	public static bool EventRankingFlag;

	/// <summary>押すボタン</summary>
	public GameObject button;

	protected override void Execute()
	{
		if (NormalRankingFlag || EventRankingFlag)
		{
			return;
		}
		button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}

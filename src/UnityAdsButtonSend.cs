/*
 * Offers an ad only while the day's LifeUp allowance still fits itemNum, checking this on enable
 * and on each tap and hiding the object otherwise. Only a watched ad leads to Reward, which counts
 * LifeUp grants and saves, and then to a call of every non-null callMethodList entry. Other
 * categories are never capped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 動画広告ボタン。見終わったら callMethodList を呼びます(報酬は呼び先が category と itemNum で渡します)。
/// ライフは一日 HeartDailyLimit 個まで(unityAdsDaily の日にもらった数が unityAdsHeartNum)
/// </summary>
public class UnityAdsButtonSend : MonoBehaviour
{
	public const int HeartDailyLimit = 5;

	public BuyDiamondWindow.Category category = BuyDiamondWindow.Category.LifeUp;
	public int itemNum = 1;
	public Cross.Android.Ad.AdController adController;
	public List<Cross.CallMethod> callMethodList = new List<Cross.CallMethod>();

	void OnEnable()
	{
		if (!CheckDaily())
		{
			gameObject.SetActive(false);
		}
	}

	void OnClick()
	{
		if (!CheckDaily())
		{
			gameObject.SetActive(false);
			return;
		}
		adController.Play(Finish);
	}

	/// <summary>
	/// 日が変わったら数え直し、今日まだもらえるならtrue
	/// </summary>
	private bool CheckDaily()
	{
		SaveData.Data data = SaveData.instance.data;
		int today = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
		if (data.unityAdsDaily != today)
		{
			data.unityAdsDaily = today;
			data.unityAdsHeartNum = 0;
		}
		// With HeartDailyLimit 5, 4 already taken and itemNum 1, 4 + 1 <= 5 allows one more; after
		// that, 5 + 1 > 5 hides the button.
		return category != BuyDiamondWindow.Category.LifeUp || data.unityAdsHeartNum + itemNum <= HeartDailyLimit;
	}

	private void Finish(bool watched)
	{
		if (!watched)
		{
			return;
		}
		Reward();
		for (int i = 0; i < callMethodList.Count; i++)
		{
			if (callMethodList[i] != null)
			{
				callMethodList[i].Call();
			}
		}
	}

	/// <summary>
	/// 見終わった分を数えて保存します
	/// </summary>
	protected virtual void Reward()
	{
		if (category == BuyDiamondWindow.Category.LifeUp)
		{
			SaveData.instance.data.unityAdsHeartNum += itemNum;
		}
		// Saves for every category, so this also stores a day reset made earlier by CheckDaily.
		SaveData.instance.Save();
	}
}

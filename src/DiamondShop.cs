using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// ダイヤのショップ。商品情報と、ほかの画面が読むセール・広告の確率・SNSの設定をサーバーから読み込みます
/// </summary>
public class DiamondShop : MonoBehaviour
{
	public enum Category
	{
		Diamond,
	}

	public class Product
	{
		public string productId;
		public int price;
		public int diamond;
	}

	public class TapjoyAndCAReward
	{
		public bool show;
	}

	public class ProductInfo
	{
		public bool status;
		public bool eof;
		public bool saleFlag;
		public List<Product> productList;
		public int unityAdsContinueParcent;
		public int unityAdsContinueParcentMagnification;
		public int unityAdsGameOverParcent;
		public int unityAdsGameOverParcentMagnification;
		public int stageRewardStart;
		public int stageRewardParcent;
		public bool resultSocialFlag;
		public bool resultSocialLineFlag;
		public string resultSocialURL;
		public List<TapjoyAndCAReward> tapjoyAndCARewardList;
	}

	public static List<Product> ProductList = new List<Product>();
	public static bool SaleFlag;
	public static int UnityAdsContinueParcent;
	public static int UnityAdsContinueParcentMagnification = 1;
	public static int UnityAdsGameOverParcent;
	public static int UnityAdsGameOverParcentMagnification = 1;
	public static int StageRewardStart;
	public static int StageRewardParcent;
	public static bool ResultSocialFlag;
	public static bool ResultSocialLineFlag;
	public static string ResultSocialURL = "";
	public static List<TapjoyAndCAReward> TapjoyAndCARewardList = new List<TapjoyAndCAReward> { new TapjoyAndCAReward(), new TapjoyAndCAReward(), new TapjoyAndCAReward() };

	/// <summary>
	/// 商品情報を読み込みます
	/// </summary>
	public static void LoadProductInfo()
	{
		JsonManager.Create(URL.LoadProductInfo, LoadProductInfoSuccess, Post.DeviceID, Global.deviceId).Start();
	}

	private static void LoadProductInfoSuccess(JsonOperation jo)
	{
		ProductInfo info = jo.GetJson<ProductInfo>();
		if (info == null)
		{
			return;
		}
		if (info.productList != null)
		{
			ProductList = info.productList;
		}
		SaleFlag = info.saleFlag;
		UnityAdsContinueParcent = info.unityAdsContinueParcent;
		UnityAdsContinueParcentMagnification = info.unityAdsContinueParcentMagnification;
		UnityAdsGameOverParcent = info.unityAdsGameOverParcent;
		UnityAdsGameOverParcentMagnification = info.unityAdsGameOverParcentMagnification;
		StageRewardStart = info.stageRewardStart;
		StageRewardParcent = info.stageRewardParcent;
		ResultSocialFlag = info.resultSocialFlag;
		ResultSocialLineFlag = info.resultSocialLineFlag;
		ResultSocialURL = info.resultSocialURL ?? "";
		if (info.tapjoyAndCARewardList != null && info.tapjoyAndCARewardList.Count >= TapjoyAndCARewardList.Count)
		{
			TapjoyAndCARewardList = info.tapjoyAndCARewardList;
		}
	}

	/// <summary>
	/// リザルトの共有先(LINEかTwitter)を選び直します
	/// </summary>
	public static void ResultSocialLineFlagRnadomShuffle()
	{
		ResultSocialLineFlag = Random.Range(0, 2) == 0;
	}
}

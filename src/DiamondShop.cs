/*
 * Keeps server-driven shop settings in static fields and shows the diamond products.
 * LoadProductInfo fetches them, and LoadProductInfoSuccess copies each value, keeping the old
 * product list or reward list when the reply lacks one. Each open shop compares its shown list by
 * reference in Update and rebuilds the buttons when a new list arrives. Every button is a clone of
 * productButtonOriginal that names BuySuccess on this object as its success method, and BuySuccess
 * credits the product's diamonds and saves.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// ダイヤのショップ。商品情報と、ほかの画面が読むセール・広告の確率・SNSの設定をサーバーから読み込み、
/// ダイヤの商品ボタンを並べて課金で買います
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
	/// <summary>
	/// The multipliers start at 1 until server values arrive.
	/// </summary>
	public static int UnityAdsContinueParcentMagnification = 1;
	public static int UnityAdsGameOverParcent;
	public static int UnityAdsGameOverParcentMagnification = 1;
	public static int StageRewardStart;
	public static int StageRewardParcent;
	public static bool ResultSocialFlag;
	public static bool ResultSocialLineFlag;
	public static string ResultSocialURL = "";
	/// <summary>
	/// Starts with three entries so that the list has that many even before any server reply.
	/// </summary>
	public static List<TapjoyAndCAReward> TapjoyAndCARewardList = new List<TapjoyAndCAReward> { new TapjoyAndCAReward(), new TapjoyAndCAReward(), new TapjoyAndCAReward() };
	/// <summary>
	/// The server's own LINE setting is kept apart, so repeated shuffles always start from it
	/// rather than from the last shuffled result.
	/// </summary>
	private static bool resultSocialLineFlagServer;

	/// <summary>商品ボタンの元。商品ごとに複製して下へ並べ、子のラベルに個数と値段を出します</summary>
	public Cross.Android.BillingControllerCustom productButtonOriginal;
	public float productButtonSpace = 90f;
	private List<Cross.Android.BillingControllerCustom> productButtonList = new List<Cross.Android.BillingControllerCustom>();
	private List<Product> productListShown;

	void Update()
	{
		// 開いている間に商品情報が届いても並べ直します
		if (productListShown != ProductList)
		{
			// The first frame always builds, because productListShown starts as null.
			CreateProductList();
		}
	}

	/// <summary>
	/// ダイヤの商品のボタンを並べます
	/// </summary>
	private void CreateProductList()
	{
		productListShown = ProductList;
		for (int i = 0; i < productButtonList.Count; i++)
		{
			Destroy(productButtonList[i].gameObject);
		}
		productButtonList.Clear();
		productButtonOriginal.gameObject.SetActive(false);

		for (int i = 0; i < ProductList.Count; i++)
		{
			// Products with no diamonds get no button. The next button takes its position, because
			// placement uses the count of buttons actually made.
			if (ProductList[i].diamond <= 0)
			{
				continue;
			}
			GameObject go = Instantiate(productButtonOriginal.gameObject) as GameObject;
			go.name = "product" + ProductList[i].diamond;
			go.transform.parent = productButtonOriginal.transform.parent;
			go.transform.localScale = productButtonOriginal.transform.localScale;
			// Example: with a spacing of 90, the third button made sits 180 below the template.
			go.transform.localPosition = productButtonOriginal.transform.localPosition + Vector3.down * productButtonSpace * productButtonList.Count;
			go.SetActive(true);

			Cross.Android.BillingControllerCustom button = go.GetComponent<Cross.Android.BillingControllerCustom>();
			button.productId = ProductList[i].productId;
			button.target = gameObject;
			button.successMethod = "BuySuccess";
			// The first child label gets the count and the second gets the price, in the order
			// GetComponentsInChildren returns them.
			UILabel[] labels = go.GetComponentsInChildren<UILabel>(true);
			labels[0].text = "x" + ProductList[i].diamond;
			labels[1].text = "￥" + ProductList[i].price;
			productButtonList.Add(button);
		}
	}

	/// <summary>
	/// 支払いの済んだ商品のダイヤを渡します
	/// </summary>
	private void BuySuccess(string productId)
	{
		for (int i = 0; i < ProductList.Count; i++)
		{
			// Only the first product with a matching ID is credited. An unknown ID adds nothing
			// and saves nothing.
			if (ProductList[i].productId == productId)
			{
				SaveData.instance.data.diamondPoint += ProductList[i].diamond;
				SaveData.instance.Save();
				return;
			}
		}
	}

	/// <summary>
	/// サーバーが LINE を許していれば、結果の投稿先を LINE か Twitter から無作為に選びます
	/// </summary>
	public static void ResultSocialLineFlagRnadomShuffle()
	{
		// Random.Range with int bounds returns 0 or 1, so LINE is picked half the time, but only
		// when the server allowed it.
		ResultSocialLineFlag = resultSocialLineFlagServer && Random.Range(0, 2) == 0;
	}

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
			// A reply without a product list keeps the current one, so the open shop does not
			// rebuild.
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
		resultSocialLineFlagServer = info.resultSocialLineFlag;
		ResultSocialURL = info.resultSocialURL ?? "";
		// The reward list is replaced only by one with at least as many entries as the current
		// list, so it never gets shorter.
		if (info.tapjoyAndCARewardList != null && info.tapjoyAndCARewardList.Count >= TapjoyAndCARewardList.Count)
		{
			TapjoyAndCARewardList = info.tapjoyAndCARewardList;
		}
	}
}

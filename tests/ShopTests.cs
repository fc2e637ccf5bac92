/*
 * Exercises the item, diamond and furniture shops from stage select, checking window dumps from
 * show, the http and billing log lines, and SaveData values, often again after Restart to prove
 * they were stored. ToStageSelect seeds diamonds and cleared stages before navigating.
 * ToFurnitureShop goes on to the Cage and opens the furniture shop. ItemLog is the request line
 * logged when an item purchase reaches the server.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>From the title to stage select as a player taps, with the diamonds (and cleared stages) the test gives.</summary>
	static void ToStageSelect(Play play, int diamonds, int cleared = 0)
	{
		play.Run("wait 1");
		SaveData.instance.data.diamondPoint = diamonds;
		SaveData.instance.data.stageStars.AddRange(Enumerable.Repeat(3, cleared));
		play.ToStageSelect();
	}

	const string ItemLog = "http: POST /bubble4_2web/rest/history/insertUserItems 200";

	[Fact]
	public void BuyLivesWithDiamonds()
	{
		using (Play play = new Play())
		{
			// Seven diamonds buy five lives at a price of 5, leaving 2, and the lives go from 5 to
			// 10, as the next offer's x10 label shows.
			ToStageSelect(play, 7, 1);
			Assert.Contains("    num \"x5\"", play.Run("click shopButton", "wait 0.5", "show shopWindow/LifeUp"));
			List<string> lines = play.Run("click shopWindow/LifeUp", "wait 0.5", "show buyDiamondWindow", "click buyDiamondWindow/buyButton", "wait 0.5");
			Assert.Contains("  title \"LifePoint x5\"", lines);
			Assert.Contains("  price \"5\"", lines);
			Assert.Contains(ItemLog, lines);
			Assert.Contains("    num \"x10\"", play.Run("show shopWindow/LifeUp"));
			Assert.Equal("diamondNum \"2\"", play.Run("show diamondNum").Single());
			Assert.Contains("  text \"You got LifePoint x5!\"", play.Run("show buySuccessWindow"));
			play.Restart();
			play.Run("wait 1");
			Assert.Equal(2, SaveData.instance.data.diamondPoint);
			Assert.Equal(10, SaveData.instance.data.chancePoint);
		}
	}

	[Fact]
	public void TooFewDiamondsOpenTheDiamondShop()
	{
		using (Play play = new Play())
		{
			// Four diamonds are one short of the price, so buying opens the diamond shop, sends no
			// item request and changes neither count.
			ToStageSelect(play, 4);
			List<string> lines = play.Run("click lifeButton", "wait 0.5", "click buyDiamondWindow/buyButton", "wait 0.5");
			Assert.DoesNotContain(ItemLog, lines);
			Assert.True(Object.FindObjectOfType<DiamondShop>().GetComponent<MessageWindow>().openFlag);
			Assert.Equal(4, SaveData.instance.data.diamondPoint);
			Assert.Equal(5, SaveData.instance.data.chancePoint);
		}
	}

	[Fact]
	public void DiamondShopListsProductsAndBillingAnswersUnpaid()
	{
		using (Play play = new Play())
		{
			ToStageSelect(play, 3);
			List<string> shop = play.Run("click diamondButton", "wait 0.5", "show diamondShopWindow");
			// The shop lists six products, and product5 shows x5 with its price.
			Assert.Equal(new[] { "  product5", "    diamond \"x5\"", "    price \"￥100\"" }, shop.SkipWhile(l => l != "  product5").Take(3));
			Assert.Equal(6, shop.Count(l => l.StartsWith("  product")));
			// Billing answers unpaid by default, so the purchase is cancelled and the diamonds
			// stay at 3.
			Assert.Contains("billing: purchase com.obveza.ios.bubblecat2.crystal30 cancelled, unpaid", play.Run("click product30", "wait 0.5"));
			Assert.Equal(3, SaveData.instance.data.diamondPoint);
		}
	}

	[Fact]
	public void PaidProductCreditsItsDiamonds()
	{
		using (Play play = new Play())
		{
			ToStageSelect(play, 3);
			// Paid is a static flag and is reset in the finally so later tests see unpaid billing;
			// 3 + 30 = 33 must also survive a restart.
			Cross.Android.BillingControllerCustom.Paid = true;
			try { play.Run("click diamondButton", "wait 0.5", "click product30", "wait 0.5"); }
			finally { Cross.Android.BillingControllerCustom.Paid = false; }
			Assert.Equal(33, SaveData.instance.data.diamondPoint);
			play.Restart();
			play.Run("wait 1");
			Assert.Equal(33, SaveData.instance.data.diamondPoint);
		}
	}

	/// <summary>From stage select to the Cage by the header's move button, and the furniture shop opened.</summary>
	static List<string> ToFurnitureShop(Play play)
	{
		ToStageSelect(play, 0, 1);
		// Sets the cat help flag before entering the Cage, where the furniture shop button is
		// clicked next.
		PlayerPrefs.SetInt("CatHelpFlagKey", 1);
		return play.Run("click sceneMoveButton", "wait 1", "click furnitureShopButton", "wait 0.5", "show furnitureShopWindow");
	}

	[Fact]
	public void FurnitureShopTabsItemsAndPendingPurchase()
	{
		using (Play play = new Play())
		{
			List<string> shop = ToFurnitureShop(play);
			// The Bowl and Floor tabs carry a new-mark child, and Bed1 is listed at Lv.2.
			Assert.Equal(new[] { "    Bed [tab_bed]", "    Bowl [tab_bowl]", "      new [new]", "    Board [tab_board]", "    Floor [tab_floor]", "      new [new]" }, shop.SkipWhile(l => l != "    Bed [tab_bed]").Take(6));
			Assert.Equal(new[] { "    Bed1", "      icon [shop_icon_bed_1]", "      name \"Bed1\"", "      state \"Lv.2\"" }, shop.SkipWhile(l => l != "    Bed1").Take(4));
			List<string> window = play.Run("click Window", "show furnitureShopWindow/tabs/Window", "show furnitureShopWindow/items/Window1");
			Assert.Equal(new[] { "Window [tab_window]", "Window1", "  icon [shop_icon_window_1]", "  name \"Window1\"", "  state \"0 Orb\"" }, window);

			// the buy button's own call, without the frame a click runs, so the piece is seen before the server answers
			play.Run("click Window1", "wait 0.5");
			// The confirm window draws the piece from the shop atlas.
			Assert.Same(MainManager.instance.catAtlasList.shopAtlas, Object.FindObjectOfType<BuyDiamondWindow>().itemSprite.atlas);
			Object.FindObjectOfType<BuyDiamondWindow>().BuyStart();
			// Straight after BuyStart, the item is stored as Waiting and the request is logged.
			// One frame later the row still says Waiting, and on the next frame it says Owned with
			// the stored flag Get.
			Assert.Equal((int)ORMAccess.UseFlagType.Waiting, SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Window, 1, 0).use_flag);
			Assert.Contains("http: POST /bubble4_2web/rest/history/insertUserAction2 200", play.Lines);
			Assert.Contains("state \"Waiting\"", play.Run("frames 1", "show Window1/state"));
			Assert.Equal("state \"Owned\"", play.Run("frames 1", "show Window1/state").Single());
			Assert.Equal((int)ORMAccess.UseFlagType.Get, SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Window, 1, 0).use_flag);
			// Clicking an owned item opens no buy window.
			Assert.Contains("not found: buyDiamondWindow", play.Run("wait 0.5", "click Window1", "show buyDiamondWindow"));
		}
	}

	[Fact]
	public void FurnitureBoughtWhileTheServerIsDownIsSentAgainAtTheNextStart()
	{
		using (Play play = new Play())
		{
			ToFurnitureShop(play);
			string server = System.Environment.GetEnvironmentVariable("GAME_SERVER");
			// The purchase is made against a loopback port instead of the server, so it stays
			// pending; with the address restored, the next start must send it and store Get.
			System.Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:9");
			play.Run("click Window", "click Window1", "wait 0.5", "click buyDiamondWindow/buyButton", "wait 0.5");
			System.Environment.SetEnvironmentVariable("GAME_SERVER", server);
			play.Restart();
			play.Run("wait 1");
			Assert.Equal((int)ORMAccess.UseFlagType.Get, SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Window, 1, 0).use_flag);
		}
	}

	[Fact]
	public void TabNewMarkClearedUntilMoreItemsOpen()
	{
		using (Play play = new Play())
		{
			ToFurnitureShop(play);
			// Clicking Bowl clears its new mark, which stays cleared after reopening; raising the
			// level to 8 brings the mark back.
			play.Run("click Bowl");
			string[] reopen = { "click sceneMoveButton", "wait 1", "click sceneMoveButton", "wait 1", "click furnitureShopButton", "wait 0.5", "show furnitureShopWindow/tabs/Bowl" };
			Assert.Equal("Bowl [tab_bowl]", play.Run(reopen).Last());
			SaveData.instance.data.level = 8;
			Assert.Equal("  new [new]", play.Run(reopen).Last());
		}
	}
}

// The shop parts: the shared purchase window (with its success notice), the diamond shop with its
// product buttons, the item shop with held counts and the life buy button in the stage select and
// the Cage, the furniture shop with its tabs in the Cage, and the stage's buy buttons.
using System;
using System.Collections.Generic;
using UnityEngine;
using Cross;

public static partial class SceneTable
{
	/// <summary>The item shop's rows: every item whose held count is shown.</summary>
	static readonly BuyDiamondButton.ItemType[] ShopItems =
	{
		BuyDiamondButton.ItemType.LifeUp, BuyDiamondButton.ItemType.LifeLimitPlus, BuyDiamondButton.ItemType.ContinueTicket,
		BuyDiamondButton.ItemType.StarBubble, BuyDiamondButton.ItemType.Reflection, BuyDiamondButton.ItemType.BombBubble,
		BuyDiamondButton.ItemType.AllColorBubble, BuyDiamondButton.ItemType.SameColorBubble,
	};

	static readonly BuyDiamondWindow.Category[] FurnitureTabs =
	{
		BuyDiamondWindow.Category.Bed, BuyDiamondWindow.Category.Bowl, BuyDiamondWindow.Category.Board,
		BuyDiamondWindow.Category.Floor, BuyDiamondWindow.Category.Wall, BuyDiamondWindow.Category.Window,
		BuyDiamondWindow.Category.Mat, BuyDiamondWindow.Category.Dangle, BuyDiamondWindow.Category.Toy,
	};

	static partial void AddShop(string scene, Transform ui)
	{
		if (scene != "StageSelect000" && scene != "Cage" && scene != "Stage") return;
		MessageWindow diamondShop = DiamondShopWindow(ui);
		BuyDiamondWindow buy = BuyWindow(ui, diamondShop);
		foreach (BuyDiamondButton button in Resources.FindObjectsOfTypeAll<BuyDiamondButton>()) button.buyDiamondWindow = buy;
		if (scene == "Stage") return;

		MessageWindow itemShop = ItemShopWindow(ui, buy);
		BuyDiamondButton life = BuyButton("lifePointBuyButton", ui, BuyDiamondButton.ItemType.LifeUp, buy);
		MessageWindow furnitureShop = scene == "Cage" ? FurnitureShopWindow(ui, buy) : null;
	}

	static MessageWindow Window(string name, Transform parent)
	{
		MessageWindow window = Obj(name, parent, typeof(MessageWindow)).GetComponent<MessageWindow>();
		window.textLabel = Obj("text", window, typeof(UILabel)).GetComponent<UILabel>();
		Button("close", window, new CallMethod(window.gameObject, "Close"));
		window.gameObject.SetActive(false);
		return window;
	}

	static GameObject Button(string name, Component parent, params CallMethod[] calls)
	{
		GameObject go = Obj(name, parent, typeof(TouchMessage));
		go.GetComponent<TouchMessage>().callMethodList = new List<CallMethod>(calls);
		return go;
	}

	static UILabel Label(string name, Component parent)
	{
		return Obj(name, parent, typeof(UILabel)).GetComponent<UILabel>();
	}

	/// <summary>A buy button that opens the purchase window and, when bought, its success notice.</summary>
	static BuyDiamondButton BuyButton(string name, Component parent, BuyDiamondButton.ItemType type, BuyDiamondWindow buy)
	{
		BuyDiamondButton button = Obj(name, parent, typeof(BuyDiamondButton)).GetComponent<BuyDiamondButton>();
		button.itemType = type;
		button.buyDiamondWindow = buy;
		button.buySccessMethodList.Add(new CallMethod(buy.gameObject, "OpenBuySuccessWindow"));
		return button;
	}

	/// <summary>The purchase window: icon, name, text, price, buy and close.</summary>
	static BuyDiamondWindow BuyWindow(Transform ui, MessageWindow diamondShop)
	{
		MessageWindow window = Window("buyDiamondWindow", ui);
		BuyDiamondWindow buy = window.gameObject.AddComponent<BuyDiamondWindow>();
		buy.window = window;
		buy.diamondShopWindow = diamondShop;
		buy.itemSprite = Obj("icon", window, typeof(UISprite)).GetComponent<UISprite>();
		buy.titleLabel = Label("title", window);
		buy.textLabel = Label("description", window);
		buy.priseLabel = Label("price", window);
		buy.facebookButton = Obj("facebookButton", window);
		Button("buy", window, new CallMethod(window.gameObject, "BuyStart"));
		buy.buySuccessWindow = Window("buySuccessWindow", ui);
		return buy;
	}

	/// <summary>The diamond shop: one billing button per product, made from the template.</summary>
	static MessageWindow DiamondShopWindow(Transform ui)
	{
		MessageWindow window = Window("diamondShopWindow", ui);
		DiamondShop shop = window.gameObject.AddComponent<DiamondShop>();
		shop.productButtonOriginal = Obj("product", window, typeof(Cross.Android.BillingControllerCustom)).GetComponent<Cross.Android.BillingControllerCustom>();
		shop.productButtonOriginal.target = window.gameObject;
		Label("diamond", shop.productButtonOriginal);
		Label("price", shop.productButtonOriginal);
		return window;
	}

	/// <summary>The item shop: a buy button and the held count for each item.</summary>
	static MessageWindow ItemShopWindow(Transform ui, BuyDiamondWindow buy)
	{
		MessageWindow window = Window("shopWindow", ui);
		foreach (BuyDiamondButton.ItemType type in ShopItems)
		{
			BuyDiamondButton button = BuyButton(type.ToString(), window, type, buy);
			PossessionItem possession = Obj("possession", button, typeof(PossessionItem)).GetComponent<PossessionItem>();
			possession.itemType = type;
			possession.itemSprite = Obj("icon", possession, typeof(UISprite)).GetComponent<UISprite>();
			possession.possessionLabel = Label("num", possession);
		}
		return window;
	}

	/// <summary>The furniture shop: a tab per category with its NEW mark, and the item rows' template.</summary>
	static MessageWindow FurnitureShopWindow(Transform ui, BuyDiamondWindow buy)
	{
		MessageWindow window = Window("furnitureShopWindow", ui);
		ShopWindow shop = window.gameObject.AddComponent<ShopWindow>();
		shop.buyDiamondWindow = buy;
		GameObject tabs = Obj("tabs", window);
		foreach (BuyDiamondWindow.Category category in FurnitureTabs)
		{
			TabItem tab = Obj("tab", tabs.transform, typeof(TabItem), typeof(UISprite)).GetComponent<TabItem>();
			tab.shopWindow = shop;
			tab.category = category;
			tab.tabSprite = tab.GetComponent<UISprite>();
			tab.newSprite = Obj("new", tab, typeof(UISprite)).GetComponent<UISprite>();
			tab.newSprite.spriteName = "new";
		}
		shop.shopItemOriginal = Obj("item", Obj("items", window).transform, typeof(BuyDiamondButton)).GetComponent<BuyDiamondButton>();
		shop.shopItemOriginal.buyDiamondWindow = buy;
		Obj("icon", shop.shopItemOriginal, typeof(UISprite));
		Label("name", shop.shopItemOriginal);
		Label("state", shop.shopItemOriginal);
		return window;
	}
}

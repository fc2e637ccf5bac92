// The shop parts: the shared purchase window (with its success notice) for every buy button of the
// scene, the diamond shop with its product buttons, the item shop with held counts in the stage select
// and the Cage (the header finds them by name), the furniture shop with its tabs in the Cage, the
// stage's diamond count in its diamond shop and its continue ticket bought with real money.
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
		if (scene == "Stage") StageShop(diamondShop);
		else ItemShopWindow(ui);
		if (scene == "Cage") FurnitureShopWindow(ui, buy);
		foreach (BuyDiamondButton button in Resources.FindObjectsOfTypeAll<BuyDiamondButton>()) WireBuyButton(button, buy);
	}

	static void StageShop(MessageWindow diamondShop)
	{
		StageModeManager manager = Of<StageModeManager>();
		manager.diamondShopWindow = diamondShop;
		manager.shopDiamondList = new List<UILabel> { Label("diamondNum", diamondShop) };
		ShopButton("closeButton", diamondShop, new CallMethod(diamondShop.gameObject, "Close"), new CallMethod(manager.gameObject, "BuyStopUse"));
		Cross.Android.BillingControllerCustom ticket = Obj("continueTicketButton", manager.continueWindow, typeof(BoxCollider), typeof(Cross.Android.BillingControllerCustom)).GetComponent<Cross.Android.BillingControllerCustom>();
		ticket.productId = ProductList.CONTINUE_TICKET;
		ticket.target = manager.gameObject;
		ticket.successMethod = "BuySccessContinueTicket";
		manager.continueTicketBillingControllerCustom = ticket;
	}

	/// <summary>A buy button opens the purchase window and, when bought, its success notice.</summary>
	static void WireBuyButton(BuyDiamondButton button, BuyDiamondWindow buy)
	{
		button.buyDiamondWindow = buy;
		button.buySccessMethodList.Add(new CallMethod(buy.gameObject, "OpenBuySuccessWindow"));
	}

	/// <summary>A closed popup with its text and close button; one of that name the scene holds is used as it is.</summary>
	static MessageWindow ShopPopup(string name, Transform parent)
	{
		foreach (MessageWindow held in parent.GetComponentsInChildren<MessageWindow>(true))
			if (held.name == name) return held;
		MessageWindow window = Obj(name, parent, typeof(MessageWindow)).GetComponent<MessageWindow>();
		window.textLabel = Obj("text", window, typeof(UILabel)).GetComponent<UILabel>();
		window.endMyFillter = Obj("endMyFillter", window);
		window.endMyFillter.SetActive(false);
		ShopButton("closeButton", window, new CallMethod(window.gameObject, "Close"));
		window.gameObject.SetActive(false);
		return window;
	}

	static GameObject ShopButton(string name, Component parent, params CallMethod[] calls)
	{
		GameObject go = Obj(name, parent, typeof(BoxCollider), typeof(TouchMessage));
		go.GetComponent<TouchMessage>().callMethodList = new List<CallMethod>(calls);
		return go;
	}

	/// <summary>The purchase window: icon, name, text, price, buy and close.</summary>
	static BuyDiamondWindow BuyWindow(Transform ui, MessageWindow diamondShop)
	{
		MessageWindow window = ShopPopup("buyDiamondWindow", ui);
		BuyDiamondWindow buy = window.gameObject.AddComponent<BuyDiamondWindow>();
		buy.window = window;
		buy.diamondShopWindow = diamondShop;
		buy.itemSprite = Obj("icon", window, typeof(UISprite)).GetComponent<UISprite>();
		buy.titleLabel = Label("title", window);
		buy.textLabel = window.textLabel;
		buy.priseLabel = Label("price", window);
		buy.facebookButton = Obj("facebookButton", window);
		ShopButton("buyButton", window, new CallMethod(window.gameObject, "BuyStart"));
		buy.buySuccessWindow = ShopPopup("buySuccessWindow", ui);
		return buy;
	}

	/// <summary>The diamond shop: one billing button per product, made from the template.</summary>
	static MessageWindow DiamondShopWindow(Transform ui)
	{
		MessageWindow window = ShopPopup("diamondShopWindow", ui);
		DiamondShop shop = window.gameObject.AddComponent<DiamondShop>();
		shop.productButtonOriginal = Obj("product", window, typeof(BoxCollider), typeof(Cross.Android.BillingControllerCustom)).GetComponent<Cross.Android.BillingControllerCustom>();
		shop.productButtonOriginal.target = window.gameObject;
		Label("diamond", shop.productButtonOriginal);
		Label("price", shop.productButtonOriginal);
		return window;
	}

	/// <summary>The item shop: a buy button and the held count for each item.</summary>
	static MessageWindow ItemShopWindow(Transform ui)
	{
		MessageWindow window = ShopPopup("shopWindow", ui);
		foreach (BuyDiamondButton.ItemType type in ShopItems)
		{
			BuyDiamondButton button = Obj(type.ToString(), window, typeof(BoxCollider), typeof(BuyDiamondButton)).GetComponent<BuyDiamondButton>();
			button.itemType = type;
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
		MessageWindow window = ShopPopup("furnitureShopWindow", ui);
		ShopWindow shop = window.gameObject.AddComponent<ShopWindow>();
		shop.buyDiamondWindow = buy;
		GameObject tabs = Obj("tabs", window);
		foreach (BuyDiamondWindow.Category category in FurnitureTabs)
		{
			TabItem tab = Obj("tab", tabs.transform, typeof(BoxCollider), typeof(TabItem), typeof(UISprite)).GetComponent<TabItem>();
			tab.shopWindow = shop;
			tab.category = category;
			tab.tabSprite = tab.GetComponent<UISprite>();
			tab.newSprite = Obj("new", tab, typeof(UISprite)).GetComponent<UISprite>();
			tab.newSprite.spriteName = "new";
		}
		shop.shopItemOriginal = Obj("item", Obj("items", window).transform, typeof(BoxCollider), typeof(BuyDiamondButton)).GetComponent<BuyDiamondButton>();
		Obj("icon", shop.shopItemOriginal, typeof(UISprite));
		Label("name", shop.shopItemOriginal);
		Label("state", shop.shopItemOriginal);
		return window;
	}
}

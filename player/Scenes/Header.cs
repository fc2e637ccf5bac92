// The top bar of stage select and the Cage: lives and their timer, diamonds, cats, level meter, the
// shop, scene-move, help, event, ranking and hide-header buttons, with the shop windows and the
// shared buy window they open (their contents are the shop's).
using UnityEngine;
using static SceneTable.SelectUI;

public static partial class SceneTable
{
	/// <summary>
	/// noLife and ranking may be null, as in the Cage. Rankings.EventWindow makes an event manager
	/// later when none is given.
	/// </summary>
	static Header BuildHeader(Transform ui, NoLifeWindow noLife, EventRankingManager ranking)
	{
		Header header = Obj("Header", ui, typeof(Header)).GetComponent<Header>();
		Transform bar = Obj("items", header).transform;
		// The bar is the object listed for hiding; the hide button itself sits on the header,
		// outside the bar.
		header.hideHeaderObjectList.Add(bar.gameObject);
		MakeButton("hideHeaderButton", header, header, "SetHideHeaderObject");

		header.timerLabel = Label("timerLabel", bar);
		// A LifeUp buy button; HeaderWindows gives it a buy window later.
		header.lifePointBuyButton = Obj("lifeButton", bar, typeof(BoxCollider), typeof(BuyDiamondButton)).GetComponent<BuyDiamondButton>();
		header.lifePointBuyButton.itemType = BuyDiamondButton.ItemType.LifeUp;
		header.diamondNum = Label("diamondNum", bar);
		header.diamondNumDummy = Label("diamondNumDummy", bar);
		header.saleSprite = Sprite("saleSprite", bar, "sale");
		MakeButton("diamondButton", bar, header, "OpenDiamondShopWindow");
		header.catNum = Label("catNum", bar);
		BuildLevelMeter(bar);

		// Made with no target or method; the header is handed its TouchMessage and sprite.
		TouchMessage move = MakeButton("sceneMoveButton", bar, null, null);
		header.sceneMoveButton = move.gameObject;
		header.SceneMoveButtonMessage = move;
		header.sceneMoveButtonSprite = move.gameObject.AddComponent<UISprite>();
		header.sceneMoveAnalyticsButton = move.gameObject.AddComponent<Cross.Android.Analytics.AnalyticsButton>();
		header.sceneMoveAnalyticsButton.category = "Header";
		header.sceneMoveAnalyticsButton.action = "Click";
		header.fingerSprite = Sprite("fingerSprite", move, "finger");
		header.homeButton = MakeSceneButton("homeButton", bar, "ModeSelect").gameObject;
		header.shopButton = MakeButton("shopButton", bar, header, "OpenShopWindow").gameObject;
		header.furnitureShopButton = MakeButton("furnitureShopButton", bar, header, "OpenFurnitureShopWindow").gameObject;
		// The gear button has only a collider and no message.
		header.gearButton = Obj("gearButton", bar, typeof(BoxCollider));
		MakeButton("rankingButton", bar, header, "SetRankingToStage");
		header.eventButton = MakeButton("eventButton", bar, header, "OpenEventWindow").gameObject;
		header.eventMapBackButton = MakeButton("eventMapBackButton", bar, null, null).gameObject;
		header.eventMapBackButtonLabel = Label("label", header.eventMapBackButton.transform);
		header.catHousePanel = Obj("catHousePanel", header);
		header.starRankingPanel = Obj("starRankingPanel", header);

		// Both help managers are children of ui, not of the bar. The cat one gets its own
		// HelpFlagKey.
		header.helpManager = Obj("helpManager", ui, typeof(HelpManager)).GetComponent<HelpManager>();
		header.helpButton = MakeButton("helpButton", bar, header.helpManager, "OpenHelp").gameObject;
		header.catHelpManager = Obj("catHelpManager", ui, typeof(HelpManager)).GetComponent<HelpManager>();
		header.catHelpManager.HelpFlagKey = "CatHelpFlagKey";
		header.catHelpButton = MakeButton("catHelpButton", bar, header.catHelpManager, "OpenHelp").gameObject;

		header.noLifeWindow = noLife;
		header.eventRankingManager = ranking;
		return header;
	}

	/// <summary>
	/// After the scene's parts: the header's shop windows are the shop part's (found by name) where it
	/// added them, else bare ones; the buy buttons not yet wired use the scene's buy window.
	/// </summary>
	static BuyDiamondWindow HeaderWindows(Transform ui, Header header)
	{
		// ?? keeps a window that something already assigned. Otherwise FindOrWindow searches ui by
		// name, inactive windows included, and makes a new window only if none matches.
		header.shopWindow = header.shopWindow ?? FindOrWindow(ui, "shopWindow");
		header.diamondShopWindow = header.diamondShopWindow ?? FindOrWindow(ui, "diamondShopWindow");
		header.furnitureShopWindow = header.furnitureShopWindow ?? FindOrWindow(ui, "furnitureShopWindow");
		// The buy window comes from the life button if it already has one, else the first
		// BuyDiamondWindow under ui, else a new one. Every buy button still without a window,
		// inactive ones included, then shares it.
		BuyDiamondWindow buy = header.lifePointBuyButton.buyDiamondWindow ?? ui.GetComponentInChildren<BuyDiamondWindow>(true) ?? BuildBuyDiamondWindow(ui, header.diamondShopWindow);
		foreach (BuyDiamondButton button in ui.GetComponentsInChildren<BuyDiamondButton>(true))
			if (button.buyDiamondWindow == null) button.buyDiamondWindow = buy;
		return buy;
	}

	static MessageWindow FindOrWindow(Transform ui, string name)
	{
		// The first window with exactly that name wins; later duplicates are ignored.
		foreach (MessageWindow window in ui.GetComponentsInChildren<MessageWindow>(true))
			if (window.name == name) return window;
		return Window(name, ui);
	}

	/// <summary>The one buy window of the scene: item, title, text, price, buy.</summary>
	static BuyDiamondWindow BuildBuyDiamondWindow(Transform ui, MessageWindow diamondShopWindow)
	{
		BuyDiamondWindow buy = Obj("buyDiamondWindow", ui, typeof(BuyDiamondWindow)).GetComponent<BuyDiamondWindow>();
		buy.window = Window("window", buy);
		buy.textLabel = buy.window.textLabel;
		buy.titleLabel = Label("titleLabel", buy.window);
		buy.priseLabel = Label("priseLabel", buy.window);
		buy.itemSprite = Sprite("itemSprite", buy.window);
		buy.facebookButton = Obj("facebookButton", buy.window, typeof(BoxCollider));
		MakeButton("buyButton", buy.window, buy, "BuyStart");
		buy.diamondShopWindow = diamondShopWindow;
		return buy;
	}

	static LevelMeter BuildLevelMeter(Transform parent)
	{
		LevelMeter meter = Obj("LevelMeter", parent, typeof(LevelMeter)).GetComponent<LevelMeter>();
		meter.levelNumLabel = Label("levelNumLabel", meter);
		meter.levelMaxLabel = Label("levelMaxLabel", meter);
		meter.levelMeter = Sprite("levelMeter", meter, "level_meter");
		// Filled type lets the meter show only part of its sprite.
		meter.levelMeter.type = UISprite.Type.Filled;
		meter.heartParticle = Obj("heartParticle", meter, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		// The particle object starts inactive.
		meter.heartParticle.gameObject.SetActive(false);
		return meter;
	}
}

// Stage select: the world and mode buttons, the star count, the Ready window with its item slots and
// Play, the play lock and its unlocks, the no-life popup, the unlock notices, the level-limit gift
// and the header. The map of the world (StageMap1..4) is loaded additively by StageSelectManager.
using System.Collections.Generic;
using UnityEngine;
using static SceneTable.SelectUI;

public static partial class SceneTable
{
	/// <summary>
	/// Set by BuildStageSelect000 and read again by AfterStageSelect000.
	/// </summary>
	static Transform stageSelectUI;

	/// <summary>Stage select and the maps of its worlds.</summary>
	static partial void AddStageSelect()
	{
		Add("StageSelect000", BuildStageSelect000, AfterStageSelect000);
		// Registers the four world maps, StageMap1 to StageMap4, with no after step.
		for (int n = 1; n <= 4; n++)
		{
			// The copy gives each lambda its own value. A for loop shares one variable across all
			// its iterations, so capturing n directly would make all four lambdas build map 5.
			int map = n;
			Add("StageMap" + map, () => BuildStageMap(map), null);
		}
	}

	static void BuildStageSelect000()
	{
		Transform ui = stageSelectUI = UI("StageSelect000");
		StageSelectManager ssm = Obj("StageSelectManager", ui, typeof(StageSelectManager)).GetComponent<StageSelectManager>();
		StageSelectObjects objects = Obj("StageSelectObjects", ui, typeof(StageSelectObjects)).GetComponent<StageSelectObjects>();
		objects.cloud1 = Sprite("cloud1", objects);
		objects.cloud2 = Sprite("cloud2", objects);

		// Built before the header because BuildHeader takes the no-life window.
		NoLifeWindow noLife = BuildNoLifeWindow(ui);
		Header header = BuildHeader(ui, noLife, null);
		Set(ssm, "header", header);
		// The header's event-map back button also sends SetNormalMap to this manager, as well as
		// whatever the header already gives it.
		header.eventMapBackButton.GetComponent<TouchMessage>().callMethodList.Add(new Cross.CallMethod(ssm.gameObject, "SetNormalMap"));
		// The no-life window and the manager share the header's life-buy button.
		noLife.lifePointBuyButton = ssm.lifePointBuyButton = header.lifePointBuyButton;
		ssm.noLifeWindow = noLife;

		// worlds and modes: each change reloads the scene
		ssm.nextWorldButton = WorldButton("nextWorldButton", ui, ssm, "SetNextWorld");
		ssm.prevWorldButton = WorldButton("prevWorldButton", ui, ssm, "SetPrevWorld");
		GameObject difficult = Obj("difficultWorld", ui, typeof(BreathMove));
		ssm.difficultWorldButton = WorldButton("difficultWorldButton", difficult.transform, ssm, "SetDifficultWorld");
		// The difficult world's Unlock child starts hidden.
		Obj("Unlock", difficult.transform).SetActive(false);
		Transform modes = Obj("modeButtons", ui).transform;
		// Each name is lowercased for the button and kept as written for the method. "Sunday"
		// gives sundayWorldButton sending SetSundayWorld, and "Event1" gives event1WorldButton
		// sending SetEvent1World.
		foreach (string day in new[] { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Event1" })
			WorldButton(day.ToLower() + "WorldButton", modes, ssm, "Set" + day + "World");
		TouchMessage back = MakeSceneButton("backButton", ui, "ModeSelect");
		// The back button gets a sprite, kept as ssm.backButton. The Android back handler points
		// at the same object.
		ssm.backButton = back.gameObject.AddComponent<UISprite>();
		Obj("AndroidBackButton", ui, typeof(AndroidBackButtonCustom)).GetComponent<AndroidBackButtonCustom>().button = back.gameObject;
		ssm.stageStarNum = Label("stageStarNum", ui);
		ssm.animeFilter = Obj("animeFilter", ui);
		ssm.tapJoyObject = Obj("tapJoyObject", ui, typeof(BoxCollider));
		ssm.heart = Obj("heart", ui, typeof(Heart), typeof(UISprite)).GetComponent<Heart>();
		ssm.heart.GetComponent<UISprite>().spriteName = "heart";

		// The Ready window must come before the play lock, which is parented under
		// ssm.readyWindow.
		BuildReadyWindow(ui, ssm);
		BuildPlayLock(ui, ssm);
		ssm.unlockManager = BuildUnlockManager(ui);
		ssm.levelLimitOpenWindow = Window("levelLimitOpenWindow", ui);
		ssm.diamondNumLavel = Label("diamondNumLavel", ssm.levelLimitOpenWindow);
		AddParts("StageSelect000", ui);
		ssm.diamondItemInfoWindow = HeaderWindows(ui, header);
		ssm.diamondShopWindow = header.diamondShopWindow;
		// These fill only what is still null after AddParts and HeaderWindows, so anything those
		// calls already set is kept.
		if (header.eventRankingManager == null) header.eventRankingManager = BuildEventWindow(ui, ssm);
		if (noLife.facebookButtonLabel == null) noLife.facebookButtonLabel = Label("facebookButtonLabel", noLife.noLifeWindow);
		if (noLife.tweetButtonLabel == null) noLife.tweetButtonLabel = Label("tweetButtonLabel", noLife.noLifeWindow);
		// the event window's play button, the ranking part's where it added one
		foreach (TouchMessage t in ui.GetComponentsInChildren<TouchMessage>(true))
			if (t.callMethodList.Exists(c => c != null && c.methodName == "PlayEndlessEvent")) ssm.playEventButton = t.gameObject;
		// An AnalyticsButton already on the play button is reused. Otherwise one is added.
		ssm.playAnalyticsButton = ssm.playEventButton.GetComponent<Cross.Android.Analytics.AnalyticsButton>() ?? ssm.playEventButton.AddComponent<Cross.Android.Analytics.AnalyticsButton>();
		ssm.playAnalyticsButton.category = "StageSelect";
		ssm.playAnalyticsButton.action = "Click";
	}

	/// <summary>A bare event window with the play button, where no ranking part added one.</summary>
	static EventRankingManager BuildEventWindow(Transform ui, StageSelectManager ssm)
	{
		EventRankingManager ranking = Obj("EventRankingManager", ui, typeof(EventRankingManager)).GetComponent<EventRankingManager>();
		ranking.eventWindow = Window("eventWindow", ranking);
		ranking.rankingWindow = Window("rankingWindow", ranking);
		// This play button sends PlayEndlessEvent, so the scan in BuildStageSelect000 finds it.
		TouchMessage play = MakeButton("playEventButton", ranking.eventWindow, ssm, "PlayEndlessEvent");
		ranking.playEventButtonCollider = play.GetComponent<BoxCollider>();
		ranking.playEventButtonBreathMove = play.gameObject.AddComponent<BreathMove>();
		ranking.playEventButtonLock = Obj("lock", play);
		return ranking;
	}

	static void AfterStageSelect000()
	{
		CloseWindows(stageSelectUI);
		// Passing true lets the search find the manager even when it is inactive.
		StageSelectManager ssm = stageSelectUI.GetComponentInChildren<StageSelectManager>(true);
		// The icons are the map's: the map camera hands them on once the map has loaded.
		Object.Destroy(ssm.stageIcon.gameObject);
		// Object.Destroy takes effect at the end of the frame. Both fields are cleared straight
		// away so nothing reaches the icons in the meantime.
		Object.Destroy(ssm.targetStageIcon.gameObject);
		ssm.stageIcon = ssm.targetStageIcon = null;
		ssm.animeFilter.SetActive(false);
		ssm.heart.gameObject.SetActive(false);
	}

	static GameObject WorldButton(string name, Transform parent, StageSelectManager ssm, string method)
	{
		TouchMessage t = MakeButton(name, parent, ssm, method);
		// nextSceneSame is set on every world and mode button.
		t.nextSceneSame = true;
		t.gameObject.AddComponent<UISprite>();
		return t.gameObject;
	}

	static void BuildReadyWindow(Transform ui, StageSelectManager ssm)
	{
		MessageWindow ready = ssm.readyWindow = Window("readyWindow", ui);
		List<UISprite> stars = new List<UISprite>();
		// The three stars are named star0, star1 and star2. Set stores them under readyStars by
		// name.
		for (int i = 0; i < 3; i++) stars.Add(Sprite("star" + i, ready));
		Set(ssm, "readyStars", stars);
		Set(ssm, "stageNumLabel", Label("stageNumLabel", ready));
		Set(ssm, "itemSelectLabel", Label("itemSelectLabel", ready));
		ssm.itemHelpLabel = Label("itemHelpLabel", ready);
		// Each slot's sprite uses the same name that the Stage board gives that item's bubble
		// type: block_19_1, block_18_1 and block_22_1.
		ssm.allColorBubble = ItemSlot("allColorBubble", ready, ssm, BubbleManager.Item.AllColor, BuyDiamondButton.ItemType.AllColorBubble, "block_19_1");
		ssm.bombBubble = ItemSlot("bombBubble", ready, ssm, BubbleManager.Item.Bomb, BuyDiamondButton.ItemType.BombBubble, "block_18_1");
		ssm.sameColorBubble = ItemSlot("sameColorBubble", ready, ssm, BubbleManager.Item.SameColor, BuyDiamondButton.ItemType.SameColorBubble, "block_22_1");
		ssm.reflection = ItemSlot("reflection", ready, ssm, BubbleManager.Item.Reflection, BuyDiamondButton.ItemType.Reflection, "reflect");

		ssm.treasureWindow = Obj("treasureWindow", ready);
		ssm.treasureSprite = Sprite("treasureSprite", ssm.treasureWindow.transform, "treasure");
		ssm.treasureItem = Sprite("treasureItem", ssm.treasureWindow.transform);
		ssm.treasureNum = Label("treasureNum", ssm.treasureWindow.transform);
		ssm.treasureCheck = Sprite("treasureCheck", ssm.treasureWindow.transform, "check");
		ssm.descriptionWindow = Obj("descriptionWindow", ready);
		ssm.descriptionLabel = Label("descriptionLabel", ssm.descriptionWindow.transform);
		ssm.catSprite = Sprite("catSprite", ssm.descriptionWindow.transform);

		TouchMessage play = MakeButton("playButton", ready, ssm, "Play");
		// The play button's collider is kept alongside the button so the two can be handled
		// separately.
		play.transform.localPosition = new Vector3(0, -250, 0);
		ssm.playButton = play.gameObject;
		ssm.playButtonCollider = play.GetComponent<BoxCollider>();
	}

	static StageItem ItemSlot(string name, Component parent, StageSelectManager ssm, BubbleManager.Item item, BuyDiamondButton.ItemType type, string sprite)
	{
		// The item name goes with the UseItem call. For example, BubbleManager.Item.Bomb sends
		// "Bomb".
		StageItem slot = MakeButton(name, parent, ssm, "UseItem", item.ToString()).gameObject.AddComponent<StageItem>();
		slot.numLabel = Label("numLabel", slot);
		slot.itemSprite = Sprite("itemSprite", slot, sprite);
		slot.lockSprite = Sprite("lockSprite", slot, "lock");
		slot.checkSprite = Sprite("checkSprite", slot, "check");
		// The check starts hidden.
		slot.checkSprite.gameObject.SetActive(false);
		slot.buyButton = Obj("buyButton", slot, typeof(BuyDiamondButton)).GetComponent<BuyDiamondButton>();
		slot.buyButton.itemType = type;
		// The slot's buy button is built with onClickFlag off.
		slot.buyButton.onClickFlag = false;
		return slot;
	}

	/// <summary>The lock on the Ready window, its window with the time, star, ticket and stroke unlocks, and the short-of text.</summary>
	static void BuildPlayLock(Transform ui, StageSelectManager ssm)
	{
		MessageWindow window = ssm.playLockWindow = Window("playLockWindow", ui);
		// The lock sits on the Ready window. Its button sends Open to the play-lock window, which
		// lives under ui rather than under the Ready window.
		ssm.playLock = Obj("playLock", ssm.readyWindow);
		MakeButton("lockButton", ssm.playLock.transform, window, "Open");
		ssm.unlockTitleLabel = Label("unlockTitleLabel", window);
		ssm.unlockTimeTitleLabel = Label("unlockTimeTitleLabel", window);
		ssm.unlockTimeLabel = Label("unlockTimeLabel", window);
		ssm.unlockStarTitleLabel = Label("unlockStarTitleLabel", window);
		ssm.unlockStarLabel = Label("unlockStarLabel", window);
		ssm.unlockTicketTitleLabel = Label("unlockTicketTitleLabel", window);
		ssm.unlockTicketLabel = Label("unlockTicketLabel", window);
		ssm.unlockStrokeLabel = Label("unlockStrokeLabel", window);
		ssm.unlockStrokeTargetLabel = Label("unlockStrokeTargetLabel", window);
		MakeButton("timeUnlockButton", window, ssm, "StageUnlockTimeButton");
		MakeButton("starUnlockButton", window, ssm, "StageUnlockStarButton");
		MakeButton("strokeUnlockButton", window, ssm, "StageUnlockStrokeButton");
		// The ticket unlock is a buy button with its own BoxCollider, and the manager keeps that
		// collider.
		BuyDiamondButton ticket = Obj("buyLockStageButton", window, typeof(BoxCollider), typeof(BuyDiamondButton)).GetComponent<BuyDiamondButton>();
		ticket.itemType = BuyDiamondButton.ItemType.StagePlayUnlock;
		ssm.buyLockStageButton = ticket.GetComponent<BoxCollider>();
		ssm.playLockTextWindow = Window("playLockTextWindow", ui);
	}

	static NoLifeWindow BuildNoLifeWindow(Transform ui)
	{
		NoLifeWindow noLife = Obj("NoLifeWindow", ui, typeof(NoLifeWindow)).GetComponent<NoLifeWindow>();
		MessageWindow window = noLife.noLifeWindow = Window("noLifeWindow", noLife);
		// Uses the window's own text label as the title, so no separate title label is made.
		noLife.titleLabel = window.textLabel;
		MakeButton("lifeButton", window, noLife, "Life");
		noLife.moreObject = Obj("moreObject", window, typeof(BoxCollider));
		noLife.tapJoyObject = Obj("tapJoyObject", window, typeof(BoxCollider));
		noLife.appButton = Obj("appButton", window, typeof(BoxCollider));
		// The ad icon is a child of the app button.
		noLife.adIcon = Sprite("adIcon", noLife.appButton.transform, "ad_icon").gameObject;
		return noLife;
	}

	/// <summary>The notice of what the next stage opens (items, the house), with OK and the stroke button to the Cage.</summary>
	static UnlockManager BuildUnlockManager(Transform ui)
	{
		UnlockManager unlock = Obj("UnlockManager", ui, typeof(UnlockManager)).GetComponent<UnlockManager>();
		MessageWindow window = unlock.unlockWindow = Window("unlockWindow", unlock, false);
		unlock.unlockTitleSprite = Sprite("unlockTitleSprite", window);
		unlock.unlockItemSprite = Sprite("unlockItemSprite", window);
		unlock.unlockItemName = Label("unlockItemName", window);
		unlock.unlockPowerText = Label("unlockPowerText", window);
		// OK sends Close to the window itself. The stroke button sends GoCage to the UnlockManager
		// and starts hidden.
		unlock.okButton = MakeButton("okButton", window, window, "Close").gameObject;
		unlock.strokeButton = MakeButton("strokeButton", window, unlock, "GoCage").gameObject;
		unlock.strokeButton.SetActive(false);
		return unlock;
	}
}

// The scene Stage: the bubble board (BubbleManager with the bubble template and the sprite names
// of each bubble type), the stage controller StageModeManager with its labels, gauges, windows and
// buttons, the tutorial, the clear cat, the gear, the pause menu, the continue window, the result
// window with its stars and level meter, and the level-up window.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class SceneTable
{
	/// <summary>
	/// Shared by BuildStage, AfterStage and the Stage helpers. StageWindow, NewStarGauge, StageCat,
	/// StageMenu and StageResult all parent objects under it, so it must be set before any of them
	/// runs.
	/// </summary>
	static Transform stageUi;

	/// <summary>
	/// The call order matters. StageContinue and StageMenu read manager.continueWindow and
	/// manager.menuWindow, so they must follow the window loop. The close-button loop needs
	/// lastStageClearWindow, newRecordWindow and itemGetWindow from that same loop. AddParts runs
	/// last, after all of this wiring is in place.
	/// </summary>
	static void BuildStage()
	{
		// Assigned first because every helper called below parents its objects under stageUi.
		stageUi = UI("UIRoot");
		// The tutorial starts before the manager, whose Start sets the tutorial's first step.
		Tutorial tutorial = Obj("tutorial", stageUi, typeof(Tutorial)).GetComponent<Tutorial>();
		StageModeManager manager = Obj("StageModeManager", stageUi, typeof(StageModeManager)).GetComponent<StageModeManager>();

		// The board: row 0, column 0 at the template's place, the ceiling at y 290.
		BubbleManager board = Obj("board", stageUi, typeof(BubbleManager)).GetComponent<BubbleManager>();
		// The bubble template holds a Bubble, a collider for hits and an AudioSource that becomes
		// its fallSound. The board keeps it as bubbleBase, and AfterStage deactivates it.
		GameObject template = Obj("bubble", board, typeof(Bubble), typeof(SphereCollider), typeof(AudioSource));
		template.transform.localPosition = new Vector3(-220, 270, 0);
		// A radius of 20 gives the collider a diameter of 40 units.
		template.GetComponent<SphereCollider>().radius = 20;
		Bubble bubble = template.GetComponent<Bubble>();
		bubble.bubbleManager = board;
		// The colour sprite and the "book" diamond sprite are both children of the template at
		// depth 4, so both draw on the same layer.
		bubble.sprite = Obj("sprite", template.transform, typeof(UISprite)).GetComponent<UISprite>();
		bubble.sprite.depth = 4;
		bubble.diamondSprite = Obj("diamond", template.transform, typeof(UISprite)).GetComponent<UISprite>();
		bubble.diamondSprite.spriteName = "book";
		bubble.diamondSprite.depth = 4;
		bubble.fallSound = template.GetComponent<AudioSource>();
		board.bubbleBase = bubble;
		board.gameManager = manager;
		// BubbleManager reads entries by casting BubbleType to int, as the Stone line below does,
		// so the order here must follow that enum. Inserting or reordering an entry shifts every
		// type after it. The first entry names bubble_0 up to bubble_ColorfulColor. For example,
		// if ColorfulColor were 5, Range(0, 6) would give six names, bubble_0 to bubble_5. The
		// third entry is called with no names, so params passes an empty array and that type gets
		// no sprite names.
		board.bubbleAttributeList = new List<Bubble.Attribute>
		{
			BubbleAttribute(Enumerable.Range(0, BubbleManager.ColorfulColor + 1).Select(i => "bubble_" + i).ToArray()),
			BubbleAttribute("stone"),
			BubbleAttribute(),
			BubbleAttribute("block_26_1"),
			BubbleAttribute("block_18_1"),
			BubbleAttribute("block_19_1"),
			BubbleAttribute("block_22_1"),
		};
		// Only the stone entry gets releasePossible set to false. Every other entry keeps the
		// default that Bubble.Attribute gives it.
		board.bubbleAttributeList[(int)BubbleManager.BubbleType.Stone].releasePossible = false;
		board.stock = Obj("stock", board, typeof(UISprite));
		board.stock.GetComponent<UISprite>().spriteName = "stock";
		board.stock.transform.localPosition = new Vector3(-80, -320, 0);
		board.particleBase = Obj("particle", board, typeof(ParticleSystem), typeof(MeshRenderer)).GetComponent<ParticleSystem>();
		// Built with the text "5". AfterStage then deactivates it.
		board.bubble5Left = Obj("bubble5Left", board, typeof(UILabel));
		board.bubble5Left.GetComponent<UILabel>().text = "5";

		manager.tutorial = tutorial;
		manager.restTouchLabel = StageLabel(stageUi, "restTouch");
		manager.stageNumberText = StageLabel(stageUi, "stageNumber");
		manager.restLifeLabel = StageLabel(stageUi, "restLife");
		manager.clearBubbleA = Obj("clearBubble", stageUi, typeof(UISprite));
		manager.clearBubbleARestLabel = StageLabel(manager.clearBubbleA.transform, "rest");
		manager.score = Obj("score", stageUi, typeof(Score)).GetComponent<Score>();
		// The score's label is added to the score's own object rather than to a child, so the
		// number and the Score component share one GameObject.
		manager.score.numberLabel = manager.score.gameObject.AddComponent<UILabel>();
		manager.timeGauge = Obj("timeGauge", stageUi, typeof(TimeGauge)).GetComponent<TimeGauge>();
		manager.timeGauge.gauge = Obj("gauge", manager.timeGauge, typeof(UISprite)).GetComponent<UISprite>();
		manager.timeGauge.timeLabel = StageLabel(manager.timeGauge.transform, "time");
		// NewStarGauge gives each of the three gauges its own child "gauge" sprite.
		manager.starGauge1 = NewStarGauge("starGauge1");
		manager.starGauge2 = NewStarGauge("starGauge2");
		manager.starGauge3 = NewStarGauge("starGauge3");
		// The target method is named by a string. Renaming OpenMenuWindow, or any other method a
		// StageButton names, means changing the string here too.
		StageButton(stageUi, "menuButton", manager, "OpenMenuWindow");
		StageButton(stageUi, "starBubble", manager, "OnClickStarBubbleButton");
		// Each window its own, so that none is shared by the inspector fill.
		foreach (string window in new[] { "menuWindow", "continueWindow", "lastStageClearWindow", "newRecordWindow", "itemGetWindow", "unityAdsContinueWindow",
			"unityAdsGameOverWindow", "diamondShopWindow", "starBubbleWindow", "rewardWindow" })
			Set(manager, window, StageWindow(window));
		// This window belongs to the tutorial, not the manager. It is still parented under stageUi
		// like the others.
		manager.tutorial.messageWindow = StageWindow("tutorialWindow");
		manager.lifeBuyButton = Obj("lifeBuyButton", stageUi, typeof(BuyDiamondButton)).GetComponent<BuyDiamondButton>();
		manager.lifeBuyButton.itemType = BuyDiamondButton.ItemType.LifeUp;
		manager.scoreParticle = Obj("scoreParticle", stageUi, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		manager.bonusScoreParticle = Obj("bonusScoreParticle", stageUi, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		manager.starBubbleBuyButton = Obj("starBubbleButton", stageUi, typeof(BuyDiamondButton)).GetComponent<BuyDiamondButton>();
		manager.starBubbleBuyButton.itemType = BuyDiamondButton.ItemType.StarBubbleOne;
		// The board and the manager share a single star-bubble buy button.
		board.starBubbleBuyButton = manager.starBubbleBuyButton;
		// Transform.Find with a plain name searches only the direct children of stageUi. It finds
		// the "starBubble" button made above, so this line must stay after that button is created.
		manager.checkSprite = Obj("check", stageUi.Find("starBubble"), typeof(UISprite)).GetComponent<UISprite>();
		manager.price = Obj("price", stageUi.Find("starBubble"), typeof(UISprite));
		manager.priceLabel = StageLabel(manager.price.transform, "label");
		StageCat(manager);
		StageContinue(manager);
		StageMenu(manager);
		StageResult(manager);
		StageLevelUp(manager);
		// Each close button sends Close to its own window, not to the manager.
		foreach (MessageWindow window in new[] { manager.lastStageClearWindow, manager.newRecordWindow, manager.itemGetWindow })
			StageButton(window.transform, "closeButton", window, "Close");
		// These sprites and labels go inside the windows that the loop above created.
		manager.newRecordSprite = Obj("newRecordSprite", manager.newRecordWindow, typeof(UISprite)).GetComponent<UISprite>();
		manager.newRecordLabel = StageLabel(manager.newRecordWindow.transform, "newRecordLabel");
		manager.getItemSprite = Obj("item", manager.itemGetWindow, typeof(UISprite)).GetComponent<UISprite>();
		manager.getItemName = StageLabel(manager.itemGetWindow.transform, "name");
		manager.getItemNum = StageLabel(manager.itemGetWindow.transform, "num");
		manager.getPowerLabel = StageLabel(manager.itemGetWindow.transform, "power");
		AddParts("Stage", stageUi);
	}

	static void AfterStage()
	{
		StageModeManager manager = Of<StageModeManager>();
		// Passing true makes this search include inactive objects too. Every MessageWindow under
		// the stage, including those made by StageWindow, starts hidden.
		foreach (MessageWindow window in stageUi.GetComponentsInChildren<MessageWindow>(true)) window.gameObject.SetActive(false);
		// The cat shown at the clear is not the cage's: it keeps no cage.
		foreach (CageManager cage in stageUi.GetComponentsInChildren<CageManager>(true)) Object.DestroyImmediate(cage.gameObject);
		// Every entry is dereferenced, so each listed member must be set by the time AfterStage
		// runs, or it throws. This includes the bubble, particle and new-star templates. The last
		// entry searches only the direct children of stageUi for "gearFillter", which StageMenu
		// creates there.
		foreach (GameObject go in new[] { manager.timeGauge.gameObject, manager.clearBubbleA, manager.resultWindow.gameObject, manager.turnEndSprite.gameObject,
			manager.gameOverSprite.gameObject, manager.continueFillter.gameObject, manager.plusScoreLabel.gameObject, manager.scoreParticle.gameObject,
			manager.catObject, manager.catClearLogo.gameObject, manager.levelMeter.gameObject, manager.recordLabel.gameObject, manager.bestRecordLabel.gameObject,
			manager.bonusScoreLabel.gameObject, manager.bonusScoreParticle.gameObject, manager.adIcon, manager.appButton, manager.social, manager.plusOneLabel,
			manager.checkSprite.gameObject, manager.bubbleManager.bubbleBase.gameObject, manager.bubbleManager.particleBase.gameObject, manager.bubbleManager.bubble5Left,
			manager.onceLabel.gameObject, manager.starManager.newStarBase.gameObject, manager.levelUpManager.activeFalsePanel, stageUi.Find("gearFillter").gameObject })
			go.SetActive(false);
	}

	/// <summary>The cat shown eating at the clear (it moves by itself, with no cage), its accessories and the clear logo.</summary>
	static void StageCat(StageModeManager manager)
	{
		// The catObject sits at (0, -250) under stageUi. The cat is placed 150 units to its left,
		// so it ends up at (-150, -250) in stageUi space.
		manager.catObject = Obj("catObject", stageUi);
		manager.catObject.transform.localPosition = new Vector3(0, -250, 0);
		CatManager cat = manager.catIcon = Obj("cat", manager.catObject.transform, typeof(CatManager)).GetComponent<CatManager>();
		cat.transform.localPosition = new Vector3(-150, 0, 0);
		cat.moveIconFlag = true;
		cat.catSprite = Obj("catSprite", cat, typeof(UISprite)).GetComponent<UISprite>();
		cat.animeflag = Obj("animeflag", cat, typeof(JumpAnimationEnd)).GetComponent<JumpAnimationEnd>();
		// The jump-end child is pointed back at the cat's own GameObject.
		cat.animeflag.catManager = cat.gameObject;
		// The body, face, second face and tail sprites are children of the cat sprite, but their
		// references are stored on the manager, not on the CatManager.
		manager.a_Body = Obj("body", cat.catSprite, typeof(UISprite)).GetComponent<UISprite>();
		manager.a_Face = Obj("face", cat.catSprite, typeof(UISprite)).GetComponent<UISprite>();
		manager.a_Face2 = Obj("face2", cat.catSprite, typeof(UISprite)).GetComponent<UISprite>();
		manager.a_Foot = Children<UISprite>(cat.catSprite, "foot", 2);
		manager.a_Tail = Obj("tail", cat.catSprite, typeof(UISprite)).GetComponent<UISprite>();
		manager.catClearLogo = Obj("catClearLogo", stageUi, typeof(UISprite)).GetComponent<UISprite>();
		manager.catClearLogo.spriteName = "efect_6";
	}

	/// <summary>The continue window: the question, the ticket count, Yes (a ticket, else the real-money ticket the shop part adds) and Give up; the game over follows its close.</summary>
	static void StageContinue(StageModeManager manager)
	{
		Transform window = manager.continueWindow.transform;
		// Yes sends Continue to the manager. Its label and background are children of the button.
		Transform yes = StageButton(window, "yes", manager, "Continue");
		manager.continueLabel = StageLabel(yes, "label");
		manager.yesBackground = Obj("background", yes, typeof(UISprite)).GetComponent<UISprite>();
		manager.continueYesLabel = StageLabel(window, "question");
		// No sends OpenGameOver. Only its label is kept.
		manager.continueNoLabel = StageLabel(StageButton(window, "no", manager, "OpenGameOver"), "label");
		manager.restContinueSprite = Obj("ticket", window, typeof(UISprite)).GetComponent<UISprite>();
		manager.restContinueLabel = StageLabel(manager.restContinueSprite.transform, "count");
		manager.onceLabel = StageLabel(window, "once");
		// Runs when the continue window finishes closing, whichever button closed it, and sends
		// GameOverAnimation to the manager.
		manager.continueWindow.closeFinishMethodList.Add(new Cross.CallMethod(manager.gameObject, "GameOverAnimation"));
	}

	/// <summary>The pause menu (close resumes, back resumes and goes to the map) and the gear with the sound and notification toggles.</summary>
	static void StageMenu(StageModeManager manager)
	{
		Transform menu = manager.menuWindow.transform;
		// This close button sends two calls: Close to the menu window, then StopFinishWindowClose
		// to the manager.
		Calls(StageButton(menu, "closeButton", manager.menuWindow, "Close").GetComponent<TouchMessage>(), manager.gameObject, "StopFinishWindowClose");
		// The back button sends only StopFinishWindowClose. It is the single entry in backButtons.
		manager.backButtons = new List<TouchMessage> { StageButton(menu, "backButton", manager, "StopFinishWindowClose").GetComponent<TouchMessage>() };

		// GearSetting goes on the gear button itself, so tapping the gear sends OpenGearSetting to
		// the manager.
		GearSetting gear = manager.gearSetting = StageButton(stageUi, "gear", manager, "OpenGearSetting").gameObject.AddComponent<GearSetting>();
		gear.transform.localPosition = new Vector3(190, 350, 0);
		UISprite icon = Obj("icon", gear, typeof(UISprite)).GetComponent<UISprite>();
		// The icon is turned 180 degrees about the z axis.
		icon.transform.localEulerAngles = new Vector3(0, 0, 180);
		// Set fills these GearSetting members by name, so the strings must match GearSetting's
		// fields.
		Set(gear, "gearSprite", icon);
		Set(gear, "gearTime", 0.3f);
		// The filter is a second button under stageUi. It sends the same OpenGearSetting as the
		// gear, and AfterStage hides it.
		Set(gear, "fillter", StageButton(stageUi, "gearFillter", manager, "OpenGearSetting").gameObject);
		Transform sound = StageButton(gear.transform, "soundButton", manager, "ToggleMute");
		Transform notification = StageButton(gear.transform, "notificationButton", manager, "ToggleNotification");
		// The sound and notification buttons sit 80 and 160 units below the gear, one per row.
		sound.localPosition = new Vector3(0, -80, 0);
		notification.localPosition = new Vector3(0, -160, 0);
		manager.soundSprite = sound.gameObject.AddComponent<UISprite>();
		manager.notificationSprite = notification.gameObject.AddComponent<UISprite>();
		List<GearSetting.GearComponent> items = new List<GearSetting.GearComponent>();
		// AnimationCurve.Linear(0, 0, 1, 1) rises from 0 to 1. Linear(0, 0, 1, 0) stays at 0 from
		// time 0 to 1, so both scale curves are flat at zero.
		foreach (UISprite sprite in new[] { manager.soundSprite, manager.notificationSprite })
			items.Add(new GearSetting.GearComponent { target = sprite.gameObject, sprite = sprite, posCurve = AnimationCurve.Linear(0, 0, 1, 1), sclXCurve = AnimationCurve.Linear(0, 0, 1, 0), sclYCurve = AnimationCurve.Linear(0, 0, 1, 0) });
		Set(gear, "gearComponentList", items);
	}

	/// <summary>The result: logo, the counting score, the stars and the new stars that fly into the level meter, and retry (to the Ready window; next after a clear), replay and back.</summary>
	static void StageResult(StageModeManager manager)
	{
		ResultWindow result = manager.resultWindow = Obj("resultWindow", stageUi, typeof(ResultWindow)).GetComponent<ResultWindow>();
		// The result window uses the same Score object as the manager rather than a copy.
		result.score = manager.score;
		result.Filter = Obj("Filter", result, typeof(UISprite));
		result.resultLogo = Obj("resultLogo", result, typeof(UISprite)).GetComponent<UISprite>();
		result.resultLogo.transform.localPosition = new Vector3(0, 300, 0);
		result.window = Obj("window", result, typeof(Window)).GetComponent<Window>();
		Transform window = result.window.transform;
		result.scoreLabel = StageLabel(window, "score");
		manager.recordLabel = StageLabel(window, "record");
		manager.bestRecordLabel = StageLabel(window, "bestRecord");
		manager.bonusScoreLabel = StageLabel(window, "bonusScore");
		// plusScore goes under stageUi, not under the result window, so it stays visible outside
		// the result.
		manager.plusScoreLabel = StageLabel(stageUi, "plusScore");

		// The meter must exist before the new-star template, which uses it as its move target.
		LevelMeter meter = manager.levelMeter = Obj("levelMeter", window, typeof(LevelMeter)).GetComponent<LevelMeter>();
		StarManager stars = manager.starManager = Obj("stars", window, typeof(StarManager)).GetComponent<StarManager>();
		stars.transform.localPosition = new Vector3(0, 80, 0);
		// The plain star sends StartLevelUpAnime to the manager and has no move target. The new
		// star sends EndLevelUpAnime and flies to the meter.
		stars.starBase = ResultStar("star", stars, manager, "StartLevelUpAnime", null);
		stars.newStarBase = ResultStar("newStar", stars, manager, "EndLevelUpAnime", meter.gameObject);
		stars.starFrame = Obj("starFrame", stars);
		stars.starFrameBase = Obj("frame", stars.starFrame.transform, typeof(UISprite)).GetComponent<UISprite>();
		// Copies the star's local position, (-100, 20, 0), which ResultStar set. The frame
		// therefore has to be made after the star template.
		stars.starFrameBase.transform.localPosition = stars.starBase.transform.localPosition;

		Transform retry = StageButton(window, "retryButton", manager, "Retry");
		result.retryButton = retry.GetComponent<TouchMessage>();
		result.retryLogo = Obj("logo", retry, typeof(UISprite)).GetComponent<UISprite>();
		// The list holds three buttons in this order: retry, replay, back.
		manager.resultEndButtonList = new List<GameObject> { retry.gameObject, StageButton(window, "replayButton", manager, "RetrySameStage").gameObject,
			StageButton(window, "backButton", manager, "StageBack").gameObject };
		manager.appButton = Obj("appButton", window);
	}

	/// <summary>A star of the rating (the last one sends onComplete to the manager); a new star flies to moveTarget.</summary>
	static StarBase ResultStar(string name, StarManager stars, Component target, string onComplete, GameObject moveTarget)
	{
		StarBase star = Obj(name, stars, typeof(StarBase)).GetComponent<StarBase>();
		// Every star template starts at (-100, 20) in the star manager's space, tilted 15 degrees
		// about z.
		star.transform.localPosition = new Vector3(-100, 20, 0);
		star.transform.localEulerAngles = new Vector3(0, 0, 15);
		star.starManager = stars;
		// The nesting runs star, then scale, then rotate, then sprite, so the sprite's scale and
		// rotation can be set on separate objects.
		star.scaleObject = Obj("scale", star);
		star.rotateObject = Obj("rotate", star.scaleObject.transform);
		star.star = Obj("sprite", star.rotateObject.transform, typeof(UISprite)).GetComponent<UISprite>();
		star.onCompleteTarget = target.gameObject;
		star.onComplete = onComplete;
		// When moveTarget is null, the star keeps whatever moveTarget StarBase already has.
		if (moveTarget != null) star.moveTarget = moveTarget;
		return star;
	}

	/// <summary>The level-up window: old and new level, the reward; OK closes it and the result goes on.</summary>
	static void StageLevelUp(StageModeManager manager)
	{
		// The level-up manager sits under stageUi. Its window is also placed under stageUi by
		// StageWindow, not under the manager.
		LevelUpManager levelUp = manager.levelUpManager = Obj("levelUp", stageUi, typeof(LevelUpManager)).GetComponent<LevelUpManager>();
		levelUp.activeFalsePanel = Obj("activeFalsePanel", levelUp, typeof(UISprite));
		MessageWindow window = levelUp.levelUpWindow = StageWindow("levelUpWindow");
		levelUp.levelText = StageLabel(window.transform, "level");
		levelUp.itemNumText = StageLabel(window.transform, "itemNum");
		levelUp.itemSprite = Obj("item", window, typeof(UISprite)).GetComponent<UISprite>();
		// OK sends Close to the LevelUpManager, not to the window.
		StageButton(window.transform, "okButton", levelUp, "Close");
		// When the window finishes closing, CloseLevelUpAnime is sent to the stage manager.
		window.closeFinishMethodList.Add(new Cross.CallMethod(manager.gameObject, "CloseLevelUpAnime"));
	}

	/// <summary>
	/// Each call builds a new Attribute, so no two bubble types share a spriteNames list.
	/// </summary>
	static Bubble.Attribute BubbleAttribute(params string[] spriteNames)
	{
		Bubble.Attribute attribute = new Bubble.Attribute();
		attribute.spriteNames.AddRange(spriteNames);
		return attribute;
	}

	/// <summary>
	/// The window is always parented under stageUi, whoever stores it. Its child "text" label
	/// becomes textLabel.
	/// </summary>
	static MessageWindow StageWindow(string name)
	{
		MessageWindow window = Obj(name, stageUi, typeof(MessageWindow)).GetComponent<MessageWindow>();
		window.textLabel = StageLabel(window.transform, "text");
		return window;
	}

	static StarGauge NewStarGauge(string name)
	{
		StarGauge gauge = Obj(name, stageUi, typeof(StarGauge)).GetComponent<StarGauge>();
		gauge.gauge = Obj("gauge", gauge, typeof(UISprite)).GetComponent<UISprite>();
		return gauge;
	}

	/// <summary>A button sending the method to the manager.</summary>
	static Transform StageButton(Transform parent, string name, Component target, string method)
	{
		GameObject go = Obj(name, parent, typeof(TouchMessage));
		go.GetComponent<TouchMessage>().callMethodList.Add(new Cross.CallMethod(target.gameObject, method));
		return go.transform;
	}

	static UILabel StageLabel(Transform parent, string name)
	{
		return Obj(name, parent, typeof(UILabel)).GetComponent<UILabel>();
	}
}

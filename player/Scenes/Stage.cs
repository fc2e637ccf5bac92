// The scene Stage: the bubble board (BubbleManager with the bubble template and the sprite names
// of each bubble type), the stage controller StageModeManager with its labels, gauges, windows and
// buttons, and the tutorial.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class SceneTable
{
	static Transform stageUi;

	static void BuildStage()
	{
		stageUi = UI("UIRoot");
		StageModeManager manager = Obj("StageModeManager", stageUi, typeof(StageModeManager)).GetComponent<StageModeManager>();

		// The board: row 0, column 0 at the template's place, the ceiling at y 290.
		BubbleManager board = Obj("board", stageUi, typeof(BubbleManager)).GetComponent<BubbleManager>();
		GameObject template = Obj("bubble", board, typeof(Bubble), typeof(SphereCollider), typeof(AudioSource));
		template.transform.localPosition = new Vector3(-220, 270, 0);
		template.GetComponent<SphereCollider>().radius = 20;
		Bubble bubble = template.GetComponent<Bubble>();
		bubble.bubbleManager = board;
		bubble.sprite = Obj("sprite", template.transform, typeof(UISprite)).GetComponent<UISprite>();
		bubble.sprite.depth = 4;
		bubble.diamondSprite = Obj("diamond", template.transform, typeof(UISprite)).GetComponent<UISprite>();
		bubble.diamondSprite.spriteName = "book";
		bubble.diamondSprite.depth = 4;
		bubble.fallSound = template.GetComponent<AudioSource>();
		board.bubbleBase = bubble;
		board.gameManager = manager;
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
		board.bubbleAttributeList[(int)BubbleManager.BubbleType.Stone].releasePossible = false;
		board.stock = Obj("stock", board, typeof(UISprite));
		board.stock.GetComponent<UISprite>().spriteName = "stock";
		board.stock.transform.localPosition = new Vector3(-80, -320, 0);
		board.particleBase = Obj("particle", board, typeof(ParticleSystem), typeof(MeshRenderer)).GetComponent<ParticleSystem>();
		board.bubble5Left = Obj("bubble5Left", board, typeof(UILabel));
		board.bubble5Left.GetComponent<UILabel>().text = "5";

		manager.tutorial = Obj("tutorial", stageUi, typeof(Tutorial)).GetComponent<Tutorial>();
		manager.restTouchLabel = StageLabel(stageUi, "restTouch");
		manager.stageNumberText = StageLabel(stageUi, "stageNumber");
		manager.restLifeLabel = StageLabel(stageUi, "restLife");
		manager.clearBubbleA = Obj("clearBubble", stageUi, typeof(UISprite));
		manager.clearBubbleARestLabel = StageLabel(manager.clearBubbleA.transform, "rest");
		manager.score = Obj("score", stageUi, typeof(Score)).GetComponent<Score>();
		manager.score.numberLabel = manager.score.gameObject.AddComponent<UILabel>();
		manager.timeGauge = Obj("timeGauge", stageUi, typeof(TimeGauge)).GetComponent<TimeGauge>();
		manager.timeGauge.gauge = Obj("gauge", manager.timeGauge, typeof(UISprite)).GetComponent<UISprite>();
		manager.timeGauge.timeLabel = StageLabel(manager.timeGauge.transform, "time");
		manager.starGauge1 = NewStarGauge("starGauge1");
		manager.starGauge2 = NewStarGauge("starGauge2");
		manager.starGauge3 = NewStarGauge("starGauge3");
		StageButton(stageUi, "menuButton", manager, "OpenMenuWindow");
		StageButton(stageUi, "starBubble", manager, "OnClickStarBubbleButton");
		// Each window its own, so that none is shared by the inspector fill.
		foreach (string window in new[] { "menuWindow", "continueWindow", "lastStageClearWindow", "newRecordWindow", "itemGetWindow", "unityAdsContinueWindow",
			"unityAdsGameOverWindow", "diamondShopWindow", "starBubbleWindow", "rewardWindow" })
			Set(manager, window, StageWindow(window));
		manager.tutorial.messageWindow = StageWindow("tutorialWindow");
		manager.lifeBuyButton = Obj("lifeBuyButton", stageUi, typeof(BuyDiamondButton)).GetComponent<BuyDiamondButton>();
		manager.lifeBuyButton.itemType = BuyDiamondButton.ItemType.LifeUp;
		manager.scoreParticle = Obj("scoreParticle", stageUi, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		manager.bonusScoreParticle = Obj("bonusScoreParticle", stageUi, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		manager.continueYesLabel = StageLabel(StageButton(manager.continueWindow.transform, "yes", manager, "Continue"), "label");
		manager.continueNoLabel = StageLabel(StageButton(manager.continueWindow.transform, "no", manager, "OpenGameOver"), "label");
		manager.starBubbleBuyButton = Obj("starBubbleButton", stageUi, typeof(BuyDiamondButton)).GetComponent<BuyDiamondButton>();
		manager.starBubbleBuyButton.itemType = BuyDiamondButton.ItemType.StarBubbleOne;
		board.starBubbleBuyButton = manager.starBubbleBuyButton;
		AddParts("Stage", stageUi);
	}

	static void AfterStage()
	{
		StageModeManager manager = Of<StageModeManager>();
		foreach (MessageWindow window in stageUi.GetComponentsInChildren<MessageWindow>(true)) window.gameObject.SetActive(false);
		// The cat shown at the clear is not the cage's: it keeps no cage.
		foreach (CageManager cage in stageUi.GetComponentsInChildren<CageManager>(true)) Object.DestroyImmediate(cage.gameObject);
		foreach (GameObject go in new[] { manager.timeGauge.gameObject, manager.clearBubbleA, manager.resultWindow.gameObject, manager.turnEndSprite.gameObject,
			manager.gameOverSprite.gameObject, manager.continueFillter.gameObject, manager.plusScoreLabel.gameObject, manager.scoreParticle.gameObject,
			manager.catObject, manager.catClearLogo.gameObject, manager.levelMeter.gameObject, manager.recordLabel.gameObject, manager.bestRecordLabel.gameObject,
			manager.bonusScoreLabel.gameObject, manager.bonusScoreParticle.gameObject, manager.adIcon, manager.appButton, manager.social, manager.plusOneLabel,
			manager.checkSprite.gameObject, manager.bubbleManager.bubbleBase.gameObject, manager.bubbleManager.particleBase.gameObject, manager.bubbleManager.bubble5Left })
			go.SetActive(false);
	}

	static Bubble.Attribute BubbleAttribute(params string[] spriteNames)
	{
		Bubble.Attribute attribute = new Bubble.Attribute();
		attribute.spriteNames.AddRange(spriteNames);
		return attribute;
	}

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

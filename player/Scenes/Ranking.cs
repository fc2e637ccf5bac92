// The ranking popup (world and star rankings) in the scenes whose ranking button opens it, and the
// contents of the header's event window (how-to, event ranking, gifts, update prompt) with the lock
// and balloon of the event button.
using System.Linq;
using UnityEngine;
using static SceneTable.SelectUI;

public static partial class SceneTable
{
	/// <summary>
	/// Runs with each scene's name. The popup is added only in StageSelect000 and ModeSelect; the
	/// event window is added whenever a Header is found.
	/// </summary>
	static partial void AddRanking(string scene, Transform ui)
	{
		// Here the header is both parent and target of SetRankingToStage, which matches the
		// header's own ranking button, so that button is found and reused.
		if (scene == "StageSelect000") Rankings.Popup(ui, Of<Header>(), Of<Header>(), "SetRankingToStage");
		// In ModeSelect a new button, if one is needed, goes under the manager's default buttons.
		if (scene == "ModeSelect") Rankings.Popup(ui, Of<ModeSelectManager>().defaultButtons.transform, Of<ModeSelectManager>(), "SetRankingToTitle");
		if (Of<Header>() != null) Rankings.EventWindow(ui, Of<Header>());
	}

	static class Rankings
	{
		/// <summary>The popup. The scene's button calling flagMethod (else a new one under parent) also opens it.</summary>
		public static void Popup(Transform ui, Component parent, Component flagTarget, string flagMethod)
		{
			RankingManager rm = Obj("RankingManager", ui, typeof(RankingManager)).GetComponent<RankingManager>();
			rm.messageWindowPanel = Window("rankingPanel", rm, false);
			rm.offsetObject = Obj("offsetObject", rm.messageWindowPanel);
			Transform offset = rm.offsetObject.transform;
			// The tabs at x -100 and 100 send SwitchTab with World or Star. The filter child of
			// each is stored, and the star filter starts hidden.
			rm.worldFilter = Obj("filter", Tab("worldTab", offset, -100, 340, rm, "World", "World"));
			rm.starFilter = Obj("filter", Tab("starTab", offset, 100, 340, rm, "Star", "Stars"));
			rm.starFilter.SetActive(false);
			rm.periodGameobject = Obj("period", offset);
			// Period labels sit at x -140, 0 and 140 on y 285, each with a filter child. The whole
			// period row starts hidden.
			rm.yesterdayFilter = Obj("filter", At(Label("yesterday", rm.periodGameobject.transform, "Yesterday"), -140, 285));
			rm.todayFilter = Obj("filter", At(Label("today", rm.periodGameobject.transform, "Today"), 0, 285));
			rm.allFillter = Obj("filter", At(Label("all", rm.periodGameobject.transform, "All"), 140, 285));
			rm.periodGameobject.SetActive(false);
			rm.selfRankGameObject = Obj("selfRank", offset);
			rm.selfRankLabel = At(Label("selfRankLabel", rm.selfRankGameObject.transform), 0, 285);
			UIPanel panel = List(rm, offset);
			rm.indexListObject = Obj("indexList", panel);
			rm.indexOriginal = Row(rm.indexListObject.transform, 205);
			rm.reloadLabel = At(Label("reloadLabel", offset), 0, -310);
			rm.backButton = At(MakeButton("backButton", offset, rm, "TouchBackButton"), 0, -355).gameObject;
			Message(rm);
			CloseWindows(rm.transform);

			// Any TouchMessage, inactive ones included, that already calls flagMethod becomes the
			// opener; a button is made only when none exists. Null entries in call lists are
			// skipped.
			TouchMessage opener = Resources.FindObjectsOfTypeAll<TouchMessage>().FirstOrDefault(t => t.callMethodList.Any(c => c != null && c.methodName == flagMethod))
				?? MakeButton("rankingButton", parent, flagTarget, flagMethod);
			// SetRanking is appended after the opener's existing calls.
			opener.callMethodList.Add(new Cross.CallMethod(rm.gameObject, "SetRanking"));
		}

		/// <summary>The event window's tabs and lists, its ranking popup and the update prompt, in the header's event manager (made if the scene has none).</summary>
		public static void EventWindow(Transform ui, Header header)
		{
			// Reuses the scene's event manager and windows when already set, makes only the
			// missing ones, and stores the manager back on the header.
			EventRankingManager erm = header.eventRankingManager = header.eventRankingManager ?? Obj("EventRankingManager", ui, typeof(EventRankingManager)).GetComponent<EventRankingManager>();
			erm.eventWindow = erm.eventWindow ?? Window("eventWindow", erm);
			erm.rankingWindow = erm.rankingWindow ?? Window("rankingWindow", erm);
			if (header.eventButton == null) header.eventButton = MakeButton("eventButton", header, header, "OpenEventWindow").gameObject;
			erm.eventButtonCollider = header.eventButton.GetComponent<BoxCollider>();
			// The event button's collider starts disabled. A lock sprite and a hidden balloon at y
			// 50 are added on the button.
			erm.eventButtonCollider.enabled = false;
			erm.eventButtonLockSprite = Sprite("lock", header.eventButton.transform, "lock");
			erm.baloon = At(Sprite("baloon", header.eventButton.transform, "baloon"), 0, 50).gameObject;
			erm.baloonLabel = Label("baloonLabel", erm.baloon.transform);
			erm.baloon.SetActive(false);

			MessageWindow window = erm.eventWindow;
			// Tabs at x -120, 0 and 120 on y 340 send SwitchTab with HowTo, Gift and Star. The
			// ranking tab is kept as a GameObject and starts hidden.
			erm.howToTabSprite = Tab("howToTab", window, -120, 340, erm, "HowTo", "How to").GetComponent<UISprite>();
			erm.howToTabLabelSprite = Sprite("labelSprite", erm.howToTabSprite);
			erm.giftTabSprite = Tab("giftTab", window, 0, 340, erm, "Gift", "Gifts").GetComponent<UISprite>();
			erm.giftTabLabelSprite = Sprite("labelSprite", erm.giftTabSprite);
			erm.rankingButton = Tab("rankingTab", window, 120, 340, erm, "Star", "Ranking");
			erm.rankTabSprite = erm.rankingButton.GetComponent<UISprite>();
			erm.rankTabLabelSprite = Sprite("labelSprite", erm.rankTabSprite);
			erm.rankingButton.SetActive(false);
			erm.informationWindow = Obj("informationWindow", window);
			erm.informationLabel = Label("informationLabel", erm.informationWindow.transform);
			erm.informationWindow.SetActive(false);
			erm.rewardWindow = Obj("rewardWindow", window);
			// The reward row template sits at y 250 inside a rewardList child, with its icon and
			// labels at fixed offsets.
			RewardIndex reward = erm.rewardIndexOriginal = At(Obj("rewardIndex", Obj("rewardList", erm.rewardWindow.transform).transform, typeof(RewardIndex)).transform, 0, 250).GetComponent<RewardIndex>();
			reward.icon = At(Sprite("icon", reward), -60, 0);
			reward.getRankLabel = At(Label("getRankLabel", reward), -150, 0);
			reward.itemNameLabel = At(Label("itemNameLabel", reward), 60, 15);
			reward.getCountLabel = At(Label("getCountLabel", reward), 60, -15);
			erm.rewardWindow.SetActive(false);
			// The play button is built only when the scene has not set its collider. It sends
			// PlayEndlessEvent to ui's StageSelectManager child.
			if (erm.playEventButtonCollider == null)
			{
				TouchMessage play = MakeButton("playEventButton", window, ui.Find("StageSelectManager"), "PlayEndlessEvent");
				erm.playEventButtonCollider = play.GetComponent<BoxCollider>();
				erm.playEventButtonBreathMove = play.gameObject.AddComponent<BreathMove>();
				erm.playEventButtonLock = Obj("lock", play);
			}

			erm.selfRankLabel = At(Label("selfRankLabel", erm.rankingWindow), 0, 300);
			UIPanel panel = List(erm, erm.rankingWindow.transform);
			erm.indexOriginal = Row(Obj("indexList", panel).transform, 205);
			// A second row, at y -340, sits directly in the ranking window outside the scrolled
			// panel and is renamed indexSelf.
			erm.indexSelf = Row(erm.rankingWindow.transform, -340);
			erm.indexSelf.name = "indexSelf";

			erm.versionUpWindow = Window("versionUpWindow", erm);
			TouchMessage update = At(MakeButton("updateButton", erm.versionUpWindow, erm, "SendAppMarket"), 0, -60);
			erm.updateText = Label("updateText", update);
			Message(erm);
			CloseWindows(erm.transform);
		}

		/// <summary>The scrolled panel of rows and the limits past which a row moves to the other end (20 rows of 90 apart).</summary>
		static UIPanel List(Component owner, Transform parent)
		{
			UIPanel panel = Obj("panel", parent, typeof(UIPanel), typeof(UIScrollView)).GetComponent<UIPanel>();
			// Clips to 440 by 540, centred 20 below the panel's origin.
			panel.baseClipRegion = new Vector4(0, -20, 440, 540);
			// The owner's members are named by string here, so one helper serves both
			// RankingManager and EventRankingManager.
			Set(owner, "panel", panel);
			Set(owner, "limitTop", At(Obj("limitTop", parent).transform, 0, 340).gameObject);
			// limitBottom is at 340 - 20·90 = -1460, twenty rows below limitTop.
			Set(owner, "limitBottom", At(Obj("limitBottom", parent).transform, 0, 340 - 20 * 90).gameObject);
			return panel;
		}

		/// <summary>A ranking row: rank, flag, country, name, date and points.</summary>
		static RankingIndex Row(Transform parent, float y)
		{
			RankingIndex row = At(Obj("index", parent, typeof(RankingIndex)).transform, 0, y).GetComponent<RankingIndex>();
			row.rank = At(Label("rank", row), -180, 0);
			row.countrySprite = At(Sprite("countrySprite", row), -120, 15);
			row.country = At(Label("country", row), -120, -20);
			row.playerName = At(Label("playerName", row), -40, 15);
			row.date = At(Label("date", row), -40, -15);
			row.point = At(Label("point", row), 160, 0);
			return row;
		}

		/// <summary>A tab: a sprite button with its caption, sending SwitchTab with the tab's name.</summary>
		static GameObject Tab(string name, Component parent, float x, float y, Component target, string tab, string caption)
		{
			// The tab string is the SwitchTab argument; the caption goes to a label child.
			TouchMessage button = At(MakeButton(name, parent, target, "SwitchTab", tab), x, y);
			button.gameObject.AddComponent<UISprite>();
			Label("label", button, caption);
			return button.gameObject;
		}

		/// <summary>The "Loading..." / error box over the screen, with the filter that holds taps while loading.</summary>
		static void Message(Component owner)
		{
			GameObject box = Obj("messageWindow", owner);
			Set(owner, "messageWindow", box);
			Set(owner, "messageText", Label("messageText", box.transform));
			Set(owner, "touchFillter", Obj("touchFillter", box.transform));
			// The box and its parts are handed to the owner under fixed names, and the box starts
			// hidden.
			box.SetActive(false);
		}

		static T At<T>(T c, float x, float y) where T : Component
		{
			// Sets x and y and always sets z to 0.
			c.transform.localPosition = new Vector3(x, y, 0);
			return c;
		}

		/// <summary>
		/// These pass straight to the outer SceneTable.Obj; the GameObject overload uses the
		/// object's transform as the parent.
		/// </summary>
		static GameObject Obj(string name, Component parent, params System.Type[] types) { return SceneTable.Obj(name, parent, types); }
		static GameObject Obj(string name, GameObject parent) { return SceneTable.Obj(name, parent.transform); }
	}
}

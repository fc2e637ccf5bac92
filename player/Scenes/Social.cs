// The social and service parts: log-in buttons, push and the quit dialog ad (Title, ModeSelect),
// invite, feed, LINE, the offer wall and the banner (StageSelect000, the no-life popup), the Facebook
// checkbox (settings window), the result share, the result interstitial and the video ad buttons (Stage).
using System.Collections.Generic;
using UnityEngine;
using Cross;
using Cross.Android.Ad;
using static SceneTable.SelectUI;

public static partial class SceneTable
{
	static partial void AddSocial(string scene, Transform ui)
	{
		switch (scene)
		{
			case "Title": AddSocialTitle(ui); break;
			case "ModeSelect": AddSocialModeSelect(); break;
			case "StageSelect000": AddSocialStageSelect(ui); break;
			case "Stage": AddSocialStage(ui); break;
		}
		foreach (Setting setting in ui.GetComponentsInChildren<Setting>(true)) AddSocialSetting(setting);
	}

	/// <summary>Push registration, the Facebook SDK object (kept through loads), the Play Games log-in and the quit dialog ad on the back key.</summary>
	static void AddSocialTitle(Transform ui)
	{
		GrowthPushComponent push = Obj("GrowthPush", null, typeof(GrowthPushComponent)).GetComponent<GrowthPushComponent>();
		Set(push, "applicationId", 1);
		Set(push, "secret", "local");
		Set(push, "senderId", "local");
		Obj("FacebookEventIOS", null, typeof(FacebookAccess), typeof(FacebookEventController));
		Button("PlayGamesLoginButton", ui, typeof(GooglePlayGamesLoginButton));
		AdControllerAction quit = Ad("quitDialog", ui, AdController.AdType.Dialog);
		Set(quit, "dialogApplicationQuit", true);
		Set(quit, "dialogOpenUrl", true);
		quit.GetComponent<AdController>().Status.string01 = "https://studio.example/apps";
		quit.GetComponent<AdController>().Status.string02 = "More";
	}

	/// <summary>An ad with its action: banners show while enabled and close when disabled, the others show on the back key.</summary>
	static AdControllerAction Ad(string name, Transform parent, AdController.AdType type)
	{
		GameObject go = Obj(name, parent, typeof(AdController), typeof(AdControllerAction));
		go.GetComponent<AdController>().adType = type;
		go.GetComponent<AdController>().Status = new AdController.AdStatus();
		AdControllerAction action = go.GetComponent<AdControllerAction>();
		Set(action, "adController", go.GetComponent<AdController>());
		Set(action, "show", type != AdController.AdType.Dialog);
		Set(action, "onEnable", type == AdController.AdType.Banner);
		Set(action, "onDisable", type == AdController.AdType.Banner);
		return action;
	}

	/// <summary>The Facebook log-in among the log-in buttons: hidden once logged in, a log-in goes on to the stage select.</summary>
	static void AddSocialModeSelect()
	{
		ModeSelectManager mode = Of<ModeSelectManager>();
		FacebookLoginButtonCustom login = Button("FacebookLoginButton", mode.loginButtons.transform, typeof(FacebookLoginButtonCustom)).GetComponent<FacebookLoginButtonCustom>();
		login.loginActiveOffList = new List<GameObject> { mode.loginButtons };
		login.successMethodList.Add(new CallMethod(mode.gameObject, "FacebookLoginFinish"));
	}

	/// <summary>Log-in with its bonus balloon, log-out, invite, feed, LINE talk, the offer wall, the banner, and the no-life popup's invite and tweet.</summary>
	static void AddSocialStageSelect(Transform ui)
	{
		Transform social = Obj("Social", ui).transform;
		FacebookLoginButtonCustom login = Button("FacebookLoginButton", social, typeof(FacebookLoginButtonCustom)).GetComponent<FacebookLoginButtonCustom>();
		login.baloon = Label("baloon", login, "+3").gameObject;
		login.loginActiveOffList = new List<GameObject> { login.gameObject };
		FacebookLoginLogoutButtonCustom logout = Button("FacebookLogoutButton", social, typeof(FacebookLoginLogoutButtonCustom)).GetComponent<FacebookLoginLogoutButtonCustom>();
		logout.loginActiveOffList = new List<GameObject> { logout.gameObject };
		Invite("FacebookInviteButton", social);
		FacebookFeedButton feed = Button("FacebookFeedButton", social, typeof(FacebookFeedButton)).GetComponent<FacebookFeedButton>();
		feed.linkName = "Bubble Cat";
		feed.linkDescription = "Let's play together.";
		feed.imageUrl = "https://studio.example/game/icon.png";

		MessageWindow error = Window("socialErrorWindow", ui);
		LineSendMessageButtonCustom line = Button("LineTalkButton", social, typeof(LineSendMessageButtonCustom)).GetComponent<LineSendMessageButtonCustom>();
		line.message = "いっしょにあそぼう！！";
		Set(line, "limit", 3);
		Set(line, "type", 0);
		line.buttonLabel = Label("label", line);
		line.errorWindow = error;
		line.errorLabel = error.textLabel;

		AddOfferWall(ui, social);
		Ad("banner", ui, AdController.AdType.Banner);

		NoLifeWindow noLife = Of<NoLifeWindow>();
		noLife.facebookButtonLabel = Invite("FacebookInviteButton", noLife.noLifeWindow).GetComponent<SocialLoginButton>().facebookLabel;
		NormalTweetButton tweet = Button("TweetButton", noLife.noLifeWindow, typeof(NormalTweetButton)).GetComponent<NormalTweetButton>();
		tweet.InputFlag = false;
		tweet.text = "いっしょにあそぼう！！\nLet's play together.";
		tweet.errorWindow = error;
		tweet.errorLabel = error.textLabel;
		noLife.tweetButtonLabel = Label("label", tweet);
		CloseWindows(error.transform);
	}

	/// <summary>The result's share button and interstitial, the video ad buttons of the ad windows and of the stage-start reward.</summary>
	static void AddSocialStage(Transform ui)
	{
		StageModeManager manager = Of<StageModeManager>();
		manager.social = Obj("social", ui);
		NormalTweetButton share = manager.snsButton = Button("snsButton", manager.social.transform, typeof(NormalTweetButton)).GetComponent<NormalTweetButton>();
		share.input = Obj("input", share, typeof(UIInput)).GetComponent<UIInput>();
		share.textLabel = share.input.label = Label("label", share.input);
		share.socialIconList.Add(Sprite("icon", share));
		share.errorWindow = Window("socialErrorWindow", ui);
		share.errorLabel = share.errorWindow.textLabel;
		AdController result = Obj("resultInterstitial", ui, typeof(AdController)).GetComponent<AdController>();
		result.adType = AdController.AdType.Interstitial;
		Set(manager, "adResultInterstitial", result);

		AdController movie = Obj("movieAd", ui, typeof(AdController)).GetComponent<AdController>();
		manager.lifeupads = VideoButton(manager.unityAdsGameOverWindow, movie, BuyDiamondWindow.Category.LifeUp, manager, "AdsLife");
		manager.unityAdsGameOverWindow.closeFinishMethodList.Add(new CallMethod(manager.gameObject, "CloseUnityAdsContinue"));
		VideoButton(manager.unityAdsContinueWindow, movie, BuyDiamondWindow.Category.AdsContinueTicket, manager, "AdsContinue");
		manager.unityAdsContinueWindow.transform.Find("noButton").GetComponent<TouchMessage>().callMethodList.Insert(0, new CallMethod(manager.gameObject, "Stalemate"));
		manager.rewardButton = (UnityAdsButtonStage)VideoButton(manager.rewardWindow, movie, BuyDiamondWindow.Category.StarBubble, manager.rewardWindow, "Close", typeof(UnityAdsButtonStage));
		manager.rewardWindow.closeFinishMethodList.Add(new CallMethod(manager.gameObject, "StopFinishWindowClose"));
	}

	/// <summary>A video ad button in the window that sends the method after the ad, and the window's button to refuse.</summary>
	static UnityAdsButtonSend VideoButton(MessageWindow window, AdController ad, BuyDiamondWindow.Category category, Component target, string method, System.Type type = null)
	{
		UnityAdsButtonSend button = (UnityAdsButtonSend)Button("movieButton", window, type ?? typeof(UnityAdsButtonSend)).GetComponent(type ?? typeof(UnityAdsButtonSend));
		button.category = category;
		button.adController = ad;
		button.callMethodList.Add(new CallMethod(target.gameObject, method));
		MakeButton("noButton", window, window, "Close");
		return button;
	}

	/// <summary>A tappable object with the given components.</summary>
	static GameObject Button(string name, Component parent, params System.Type[] components)
	{
		GameObject go = Obj(name, parent, components);
		go.AddComponent<BoxCollider>();
		return go;
	}

	/// <summary>An invite button with its label.</summary>
	static GameObject Invite(string name, Component parent)
	{
		GameObject invite = Button(name, parent, typeof(FacebookAppRequestButtonCustom), typeof(SocialLoginButton));
		invite.GetComponent<SocialLoginButton>().facebookLabel = Label("label", invite.transform);
		return invite;
	}

	/// <summary>The offer wall: its button with a NEW badge, the app list window with the row template, the how-to window.</summary>
	static void AddOfferWall(Transform ui, Transform social)
	{
		RewardWindow wall = Obj("OfferWall", ui, typeof(RewardWindow)).GetComponent<RewardWindow>();
		wall.uiCamera = Obj("uiCamera", wall, typeof(Camera), typeof(UICamera)).GetComponent<UICamera>();
		wall.rewardWindow = Window("rewardWindow", wall);
		wall.messageWindow = Window("messageWindow", wall);
		MakeButton("howToButton", wall.rewardWindow, wall.messageWindow, "Open");
		wall.title = Label("title", wall.messageWindow, "もらい方");
		wall.description = Label("description", wall.messageWindow, "アプリをはじめて起動してから、\nこのページのGetボタンを押すと\n報酬がもらえます。");

		RewardBox box = Button("rewardBox", wall.rewardWindow, typeof(RewardBox), typeof(TouchMessage), typeof(MeshRenderer)).GetComponent<RewardBox>();
		box.transform.localPosition = new Vector3(0, 200, 0);
		box.name = Label("name", box);
		foreach (string label in new[] { "description", "install_Data", "rewardTitleLabel", "rewardNumLabel", "buttonTitle" })
			Set(box, label, Label(label, box));
		box.touchMessage = box.GetComponent<TouchMessage>();
		box.touchMessage.callMethodList.Add(new CallMethod(box.gameObject, "GoMarket"));
		box.renderer = box.GetComponent<MeshRenderer>();
		wall.rewardBox = box.gameObject;
		wall.rewardBoxZero = Obj("rewardBoxZero", wall.rewardWindow);
		wall.rewardZerotext = Label("rewardZerotext", wall.rewardBoxZero.transform, "現在ご利用いただけるアプリはありません。");
		box.gameObject.SetActive(false);
		wall.rewardBoxZero.SetActive(false);
		CloseWindows(wall.transform);

		GameObject button = MakeButton("OfferWallButton", social, wall, "InitReward").gameObject;
		wall.rewardButtonList = new List<GameObject> { button };
		wall.newLogoList = new List<GameObject> { Sprite("new", button.transform, "new").gameObject };
	}

	/// <summary>The Facebook checkbox row of the settings window: the check shows the log-in, a tap logs in or out.</summary>
	static void AddSocialSetting(Setting setting)
	{
		Transform row = Obj("facebook", setting.window).transform;
		Label("label", row, "Facebook");
		ToggleFacebook toggle = MakeButton("facebookButton", row, null, null).gameObject.AddComponent<ToggleFacebook>();
		toggle.FacebookCheckSprite = Sprite("check", toggle, "check");
		toggle.GetComponent<TouchMessage>().callMethodList.Add(new CallMethod(toggle.gameObject, "ToggleFacebookLoginCheckBox"));
	}
}

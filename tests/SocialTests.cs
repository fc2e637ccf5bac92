/*
 * Checks the social, push and ad hooks by driving Play and matching the log lines written for
 * Facebook, LINE, Twitter, Play Games, push, ads and the offer wall. With sets an environment
 * variable for one callback and afterwards sets it to null, not back to any earlier value. Go
 * loads a scene directly and returns the lines from the wait after it. Active treats a missing
 * object as inactive. ClearStageOne and GameOverVideoWindow steer stage 1 to a clear or to a
 * refused continue with a fixed next bubble and tap, and return the stage manager for further
 * checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests
{
	/// <summary>Runs with the settings set, then unset.</summary>
	static void With(string name, string value, Action run)
	{
		Environment.SetEnvironmentVariable(name, value);
		try { run(); }
		finally { Environment.SetEnvironmentVariable(name, null); }
	}

	/// <summary>The scene, loaded as its buttons load it.</summary>
	static List<string> Go(Play play, string scene)
	{
		SceneManager2.instance.Load(scene);
		return play.Run("wait 1");
	}

	static bool Active(string name)
	{
		GameObject go = GameObject.Find(name);
		return go != null && go.activeInHierarchy;
	}

	[Fact]
	public void FacebookLogInGivesThreeDiamondsOnceAndLogsOut()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			SaveData.instance.data.stageStars.Add(3);
			Go(play, "StageSelect000");
			// Logging in pays 3 diamonds once: the registered callback fires once, and logging out
			// and in again leaves the count at +3.
			int diamonds = SaveData.instance.data.diamondPoint;
			int called = 0;
			Cross.FacebookLoginButtonCustom.CallbackAddRegister(result => called++);
			Assert.Contains("facebook: login fb_" + Cross.Android.UserData.DeviceId, play.Run("click FacebookLoginButton"));
			Assert.Equal(diamonds + 3, SaveData.instance.data.diamondPoint);
			Assert.Equal(1, called);
			Assert.False(Active("FacebookLoginButton"));
			Assert.Contains("facebook: logout", play.Run("click FacebookLogoutButton"));
			Assert.False(FB.IsLoggedIn);
			Assert.False(UnityEngine.Object.FindObjectOfType<Cross.FacebookLoginButtonCustom>().baloon.activeSelf);
			play.Run("click FacebookLoginButton");
			Assert.True(FB.IsLoggedIn);
			Assert.Equal(diamonds + 3, SaveData.instance.data.diamondPoint);
			// The settings checkbox shows the log-in, and logs out.
			Assert.Contains("    check [check]", play.Run("click gearButton", "wait 1", "show settingWindow/facebook"));
			Assert.Contains("facebook: logout", play.Run("click facebookButton"));
			Assert.DoesNotContain("    check [check]", play.Run("show settingWindow/facebook"));
			Assert.True(Active("FacebookLoginButton"));
		}
	}

	[Fact]
	public void FacebookInviteGivesADiamondPerFriendOnceADayAndFeedPosts()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			Go(play, "StageSelect000");
			play.Run("click FacebookLoginButton");
			int diamonds = SaveData.instance.data.diamondPoint;
			// Two invited friends give one insert request and one diamond each; after a restart,
			// inviting again sends no insert and pays nothing.
			var lines = play.Run("click FacebookInviteButton");
			Assert.Contains("facebook: app request to friend1,friend2", lines);
			Assert.Equal(2, lines.Count(l => l == "http: POST /bubble4_2web/rest/facebook/insertFacebook 200"));
			Assert.Equal(diamonds + 2, SaveData.instance.data.diamondPoint);
			play.Run("pause");
			play.Restart();
			play.Run("wait 1");
			Go(play, "StageSelect000");
			Assert.DoesNotContain("http: POST /bubble4_2web/rest/facebook/insertFacebook 200", play.Run("click FacebookInviteButton"));
			Assert.Equal(diamonds + 2, SaveData.instance.data.diamondPoint);
			Assert.Contains(play.Run("click FacebookFeedButton"), l => l.StartsWith("facebook: feed "));
		}
	}

	[Fact]
	public void LineTalkGivesALifeWithinTheLimitAndTellsWhenLineIsMissing()
	{
		With("GAME_COUNTRY", "JP", () =>
		{
			using (Play play = new Play())
			{
				play.Run("wait 1");
				Go(play, "StageSelect000");
				int lives = SaveData.instance.data.chancePoint;
				// All four sends reach the server, but only three lives are added, as lives + 3
				// shows.
				for (int i = 0; i < 4; i++)
					Assert.Contains("http: POST /bubble4_2web/rest/line/sendMessage 200", play.Run("click LineTalkButton"));
				Assert.Equal(lives + 3, SaveData.instance.data.chancePoint);
				// With LINE marked not installed, the tap logs no LINE send and opens the social
				// error window with its message.
				With("LINE_INSTALLED", "0", () =>
				{
					Assert.DoesNotContain(play.Run("click LineTalkButton"), l => l.StartsWith("line: "));
					Assert.Contains("socialErrorWindow (open)\n  text \"インストールしてないよ！\"", string.Join("\n", play.Run("show socialErrorWindow")));
				});
			}
		});
	}

	/// <summary>Stage 1 cleared with one shot at its diamond pieces, up to the result's end buttons.</summary>
	static StageModeManager ClearStageOne(Play play)
	{
		WorldManager.SetStageNumber(1);
		Go(play, "Stage");
		StageModeManager manager = UnityEngine.Object.FindObjectOfType<StageModeManager>();
		// The next bubble's colour and the tap point are the shot this stage is cleared with. The
		// loop then advances frame by frame, closing any level-up window, for at most 900 frames
		// until the first result end button shows.
		manager.bubbleManager.nextBubble.ChangeBubbleColor(2);
		play.Run("tap 380 600");
		for (int i = 0; i < 900 && !manager.resultEndButtonList[0].activeInHierarchy; i++)
			play.Run(manager.levelUpManager.levelUpWindow.openFlag ? "click okButton" : "frames 1");
		return manager;
	}

	[Fact]
	public void PlayGamesLogInHidesItsButtonAndClearsReportTheAchievementsReached()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			Assert.Contains(play.Run("click PlayGamesLoginButton"), l => l.StartsWith("playgames: login"));
			Assert.False(Active("PlayGamesLoginButton"));
			// 30 stages played, 24 stars (level 9): stage 1 cleared with 3 stars makes level 10.
			SaveData.instance.data.stageStars.AddRange(new[] { 0, 3, 3, 3, 3, 3, 3, 3, 3 }.Concat(Enumerable.Repeat(0, 21)));
			SaveData.instance.SetLevelFromStar(true);
			// Only lines logged after this count are searched, and Distinct collapses repeated
			// reports of one achievement.
			int from = play.Lines.Count;
			ClearStageOne(play);
			var reports = play.Lines.Skip(from).Where(l => l.StartsWith("playgames: achievement")).Distinct().ToList();
			Assert.Equal(new[] { "playgames: achievement ACHIEVEMENT_ID_LEVEL_10 100", "playgames: achievement ACHIEVEMENT_ID_STAGE_CLEAR_30 100" }, reports.OrderBy(l => l));
		}
	}

	[Fact]
	public void PushIsInitialisedOnceWithTheLaunchEventAndGetsTheTag()
	{
		using (Play play = new Play())
		{
			var lines = play.Run("wait 1");
			lines.AddRange(Go(play, "Title"));
			// Loading Title again must not register push or send Launch a second time. The tag
			// follows notificationFlag, and setting the flag to true sends OFF.
			Assert.Equal(1, lines.Count(l => l.StartsWith("push: register ")));
			Assert.Equal(1, lines.Count(l => l == "push: event Launch"));
			Assert.Contains("push: tag PushNotification ON", lines);
			SaveData.instance.data.notificationFlag = true;
			Assert.Contains("push: tag PushNotification OFF", Go(play, "Title"));
		}
	}

	[Fact]
	public void TitleAdPlaysOnceFromTenStagesAndTheBackKeyShowsTheQuitDialog()
	{
		using (Play play = new Play())
		{
			Assert.DoesNotContain(play.Run("wait 1"), l => l.StartsWith("ad: titleInterstitial"));
			// Ten stage entries make the title ad show once on the next Title load and not when
			// returning there from the start screen.
			SaveData.instance.data.stageStars.AddRange(Enumerable.Repeat(1, 10));
			var lines = play.Run("frames 1");
			lines.AddRange(Go(play, "Title"));
			Assert.Equal(1, lines.Count(l => l == "ad: titleInterstitial Interstitial shown and watched"));
			Assert.DoesNotContain(play.Run("click StartButton", "wait 0.5", "click backButton", "wait 1"), l => l.StartsWith("ad: titleInterstitial"));
			// Escape shows the quit dialog, and its positive answer logs quit.
			Assert.Contains("ad: quitDialog Dialog shown and watched", play.Run("key Escape"));
			Assert.Contains("quit", play.Run("send quitDialog Positive yes"));
		}
	}

	[Fact]
	public void ClearShowsTheResultInterstitialAndSharesOnTwitterOrLine()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			// With ten stage entries already saved, clearing stage 1 logs the result interstitial.
			SaveData.instance.data.stageStars.AddRange(Enumerable.Repeat(3, 10));
			int from = play.Lines.Count;
			ClearStageOne(play);
			Assert.Contains("ad: resultInterstitial Interstitial shown and watched", play.Lines.Skip(from));
			// The share button tweets by default; with ResultSocialLineFlag set and Twitter marked
			// not installed, it sends the typed text by LINE instead.
			Assert.Contains("twitter: tweet Stage 1 I was clear.\\nLet's play together.\\nhttps://studio.example/game\\n\\n#bubblecat_game", play.Run("frames 1", "click snsButton"));
			DiamondShop.ResultSocialLineFlag = true;
			With("TWITTER_INSTALLED", "0", () => Assert.Contains("line: send Stage 1 cleared!", play.Run("type snsButton/input Stage 1 cleared!", "click snsButton")));
		}
	}

	/// <summary>Stage 1 out of shots, the continue refused: the game-over video window opens on the result.</summary>
	static StageModeManager GameOverVideoWindow(Play play)
	{
		WorldManager.SetStageNumber(1);
		Go(play, "Stage");
		StageModeManager manager = UnityEngine.Object.FindObjectOfType<StageModeManager>();
		// Continue ads at 0 and game-over ads at 100, with one shot left, then the continue is
		// refused, so the video window opens on the result.
		DiamondShop.UnityAdsContinueParcent = 0;
		DiamondShop.UnityAdsGameOverParcent = 100;
		manager.restTouch = 1;
		manager.bubbleManager.nextBubble.ChangeBubbleColor(2);
		play.Run("tap 180 670", "wait 4", "click no", "wait 6");
		Assert.True(manager.unityAdsGameOverWindow.openFlag);
		return manager;
	}

	[Fact]
	public void GameOverVideoGivesALifeAndTheResultGoesOn()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			StageModeManager manager = GameOverVideoWindow(play);
			int lives = SaveData.instance.data.chancePoint;
			Assert.Contains("ad: movieAd Interstitial shown and watched", play.Run("click movieButton", "wait 1"));
			Assert.Equal(lives + 1, SaveData.instance.data.chancePoint);
			// The video adds one life and counts one toward the daily limit, and the result
			// buttons come back.
			Assert.Equal(1, SaveData.instance.data.unityAdsHeartNum);
			Assert.True(manager.resultEndButtonList[0].activeInHierarchy);
		}
	}

	[Fact]
	public void VideoLivesStopAtTheDailyLimitAndCountAgainTheNextDay()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			// With today's stamp and the count at the limit, the life button is hidden; stamping
			// yesterday shows it again and resets the count to 0.
			SaveData.instance.data.unityAdsDaily = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
			SaveData.instance.data.unityAdsHeartNum = UnityAdsButtonSend.HeartDailyLimit;
			Assert.False(GameOverVideoWindow(play).lifeupads.gameObject.activeSelf);
			SaveData.instance.data.unityAdsDaily = int.Parse(DateTime.Now.AddDays(-1).ToString("yyyyMMdd"));
			Assert.True(GameOverVideoWindow(play).lifeupads.gameObject.activeSelf);
			Assert.Equal(0, SaveData.instance.data.unityAdsHeartNum);
		}
	}

	[Fact]
	public void StageStartVideoGivesItsItemAndTheStageGoesOn()
	{
		// Server settings turn the stage-start reward on at 100, so stage 1 opens the reward
		// window with time paused at 0 until the video is watched.
		using (Play play = Play.WithServerSettings("{\"productInfo\":{\"stageRewardStart\":1,\"stageRewardParcent\":100}}"))
		{
			play.Run("wait 1");
			WorldManager.SetStageNumber(1);
			Go(play, "Stage");
			StageModeManager manager = UnityEngine.Object.FindObjectOfType<StageModeManager>();
			Assert.True(manager.rewardWindow.openFlag);
			Assert.Equal(0f, Time.timeScale);
			Assert.Contains("ad: movieAd Interstitial shown and watched", play.Run("click movieButton", "wait 1"));
			Assert.Equal(1, SaveData.instance.data.starBubblePoint);
			Assert.False(manager.rewardWindow.gameObject.activeSelf);
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void ReferrerInterstitialPlaysOnlyForAListedType()
	{
		// Referrer type 2 shows no ad, while type 1 shows it exactly once and not again after a
		// restart.
		With("GAME_REFERRER", "2", () =>
		{
			using (Play play = new Play())
				Assert.DoesNotContain(play.Run("wait 1"), l => l.StartsWith("ad: referrerInterstitial"));
		});
		With("GAME_REFERRER", "1", () =>
		{
			using (Play play = new Play())
			{
				Assert.Single(play.Run("wait 1"), "ad: referrerInterstitial Interstitial shown and watched");
				play.Restart();
				Assert.DoesNotContain(play.Run("wait 1"), l => l.StartsWith("ad: referrerInterstitial"));
			}
		});
	}

	[Fact]
	public void OfferWallListsTheAppsAndClaimsTheirRewards()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			Go(play, "StageSelect000");
			// The offer wall lists two apps, and tapping the first opens its store page.
			string wall = string.Join("\n", play.Run("click OfferWallButton", "show rewardWindow"));
			Assert.Contains("name \"Cat Puzzle\"", wall);
			Assert.Contains("name \"Cat Run\"", wall);
			Assert.Contains("url: market://details?id=com.example.catpuzzle", play.Run("click rewardBox(Clone)"));
			// The other app's first start on this device.
			WWWForm form = new WWWForm();
			form.AddField("device_id", Global.deviceId);
			form.AddField("package_name", "com.example.catpuzzle");
			// Posts the other app's install record for this device straight to the server. The
			// next open of the wall claims 5 diamonds, and the claimed app then leaves the list
			// without paying twice.
			Assert.Null(new WWW(RewardFirstThrow.URL_INSERT_CF_APP_INSTALL_DATA, form).error);
			int diamonds = SaveData.instance.data.diamondPoint;
			play.Run("click OfferWallButton", "click rewardBox(Clone)", "frames 2");
			Assert.Equal(diamonds + 5, SaveData.instance.data.diamondPoint);
			Go(play, "StageSelect000");
			play.Run("click OfferWallButton");
			Assert.Equal(diamonds + 5, SaveData.instance.data.diamondPoint);
			Assert.DoesNotContain("Cat Puzzle", string.Join("\n", play.Run("show rewardWindow")));
		}
	}
}

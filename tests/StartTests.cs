/*
 * Drives the whole game through Play, which runs text commands such as wait, frames, pause,
 * resume, show and click and returns the output lines. Restart relaunches the game within the same
 * test. Assertions read those lines and the persistent singletons MainManager.instance and
 * SaveData.instance. Two environment variables point Play at a shared server store and device id,
 * so one Play's uploads can be restored by another.
 */
using System;
using System.IO;
using System.Linq;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartLoadsTitleAndShowsTheLaunchAdFromTenStages()
	{
		using (Play play = new Play())
		{
			// One second after launch, the start scene has handed over to Title and removed its
			// StartManager, while MainManager stays.
			var lines = play.Run("wait 1");
			Assert.Contains("scene: Title", lines);
			Assert.DoesNotContain(lines, l => l.StartsWith("ad: initIntersticial"));
			Assert.False(UnityEngine.Object.FindObjectOfType<StartManager>());
			Assert.True(MainManager.instance);
			// With no stages saved, the launch ad is skipped. After ten stage results are saved,
			// the relaunch shows it.
			for (int stage = 1; stage <= 10; stage++) SaveData.instance.StageSave(0, stage, 1);
			play.Restart();
			Assert.Contains(play.Run("wait 1"), l => l.StartsWith("ad: initIntersticial Interstitial shown"));
		}
	}

	[Fact]
	public void RequestRunsSuccessWithTheReplyOrFailure()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			string seen = "";
			// Both requests start before any frame runs. The expected string also fixes the order:
			// the first request's success and finishing callbacks run before the second's failure
			// callback, which gets the status WWWError.
			JsonManager.Create(URL.LoadProductInfo, jo => seen += "ok " + jo.GetJson<DiamondShop.ProductInfo>().stageRewardStart, jo => seen += "ng", jo => seen += " fin", Post.DeviceID, Global.deviceId).Start();
			JsonManager.Create(URL.DeviceLoadChangeCode, jo => seen += " ok", jo => seen += " ng " + jo.status, null, "unknown_field", "1").Start();
			play.Run("frames 2");
			Assert.Equal("ok 10 fin ng WWWError", seen);
			// Keys removed from a request are not sent: the server keeps its stage count.
			JsonOperation update = JsonManager.Create(URL.UpdateUserStatus, jo => seen = jo.www.text, Post.DeviceID, Global.deviceId, Post.UserState1, "5", Post.UserState2, "60");
			update.RemoveAtWWWForm(Post.UserState1, Post.UserState2);
			update.Start();
			play.Run("frames 2");
			Assert.Contains("\"user_state01\":\"0\"", seen);
		}
	}

	[Fact]
	public void SaveSurvivesRestart()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			SaveData.instance.data.diamondPoint = 42;
			SaveData.instance.data.userName = "Tama";
			// All three values must come back after pause and relaunch, with stageStars holding
			// only the single result of 3.
			SaveData.instance.StageSave(0, 1, 3);
			play.Run("pause");
			play.Restart();
			play.Run("wait 1");
			Assert.Equal(42, SaveData.instance.data.diamondPoint);
			Assert.Equal("Tama", SaveData.instance.data.userName);
			Assert.Equal(new[] { 3 }, SaveData.instance.data.stageStars.ToArray());
		}
	}

	[Fact]
	public void LivesRefillWhilePlayingAndWhileAway()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			SaveData.instance.data.chancePoint = 1;
			// The game waits in steps of 10 seconds. No life is added by 1190 seconds, and one is
			// added by 1210, so a refill falls in between.
			play.Run("wait 1190 10");
			Assert.Equal(1, SaveData.instance.data.chancePoint);
			play.Run("wait 20 10");
			Assert.Equal(2, SaveData.instance.data.chancePoint);
			play.Run("pause");
			// Away for 40 minutes: the save says the program was left that long ago.
			SaveData.instance.oRMAccess.UpdateDataStr2(4, DateTime.Now.AddSeconds(-2400).Ticks.ToString());
			play.Restart();
			play.Run("wait 1");
			Assert.Equal(4, SaveData.instance.data.chancePoint);
			play.Run("wait 2400 10");
			Assert.Equal(SaveData.chanceMax, SaveData.instance.data.chancePoint);
		}
	}

	[Fact]
	public void FirstStartRestoresTheServerCopyAndPauseUploads()
	{
		// A fresh temporary directory keeps this test's server store apart from other runs, and
		// the finally block clears both variables again.
		string server = Path.Combine(Path.GetTempPath(), "game-test-server-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_SERVER_DATA", server);
		Environment.SetEnvironmentVariable("GAME_DEVICE_ID", "device-a");
		try
		{
			using (Play play = new Play())
			{
				play.Run("wait 1");
				SaveData.instance.data.stageStars.AddRange(new[] { 3, 2 });
				SaveData.instance.data.diamondPoint = 7;
				SaveData.instance.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, 1, 3, 5, 0, 100, 0, ORMAccess.UseFlagType.Using);
				// Pausing uploads both the login history and the user status, and each is answered
				// with 200.
				Assert.Contains("http: POST /bubble4_2web/rest/history/insertUserLogin 200", play.Run("pause"));
				Assert.Contains("http: POST /bubble4_2web/rest/user/updateUserStatus 200", play.Lines);
			}
			using (Play other = new Play())
			{
				// the same cat kept here with fewer meals takes the server's count
				SaveData.instance.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, 1, 3, 2, 0, 100, 0, ORMAccess.UseFlagType.Using);
				// The second Play shares the device id, so its first start restores stars and
				// diamonds from the server copy. The cat's state02 takes the server's 5 over the 2
				// inserted locally.
				other.Run("wait 1");
				Assert.Equal(new[] { 3, 2 }, SaveData.instance.data.stageStars.ToArray());
				Assert.Equal(7, SaveData.instance.data.diamondPoint);
				Assert.Equal(5, SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 1, 0).state02);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_DATA", null);
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}
	}

	[Fact]
	public void InformationDialogGrantsOnceAndCountsRefusals()
	{
		// The settings hold one active incentive, id 1, with both button texts, a url and a volume
		// of 5.
		using (Play play = Play.WithServerSettings("{\"incentives\":[" +
			"{\"id\":1,\"activeFlg\":1,\"dispType\":3,\"intervalType\":47,\"isOneTimeOnly\":-1,\"incentiveType\":21,\"incentiveVolume\":5," +
			"\"title\":\"New version\",\"message\":\"Update for 5 diamonds\",\"textOk\":\"Update\",\"textNg\":\"Later\",\"url\":\"market://update\"}]}"))
		{
			play.Run("wait 1");
			string shown = string.Join("\n", play.Run("show informationDialog"));
			Assert.Contains("(open)", shown);
			Assert.Contains("\"New version\"", shown);
			Assert.Contains("\"Update for 5 diamonds\"", shown);
			// Refusing closes the dialog and records one refusal for id 1, and that count survives
			// the relaunch.
			play.Run("click no", "wait 1");
			Assert.False(MainManager.instance.informationDialog.gameObject.activeSelf);
			Assert.Equal(1, SaveData.instance.GetDialogNo(1));
			play.Run("pause");
			play.Restart();
			play.Run("wait 1");
			// After the relaunch, accepting opens the dialog's url and grants the 5 diamonds.
			Assert.Contains("url: market://update", play.Run("click ok"));
			Assert.Equal(5, SaveData.instance.data.diamondPoint);
			play.Run("pause");
			play.Restart();
			play.Run("wait 1");
			// On the third launch the dialog stays closed and the diamonds stay at 5, so the grant
			// happens only once.
			Assert.False(MainManager.instance.informationDialog.gameObject.activeSelf);
			Assert.Equal(5, SaveData.instance.data.diamondPoint);
		}
	}

	[Fact]
	public void InformationDialogShowsTheButtonsEachDialogNames()
	{
		using (Play play = Play.WithServerSettings("{\"incentives\":[" +
			"{\"id\":1,\"activeFlg\":1,\"dispType\":3,\"intervalType\":47,\"title\":\"Update\",\"textOk\":\"Update\",\"url\":\"market://update\"}," +
			"{\"id\":2,\"activeFlg\":1,\"dispType\":2,\"intervalType\":-1,\"title\":\"Rate us\",\"textOk\":\"Rate\",\"textNg\":\"No thanks\"}]}"))
		{
			play.Run("wait 1");
			// Dialog 1 has no textNg, so no "no" button is listed. Dialog 2, opened by id after
			// the first is accepted, shows its label.
			Assert.DoesNotContain("  no", play.Run("show informationDialog"));
			play.Run("click ok");
			MainManager.instance.OpenInformationDialog(2);
			Assert.Contains("    label \"No thanks\"", play.Run("wait 1", "show informationDialog"));
		}
	}

	[Fact]
	public void PauseSchedulesNotificationsAndResumeCancelsThem()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			SaveData.instance.data.chancePoint = 2;
			var paused = play.Run("pause");
			// With lives below the maximum, pause schedules notification 0 and notification 2, the
			// second 604800 seconds (seven days) ahead. Resume cancels both.
			Assert.Contains(paused, l => l.StartsWith("notification: schedule 0 in 3"));
			Assert.Contains(paused, l => l.StartsWith("notification: schedule 2 in 604800 s"));
			var resumed = play.Run("resume");
			Assert.Contains("notification: cancel 0", resumed);
			Assert.Contains("notification: cancel 2", resumed);
			// Once notificationFlag is true, pausing schedules no notification at all.
			SaveData.instance.data.notificationFlag = true;
			Assert.DoesNotContain(play.Run("pause"), l => l.StartsWith("notification: schedule"));
		}
	}
}

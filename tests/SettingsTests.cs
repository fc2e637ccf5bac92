/*
 * Covers the settings window, the text and button language switches, device takeover and the two
 * help viewers by clicking through Play and reading UI labels, sprite names and visibility through
 * Engine.FindByPath. Shown returns true when the lookup finds the object and false when it returns
 * null. Publish and SecondDevice pair two Play instances. The first device publishes a takeover
 * code against its own server folder, and the second is created with GAME_SERVER_DATA pointing at
 * that folder so it sees the same codes.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class SettingsTests
{
	static string Text(string name) { return Engine.FindByPath(name, true).GetComponent<UILabel>().text; }
	static string Sprite(string name) { return Engine.FindByPath(name, true).GetComponent<UISprite>().spriteName; }
	static bool Shown(string name) { return Engine.FindByPath(name, false) != null; }

	[Fact]
	public void SettingsToggleSoundNotificationsNameDisplayAndShowPolicyAndContactId()
	{
		using (Play play = new Play())
		{
			play.Run("wait 2", "click settingButton", "wait 0.3");
			// At the start, the notification heading and the untranslated sprite names show
			// English.
			Assert.Equal(("・NOTIFICATION", "tx_setting", "tx_change"), (Text("notification/label"), Sprite("settingWindow/title"), Sprite("nameChangeButton")));
			AudioSource bgm = MainManager.instance.bgm;
			AudioSource star = MainManager.instance.soundList[(int)MainManager.SoundType.Star];
			// Each toggle is checked two ways: by the audio state and by whether the button's
			// check child is shown.
			Assert.True(bgm.isPlaying);
			play.Run("click bgmButton");
			Assert.False(bgm.isPlaying || Shown("bgmButton/check"));
			play.Run("click bgmButton");
			Assert.True(bgm.isPlaying && Shown("bgmButton/check"));
			// Once SE is turned off, playing the Star sound must leave that source silent.
			MainManager.instance.PlaySound(MainManager.SoundType.Star);
			play.Run("click seButton");
			MainManager.instance.PlaySound(MainManager.SoundType.Star);
			Assert.False(star.isPlaying || Shown("seButton/check"));
			// Turning notifications off sends a push tag, and no local notification is scheduled
			// on the next pause and resume; turning them back on schedules again.
			Assert.Contains("push: tag PushNotification OFF", play.Run("click notificationButton"));
			Assert.DoesNotContain(play.Run("pause", "resume"), l => l.StartsWith("notification: schedule"));
			Assert.Contains("push: tag PushNotification ON", play.Run("click notificationButton"));
			Assert.Contains(play.Run("pause", "resume"), l => l.StartsWith("notification: schedule"));
			play.Run("click nameDispButton");
			Assert.False(Setting.SettingNameDispFlag || Shown("nameDispButton/check"));
			Assert.Contains("url: http://studio.example/policy.html", play.Run("click policyButton"));
			// The contact id shown is 10 characters long and must match the resistered_id sent in
			// a logged request body.
			string id = Text("contact/id");
			Assert.Equal(10, id.Length);
			Assert.Contains(play.Lines, l => l.Contains("\"resistered_id\":\"" + id + "\""));
		}
	}

	[Fact]
	public void TextAndButtonLanguagesSwitchLabelsAndSpritesSeparately()
	{
		using (Play play = new Play())
		{
			play.Run("wait 2");
			SaveData.instance.data.stageStars.AddRange(new[] { 3, 3, 3 });
			play.ToStageSelect();
			play.Run("click gearButton", "wait 0.3");
			Assert.Equal(("・LANGUAGE", "tx_setting", "tx_change", "Change"), (Text("language/label"), Sprite("settingWindow/title"), Sprite("nameChangeButton"), Text("nameChangeButton/label")));
			// Text and button language are separate. Japanese text changes the labels and title
			// sprites but leaves the name-change button's sprite and label in English until the
			// button language is switched too.
			play.Run("click textJpButton");
			Assert.Equal(("・言語", "tx_setting_jp", "tx_publish_jp", "tx_change", "Change"),
				(Text("language/label"), Sprite("settingWindow/title"), Sprite("codeWindow/title"), Sprite("nameChangeButton"), Text("nameChangeButton/label")));
			play.Run("click buttonJpButton");
			Assert.Equal(("tx_change_jp", "確認・変更", "発行", "tx_setting_jp"), (Sprite("nameChangeButton"), Text("nameChangeButton/label"), Text("publishButton/label"), Sprite("settingWindow/title")));
			// Switching both languages back restores every English label and sprite and moves the
			// check marks to the English buttons.
			play.Run("click textEnButton", "click buttonEnButton");
			Assert.Equal(("・LANGUAGE", "tx_setting", "tx_change", "Change"), (Text("language/label"), Sprite("settingWindow/title"), Sprite("nameChangeButton"), Text("nameChangeButton/label")));
			Assert.True(Shown("textEnButton/check") && !Shown("textJpButton/check") && Shown("buttonEnButton/check"));
		}
	}

	/// <summary>Publishes a code on a first device (its server's code lifetime set first) and hands back that device's server folder, code and invitation code.</summary>
	static (string server, string code, string invitation) Publish(double hours)
	{
		// A negative hours value gives a code that has already expired, which the expiry assertion
		// checks against hours > 0.
		using (Play first = new Play())
		{
			first.Run("wait 2");
			// The code lifetime is written into this device's own server settings as JSON before
			// anything is published.
			File.WriteAllText(Path.Combine(first.Dir, "server", "settings.json"), "{\"changeCodeHours\": " + hours + "}");
			SaveData.instance.data.stageStars.AddRange(new[] { 3, 2 });
			// a publish whose status save fails leaves the button for the next tap
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			// The first tap sends its requests to a loopback port instead of the server; the
			// second tap, made with the real address back, must still publish.
			Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:9");
			first.Run("click settingButton", "wait 0.3", "click publishButton", "wait 0.5");
			Environment.SetEnvironmentVariable("GAME_SERVER", server);
			first.Run("click publishButton", "wait 0.5");
			// The change code is 8 characters long, and the invitation code is the device's
			// resistered id.
			Assert.Equal(8, Text("changeCode").Length);
			Assert.Equal(SaveData.instance.data.resisteredId, Text("invitationCode"));
			Assert.Equal(hours > 0, DateTime.Parse(Text("expirationDate")) > DateTime.Now);
			// Read inside the using block, while the first device's labels still exist.
			return (Path.Combine(first.Dir, "server"), Text("changeCode"), Text("invitationCode"));
		}
	}

	static Play SecondDevice(string server)
	{
		// GAME_SERVER_DATA is set only while the constructor runs, so the second device is created
		// against the first device's server folder.
		Environment.SetEnvironmentVariable("GAME_SERVER_DATA", server);
		try { return new Play(); }
		finally { Environment.SetEnvironmentVariable("GAME_SERVER_DATA", null); }
	}

	[Fact]
	public void TakeoverCodeRestoresTheFirstDeviceOnASecond()
	{
		// A 72-hour lifetime keeps the code valid for the takeover.
		var first = Publish(72);
		using (Play second = SecondDevice(first.server))
		{
			second.Run("wait 2");
			Assert.Empty(SaveData.instance.data.stageStars);
			second.Run("click settingButton", "wait 0.3", "click takeOverButton", "wait 0.3",
				"type changeCodeInput " + first.code, "type invitationCodeInput " + first.invitation, "click executeButton", "wait 2");
			// After takeover, the first device's stars 3 and 2 and its invitation id are on the
			// second device, and the game is back on Title.
			Assert.Equal(new[] { 3, 2 }, SaveData.instance.data.stageStars.ToArray());
			Assert.Equal(first.invitation, SaveData.instance.data.resisteredId);
			Assert.Equal("Title", Application.loadedLevelName);
		}
	}

	[Fact]
	public void TakeoverRefusesEmptyWrongAndExpiredCodes()
	{
		var first = Publish(-1);
		using (Play second = SecondDevice(first.server))
		{
			// With only the change code typed, execute must send no request and open no error
			// window.
			second.Run("wait 2", "click settingButton", "wait 0.3", "click textEnButton", "click takeOverButton", "wait 0.3", "type changeCodeInput " + first.code);
			Assert.DoesNotContain(second.Run("click executeButton", "wait 0.3"), l => l.StartsWith("http:"));
			Assert.False(Shown("errorWindow"));
			// Prefixing X makes the code wrong. The true code then fails as expired because
			// Publish(-1) gave it a negative lifetime, and no stars come across.
			second.Run("type invitationCodeInput " + first.invitation, "type changeCodeInput X" + first.code, "click executeButton", "wait 0.3");
			Assert.Equal("Invalid code.", Text("errorWindow/error"));
			second.Run("click errorCloseButton", "wait 0.3", "type changeCodeInput " + first.code, "click executeButton", "wait 0.3");
			Assert.Equal("The code expired.", Text("errorWindow/error"));
			Assert.Empty(SaveData.instance.data.stageStars);
		}
	}

	[Fact]
	public void HelpPagesForwardAndBackThenMarkTheHelpRead()
	{
		using (Play play = new Play())
		{
			play.Run("wait 2");
			play.ToStageSelect();
			play.Run("click helpButton");
			HelpManager help = Object.FindObjectOfType<Header>().helpManager;
			// There are eight pages; the first has no previous button and, while the help is
			// unread, no skip button.
			Assert.Equal(("1/8", false, false), (Text("pageIndex"), Shown("helpPaper/prevButton"), Shown("skipButton")));
			for (int i = 0; i < 7; i++) play.Run("click nextButton");
			// Page 8 loads help_en_8, hides next and shows the end button; stepping back hides end
			// and leaves HelpFlag false.
			Assert.Equal(("8/8", "help_en_8", false), (Text("pageIndex"), help.resourcesBytesLoader.assetName, Shown("helpPaper/nextButton")));
			Assert.True(Shown("helpPaper/page") && Shown("endButton"));
			play.Run("click prevButton");
			Assert.Equal(("7/8", false, false), (Text("pageIndex"), Shown("endButton"), help.HelpFlag));
			// Only finishing with the end button sets HelpFlag and closes the paper, and help
			// opened again then offers skip.
			play.Run("click nextButton", "click endButton");
			Assert.True(help.HelpFlag && !Shown("helpPaper"));
			play.Run("click helpButton");
			Assert.Equal(("1/8", true), (Text("pageIndex"), Shown("skipButton")));
		}
	}

	[Fact]
	public void GimmickHelpPagesForwardAndBack()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			// Stage 1's gimmick help has four pages shown one at a time; prev is hidden on the
			// first page and next on the last.
			WorldManager.SetStageNumber(1);
			SceneManager2.instance.Load("Stage");
			play.Run("wait 1", "click menuButton", "wait 0.3", "click gimmickHelpButton", "wait 0.3");
			Assert.Equal(("1/4", true, false), (Text("gimmickHelpWindow/pageLabel"), Shown("gimmickHelpWindow/page1"), Shown("gimmickPrevButton")));
			play.Run("click gimmickNextButton", "click gimmickNextButton", "click gimmickNextButton");
			Assert.Equal(("4/4", true, false, false), (Text("pageLabel"), Shown("page4"), Shown("page3"), Shown("gimmickNextButton")));
			play.Run("click gimmickPrevButton");
			Assert.Equal(("3/4", true, true), (Text("pageLabel"), Shown("page3"), Shown("gimmickNextButton")));
			play.Run("click gimmickCloseButton", "wait 0.3");
			Assert.False(Shown("gimmickHelpWindow"));
		}
	}
}

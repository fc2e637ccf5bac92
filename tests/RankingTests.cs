/*
 * Drives the game through Play's command runner against the server named by GAME_SERVER, seeding
 * rows as another device would so the ranking panels and the event window have more than one
 * player to list. Post writes form fields straight to the server's REST paths. WithPageServer
 * swaps GAME_SERVER for a local listener that answers every request with an HTML page, then
 * restores the real address. Rows reads the shown ranking rows back in screen order. Each test
 * seeds the server and SaveData, restarts or navigates, and then compares the rendered rows,
 * labels and log lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class RankingTests
{
	/// <summary>What another device would have posted to the server stand-in.</summary>
	static void Post(string path, params string[] form)
	{
		// Reads form as alternating name and value, so callers must pass an even count; each pair
		// becomes one url-encoded field.
		List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
		for (int i = 0; i < form.Length; i += 2) pairs.Add(new KeyValuePair<string, string>(form[i], form[i + 1]));
		// Blocks on Result and fails the test on any non-success status, so later assertions never
		// run after a seed row was refused.
		using (HttpClient http = new HttpClient())
			Assert.True(http.PostAsync(Environment.GetEnvironmentVariable("GAME_SERVER") + "/bubble4_2web/rest/" + path, new FormUrlEncodedContent(pairs)).Result.IsSuccessStatusCode);
	}

	/// <summary>Runs the commands while the server answers every request with a page that is not JSON, as one under maintenance.</summary>
	static void WithPageServer(Play play, params string[] commands)
	{
		// Binding to port 0 lets the system pick a free loopback port, which is read back and
		// released so the HttpListener below can take it.
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		string server = Environment.GetEnvironmentVariable("GAME_SERVER");
		using (System.Net.HttpListener page = new System.Net.HttpListener())
		{
			page.Prefixes.Add(url);
			page.Start();
			// Background loop that answers each request with the same HTML body; GetContext throws
			// once the listener is disposed at the end of the using block, and the empty catch
			// ends the loop.
			System.Threading.Tasks.Task.Run(() =>
			{
				try
				{
					while (true)
					{
						System.Net.HttpListenerResponse r = page.GetContext().Response;
						byte[] body = System.Text.Encoding.UTF8.GetBytes("<html>Under maintenance</html>");
						r.OutputStream.Write(body, 0, body.Length);
						r.Close();
					}
				}
				catch (Exception) { }
			});
			// Commands run while the variable points at the page server, and the finally puts the
			// real address back even when a command throws.
			Environment.SetEnvironmentVariable("GAME_SERVER", url);
			try { play.Run(commands); }
			finally { Environment.SetEnvironmentVariable("GAME_SERVER", server); }
		}
	}

	/// <summary>The shown rows from the top: rank, name, points.</summary>
	static string[] Rows(string window)
	{
		// Leaves out the indexSelf row and sorts by world y, highest first, so the result follows
		// the order on screen rather than the order in the hierarchy.
		return GameObject.Find(window).GetComponentsInChildren<RankingIndex>().Where(r => r.name != "indexSelf").OrderByDescending(r => r.transform.position.y)
			.Select(r => r.rank.text + " " + r.playerName.text + " " + r.point.text).ToArray();
	}

	[Fact]
	public void RankingListsTwoDevicesInOrderAndGoesBack()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			// The other player gets 10 stars and 800 points, and this device gets 1200 points with
			// stages saved at 3 and 2 stars. The star tab must therefore rank the other player
			// first (10 over 3+2=5), and the world tab must rank this device first (1200 over
			// 800).
			Post("user/updateUserStatus", "device_id", "other", "user_name", "Mike", "country_code", "JP", "user_state04", "10");
			Post("history/insertUserAction", "device_id", "other", "action_category", "4", "action_state01", "1", "user_state03", "800");
			Post("history/insertUserAction", "device_id", Global.deviceId, "action_category", "4", "action_state01", "1", "user_state03", "1200");
			SaveData.instance.data.userName = "Tama";
			SaveData.instance.StageSave(0, 1, 3);
			SaveData.instance.StageSave(0, 2, 2);
			// Restart follows a pause, and the restarted game must show the name and stars set on
			// SaveData just above.
			play.Run("pause");
			play.Restart();
			play.Run("wait 1", "click StartButton", "wait 0.5", "click rankingButton", "wait 1");
			Assert.Equal(new[] { "1th Mike ★10", "2th Tama ★5" }, Rows("rankingPanel"));
			// The own-rank label ends in a colour tag and 2, and has the Japanese rank suffix only
			// when the game language is Japanese.
			Assert.EndsWith("[2222FF]2" + (MainManager.instance.GetLanguageIsJapanese() ? "位" : ""), GameObject.Find("selfRankLabel").GetComponent<UILabel>().text);
			play.Run("click worldTab", "wait 1");
			Assert.Equal(new[] { "1th Tama 1200", "2th Mike 800" }, Rows("rankingPanel"));
			// A short drag on a two-row list must leave both rows in place and in the same order.
			play.Run("drag 240 300 240 360", "wait 0.5");
			Assert.Equal(new[] { "1th Tama 1200", "2th Mike 800" }, Rows("rankingPanel"));
			// Back from a ranking opened from the start button returns to ModeSelect, while the
			// same back from stage select returns to StageSelect000, so the panel returns to
			// whichever screen opened it.
			Assert.Contains("scene: ModeSelect", play.Run("click offsetObject/backButton", "wait 1"));
			play.Run("click stageButton", "wait 1", "click rankingButton", "wait 1");
			Assert.Equal(new[] { "1th Mike ★10", "2th Tama ★5" }, Rows("rankingPanel"));
			Assert.Contains("scene: StageSelect000", play.Run("click offsetObject/backButton", "wait 1"));
		}
	}

	[Fact]
	public void EventWindowShowsHowToRankingGiftsAndUpdatePrompt()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			// One other player has an event score of 500 and this device has none yet, so the
			// first ranking shows a single row and the own rank reads out of range.
			Post("user/updateUserStatus", "device_id", "other", "user_name", "Mike", "country_code", "JP");
			Post("battle/insertEventUserScore", "device_id", "other", "user_value01", "500");
			SaveData.instance.data.userName = "Tama";
			SaveData.instance.data.strokeNum = 1;
			SaveData.instance.StageSave(0, 1, 3);
			play.Run("pause");
			play.Restart();
			play.Run("wait 1");
			play.ToStageSelect();
			// With one stage cleared, the event button must be unlocked and its balloon text
			// filled.
			Assert.False(GameObject.Find("eventButton/lock"));
			Assert.NotEmpty(GameObject.Find("baloonLabel").GetComponent<UILabel>().text);

			// The eventWindow dump must list the cat1_1 and bed_1 sprites.
			List<string> shown = play.Run("click eventButton", "wait 1", "show eventWindow");
			Assert.Contains(shown, l => l.Contains("[cat1_1]"));
			Assert.Contains(shown, l => l.Contains("[bed_1]"));
			Assert.False(GameObject.Find("playEventButton/lock"));
			EventRankingManager erm = UnityEngine.Object.FindObjectOfType<EventRankingManager>();
			// A first ranking request answered with HTML must not open the message window; the
			// next tap against the real server must log no error and show the row.
			WithPageServer(play, "click rankingTab", "wait 1");
			Assert.False(erm.messageWindow.activeSelf);
			Assert.DoesNotContain(play.Run("click rankingTab", "wait 1"), l => l.StartsWith("error:"));
			Assert.Equal(new[] { "1th Mike 500" }, Rows("rankingWindow"));
			Assert.EndsWith(MainManager.instance.GetLanguageIsJapanese() ? "圏外" : "out of range", erm.selfRankLabel.text);
			Assert.False(erm.messageWindow.activeSelf);
			// Once this device posts 300, closing with Escape and reopening the tab must fetch
			// again and rank 500 above 300.
			Post("battle/insertEventUserScore", "device_id", Global.deviceId, "user_value01", "300");
			play.Run("key Escape", "wait 1", "click rankingTab", "wait 1");
			Assert.Equal(new[] { "1th Mike 500", "2th Tama 300" }, Rows("rankingWindow"));
			play.Run("click giftTab", "wait 1");
			Assert.False(erm.rankingWindow.gameObject.activeSelf);
			Assert.True(erm.rewardWindow.activeSelf);
			play.Run("click howToTab", "wait 1");
			Assert.Contains("2020-01-01 00:00:00 ～ 2099-12-31 23:59:59", GameObject.Find("informationLabel").GetComponent<UILabel>().text);
			// The gift tab against the HTML page shows Network error with the touch filter off,
			// and the ranking tab still loads afterwards.
			WithPageServer(play, "click giftTab", "wait 1");
			Assert.Equal("Network error", erm.messageText.text);
			Assert.False(erm.touchFillter.activeSelf);
			play.Run("click rankingTab", "wait 1");
			Assert.Equal(new[] { "1th Mike 500", "2th Tama 300" }, Rows("rankingWindow"));

			// Rewrites this device's server settings to a different active event with other
			// ranking types. Reopening the event window must then show the reward window and a
			// version-up prompt whose update button opens a store link.
			System.IO.File.WriteAllText(System.IO.Path.Combine(play.Dir, "server", "settings.json"), "{\"events\": [{\"eventId\": 2, \"activeFlag\": 1, \"rankingType02\": 1, \"rankingType03\": 2, \"eventName\": \"Map\", \"eventNameEn\": \"Map\"}]}");
			Assert.DoesNotContain(play.Run("click backButton", "wait 1", "click stageButton", "wait 1", "click eventButton", "wait 1"), l => l.StartsWith("error:"));
			Assert.True(UnityEngine.Object.FindObjectOfType<EventRankingManager>().rewardWindow.activeSelf);
			Assert.True(GameObject.Find("versionUpWindow"));
			Assert.Contains("url: market://details?id=com.example.bubble", play.Run("click updateButton"));
		}
	}

	[Fact]
	public void EventRankingLeavesNoGapForZeroScores()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			SaveData.instance.StageSave(0, 1, 3);
			play.ToStageSelect();
			EventRankingManager erm = UnityEngine.Object.FindObjectOfType<EventRankingManager>();
			// Rows are fed directly with a zero score first; CreateIndexList must drop that entry
			// and number the others 1 and 2, not 2 and 3.
			erm.rankList.EventUserRankDtoList = new[] { Rank("Zero", 0), Rank("Mike", 500), Rank("Tama", 300) };
			erm.rankingWindow.Open();
			erm.CreateIndexList();
			Assert.Equal(new[] { "1th Mike 500", "2th Tama 300" }, Rows("rankingWindow"));
		}
	}

	/// <summary>
	/// Builds one event ranking entry with a fixed country and an empty update time.
	/// </summary>
	static EventRankingManager.RankListEvent.EventUserRankList Rank(string name, int value)
	{
		return new EventRankingManager.RankListEvent.EventUserRankList { userName = name, userValue = value, countryCode = "US", updateDatetime = "" };
	}

	[Fact]
	public void RankingRecyclesRowsInOrderWhenScrolled()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			// Thirty players P1 to P30 get 99 down to 70 stars, so player n holds rank n.
			for (int i = 1; i <= 30; i++) Post("user/updateUserStatus", "device_id", "d" + i, "user_name", "P" + i, "country_code", "JP", "user_state04", (100 - i).ToString());
			// Dragging down shows ranks 5 to 24, and dragging back shows 1 to 20, both in rank
			// order, so each row that comes into view must carry its new rank, name and stars.
			play.Run("click StartButton", "wait 0.5", "click rankingButton", "wait 1", "drag 240 200 240 700 1", "wait 0.5");
			Assert.Equal(Enumerable.Range(5, 20).Select(n => n + "th P" + n + " ★" + (100 - n)), Rows("rankingPanel"));
			play.Run("drag 240 700 240 200 1", "wait 0.5");
			Assert.Equal(Enumerable.Range(1, 20).Select(n => n + "th P" + n + " ★" + (100 - n)), Rows("rankingPanel"));
		}
	}
}

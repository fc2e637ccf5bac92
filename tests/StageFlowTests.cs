/*
 * Plays stages through a scripted Play session and checks what the player sees and what is saved.
 * The tests cover clearing a stage, running out of shots and continuing, the pause menu and gear,
 * hints, the cat, paid tickets, the last stage, break bubbles and event stages. Stage and
 * EventStage walk from the title to a stage's play scene and return its StageModeManager. Tests
 * then set or read that manager's fields and SaveData.instance.data directly, while Run commands
 * (click, tap, wait, frames, show) return output lines checked as text. Until polls frame by
 * frame, and ServerRecord reads what the game posted for this device.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StageFlowTests
{
	/// <summary>From the title through the map to the stage's Ready window and Play; the stages before it cleared with 3 stars.</summary>
	static StageModeManager Stage(Play play, int stage)
	{
		// Waits one second before touching SaveData, the order every test here keeps before
		// arranging the save. The padding adds 3-star entries until stages before this one are
		// cleared: for stage 3 that is two entries, and a longer list is left as it is.
		play.Run("wait 1");
		while (SaveData.instance.data.stageStars.Count < stage - 1) SaveData.instance.data.stageStars.Add(3);
		// Entering the map only after the stars are arranged makes the target stage's icon
		// playable.
		play.ToStageSelect();
		// Icons are named "stage" plus the number, e.g. "stage3"; half a second lets the Ready
		// window open, one more second lets the stage scene load.
		play.Run("click stage" + stage, "wait 0.5", "click playButton", "wait 1");
		// Looked up after the waits, so it is null if the stage scene has not loaded yet.
		return Object.FindObjectOfType<StageModeManager>();
	}

	/// <summary>Stage 1's diamond pieces are of colour 2: one shot of that colour at them clears the stage.</summary>
	static void ShootAtThePieces(Play play, StageModeManager manager)
	{
		// Forcing the next bubble to colour 2 makes the shot match the pieces whatever colour was
		// drawn, so the tap at 380 600 clears the board.
		manager.bubbleManager.nextBubble.ChangeBubbleColor(2);
		play.Run("tap 380 600");
	}

	/// <summary>A shot that sticks and pops nothing on stage 1.</summary>
	static void ShootAndMiss(Play play, StageModeManager manager)
	{
		// The same forced colour aimed at 180 670 sticks without popping, so the call spends
		// exactly one shot.
		manager.bubbleManager.nextBubble.ChangeBubbleColor(2);
		play.Run("tap 180 670");
	}

	/// <summary>Runs frames until the condition holds (at most the given seconds).</summary>
	static void Until(Play play, System.Func<bool> condition, float seconds = 10)
	{
		// The budget is 30 frames per second, so the default 10 seconds allows 300 single frames;
		// the loop stops early once the condition holds.
		for (int i = 0; i < seconds * 30 && !condition(); i++) play.Run("frames 1");
		// Checked again after the loop so that running out of frames fails the test instead of
		// passing silently.
		Assert.True(condition());
	}

	static string Show(Play play, string path)
	{
		// Joining the output with newlines lets a test match a child line together with its
		// parent, as in "retryButton\n      logo [logo_20]".
		return string.Join("\n", play.Run("show " + path));
	}

	/// <summary>The server stand-in's record of this device.</summary>
	static string ServerRecord(Play play)
	{
		// Takes the first file in server/devices, so each test expects a single device record.
		return File.ReadAllText(Directory.GetFiles(Path.Combine(play.Dir, "server", "devices"))[0]);
	}

	[Fact]
	public void ClearPaysTheShotsLeftRatesTheStarsSavesThemAndLevelsUp()
	{
		using (Play play = new Play())
		{
			StageModeManager manager = Stage(play, 1);
			// Read before the clear so the level-up reward can be checked as a difference.
			int diamonds = SaveData.instance.data.diamondPoint;
			ShootAtThePieces(play, manager);
			// The plus-score label shows once the clear starts paying for the shots left.
			Until(play, () => manager.plusScoreLabel.gameObject.activeSelf);
			Assert.True(manager.resultFlag && manager.bubbleManager.diamondNum == 0);
			Assert.Contains("plusScore \"+3000\"", Show(play, "plusScore"));
			play.Run("wait 3");
			// 300 points from the board plus 3000 for each of the 19 shots left gives 57,300.
			Assert.Equal(300 + 19 * 3000, manager.score.currentValue);
			play.Run("wait 1.5");
			// The record label counts up toward the score, so 1.5 seconds in it must be above zero
			// and below the final value.
			int counted = int.Parse(manager.recordLabel.text);
			Assert.True(counted > 0 && counted < manager.score.currentValue);
			string result = Show(play, "resultWindow");
			Assert.Contains("resultLogo [efect_6]", result);
			Assert.Equal(new[] { 3 }, SaveData.instance.data.stageStars.ToArray());
			string server = ServerRecord(play);
			// The saved star count reaches the server record as action_state02.
			Assert.Contains("\"action_state02\": \"3\"", server);

			Until(play, () => manager.levelUpManager.levelUpWindow.openFlag);
			result = Show(play, "resultWindow");
			Assert.Contains("Star_3", result);
			Assert.Contains("levelNumLabel \"2\"", result);
			string levelUp = Show(play, "levelUpWindow");
			Assert.Contains("levelUpWindow (open)", levelUp);
			Assert.Contains("level \"1　→　2\"", levelUp);
			Assert.Contains("itemNum \"x 1\"", levelUp);
			// The level-up window's "x 1" matches exactly one diamond added to the save.
			Assert.Equal(diamonds + 1, SaveData.instance.data.diamondPoint);
			// The result buttons stay hidden until the level-up window is closed with OK.
			Assert.DoesNotContain("retryButton", result);

			play.Run("click okButton", "wait 1");
			result = Show(play, "resultWindow");
			Assert.Contains("retryButton\n      logo [logo_20]", result);
			Assert.Contains("replayButton", result);
			Assert.Contains("backButton", result);

			// Leaving the result returns to the map with stage 1 showing three stars and the Ready
			// window already offering stage 2.
			Assert.Contains("scene: StageSelect000", play.Run("click retryButton", "wait 2"));
			Assert.Equal(new[] { "stage1 [stage_icon]", "  num \"1\"", "  star0 [result_star_1]", "  star1 [result_star_1]", "  star2 [result_star_1]" }, play.Run("show stage1"));
			Assert.Contains("  stageNumLabel \"STAGE:2\"", play.Run("show readyWindow"));
		}
	}

	[Fact]
	public void OutOfShotsContinuesWithATicketBillsTheNextAndGivesUpToTheGameOver()
	{
		using (Play play = new Play())
		{
			StageModeManager manager = Stage(play, 1);
			// Both ad chances are set to zero so no ad window replaces the continue or game-over
			// steps.
			DiamondShop.UnityAdsContinueParcent = 0;
			DiamondShop.UnityAdsGameOverParcent = 0;
			// With one shot left, the single miss ends the turn and raises the continue window.
			manager.restTouch = 1;
			ShootAndMiss(play, manager);
			Until(play, () => manager.turnEndSprite.gameObject.activeSelf);
			Until(play, () => manager.continueWindow.openFlag);
			// One more frame lets the board's stopFlag be set after the window opens.
			play.Run("frames 1");
			Assert.True(manager.bubbleManager.stopFlag);
			string window = Show(play, "continueWindow");
			Assert.Contains("label \"I use the ticket\"", window);
			// The save starts with one continue ticket, so the window offers it instead of a
			// purchase.
			Assert.Contains("count \"x1\"", window);
			// Using the ticket posts to insertUserItems, restores 8 shots, spends the ticket and
			// resumes the board.
			Assert.Contains("http: POST /bubble4_2web/rest/history/insertUserItems 200", play.Run("click yes", "wait 1"));
			Assert.Equal(8, manager.restTouch);
			Assert.Equal(0, SaveData.instance.data.continuePoint);
			Assert.False(manager.continueWindow.gameObject.activeSelf || manager.bubbleManager.stopFlag);

			manager.restTouch = 1;
			ShootAndMiss(play, manager);
			Until(play, () => manager.continueWindow.openFlag);
			play.Run("frames 1");
			// With no tickets left the same window offers the ticket for sale instead.
			Assert.Contains("label \"Play resumes - ＄0.99\"", Show(play, "continueWindow"));
			// A cancelled purchase credits nothing and gives no shots, so the window stays open at
			// zero shots.
			Assert.Contains("billing: purchase com.obveza.ios.bubblecat2.continueticket cancelled, unpaid", play.Run("click yes", "wait 1"));
			Assert.Equal(0, SaveData.instance.data.continuePoint);
			Assert.Equal(0, manager.restTouch);
			Assert.True(manager.continueWindow.openFlag);

			// Declining leads to the game over, the efect_5 result logo and an action_category of
			// 5 in the server record.
			play.Run("click no");
			Until(play, () => manager.gameOverSprite.gameObject.activeSelf);
			Until(play, () => manager.resultWindow.window.gameObject.activeSelf);
			Assert.Contains("resultLogo [efect_5]", Show(play, "resultWindow"));
			Assert.True(manager.gameOver);
			Until(play, () => manager.resultEndButtonList[0].activeInHierarchy);
			string server = ServerRecord(play);
			Assert.Contains("\"action_category\": \"5\"", server);
		}
	}

	[Fact]
	public void PauseMenuStopsTheBoardGearTogglesSoundAndNotificationsIntoTheSave()
	{
		using (Play play = new Play())
		{
			StageModeManager manager = Stage(play, 3);
			play.Run("click menuButton", "wait 0.5");
			// A scale of one means the menu's opening animation has finished.
			Assert.Equal(Vector3.one, manager.menuWindow.transform.localScale);
			Assert.Contains("menuWindow (open)", Show(play, "menuWindow"));
			float rest = manager.timeGauge.restTime;
			// While the menu is open a tap does not shoot and the time gauge does not run.
			play.Run("tap 380 600", "wait 2");
			Assert.Equal(rest, manager.timeGauge.restTime);
			Assert.False(manager.bubbleManager.bShoot);
			play.Run("click closeButton", "wait 2");
			// After closing, the two-second wait must take more than 1.5 seconds off the gauge,
			// showing the clock runs again.
			Assert.True(manager.timeGauge.restTime < rest - 1.5f);
			Assert.False(manager.menuWindow.gameObject.activeSelf);

			play.Run("click gear", "wait 0.5");
			// The gear opens its own panel and sets stopGearFlag, which is cleared when the gear
			// is clicked again.
			Assert.True(manager.bubbleManager.stopGearFlag);
			Assert.Contains("soundButton [menu_sound_on]", Show(play, "gear"));
			play.Run("click soundButton", "click notificationButton");
			Assert.Contains("soundButton [menu_sound_off]", Show(play, "gear"));
			Assert.Contains("notificationButton [menu_life_off]", Show(play, "gear"));
			play.Run("click gear", "wait 0.5");
			Assert.DoesNotContain("soundButton", Show(play, "gear"));
			Assert.False(manager.bubbleManager.stopGearFlag);
			// Pausing and restarting reloads the save, so the two flags must come back from disk
			// rather than from memory.
			play.Run("pause");
			play.Restart();
			play.Run("wait 1");
			Assert.True(SaveData.instance.data.muteFlag);
			Assert.True(SaveData.instance.data.notificationFlag);
		}
	}

	[Fact]
	public void StageOneAndTwoShowTheirHintsAndFinishThem()
	{
		using (Play play = new Play())
		{
			StageModeManager manager = Stage(play, 1);
			Assert.Contains("tutorialWindow (open)\n  text \"Let's connect 3 or more bubbles.\"", Show(play, "tutorialWindow"));
			Transform stock = manager.bubbleManager.stock.transform;
			// While the first hint is open the stock sits at z -100, and it returns to 0 once the
			// second hint appears.
			Assert.Equal(-100, stock.localPosition.z);
			ShootAndMiss(play, manager);
			play.Run("wait 1.5");
			// A second shot of colour 0 at the same spot brings up the next hint.
			manager.bubbleManager.nextBubble.ChangeBubbleColor(0);
			play.Run("tap 180 670", "wait 1.5");
			Assert.Contains("text \"Let's drop the Mage manual.\"", Show(play, "tutorialWindow"));
			Assert.Equal(0, stock.localPosition.z);
			// A tap near the top dismisses the hint window.
			play.Run("tap 240 100", "wait 1");
			Assert.False(manager.tutorial.messageWindow.gameObject.activeSelf);

			// Adding a star for stage 1 makes stage 2 playable before leaving through the menu's
			// back button.
			SaveData.instance.data.stageStars.Add(3);
			play.Run("click menuButton", "click backButton", "wait 2", "click stage2", "wait 0.5", "click playButton", "wait 1");
			manager = Object.FindObjectOfType<StageModeManager>();
			Assert.Contains("text \"Let's replace the bubble.\"", Show(play, "tutorialWindow"));
			// The tap at 160 80 swaps the bubbles, which sets swapFlag; the following shot closes
			// the hint.
			play.Run("tap 160 80");
			Assert.True(manager.bubbleManager.swapFlag);
			ShootAndMiss(play, manager);
			play.Run("wait 1.5");
			Assert.False(manager.tutorial.messageWindow.gameObject.activeSelf);
		}
	}

	[Fact]
	public void ClearWithTheCatShowsAnOwnedCatEatingThenTheResult()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			// Registers an owned cat in use before the stage, so the stage turns on catFlag and
			// its icon reads back catNo 1 and identityNo 7 as inserted.
			SaveData.instance.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, 1, 0, 0, 7, 80, 0, ORMAccess.UseFlagType.Using);
			StageModeManager manager = Stage(play, 1);
			Assert.True(MainManager.instance.catFlag);
			Assert.Equal(0.8f, manager.catIcon.scale);
			Assert.Equal((1, 7), (manager.catIcon.catNo, manager.catIcon.identityNo));
			ShootAtThePieces(play, manager);
			Until(play, () => manager.catObject.activeSelf);
			Until(play, () => manager.catIcon.motionType == CatManager.MotionType.Eat);
			// While the cat eats, neither the result window nor the plus-score label is shown.
			Assert.False(manager.resultWindow.gameObject.activeSelf || manager.plusScoreLabel.gameObject.activeSelf);
			// The clear logo appears only after the cat has stopped eating, and the result follows
			// it.
			Until(play, () => manager.catClearLogo.gameObject.activeSelf);
			Assert.NotEqual(CatManager.MotionType.Eat, manager.catIcon.motionType);
			Until(play, () => manager.resultWindow.gameObject.activeSelf);
		}
	}

	[Fact]
	public void PaidContinueTicketIsCreditedOnce()
	{
		using (Play play = new Play())
		{
			StageModeManager manager = Stage(play, 1);
			// With no tickets the continue window offers a purchase.
			SaveData.instance.data.continuePoint = 0;
			manager.restTouch = 1;
			ShootAndMiss(play, manager);
			Until(play, () => manager.continueWindow.openFlag);
			// The static Paid flag makes the billing call succeed; the finally block resets it so
			// later tests see unpaid purchases again.
			Cross.Android.BillingControllerCustom.Paid = true;
			try
			{
				Assert.Contains("billing: purchase com.obveza.ios.bubblecat2.continueticket paid", play.Run("click yes"));
			}
			finally
			{
				Cross.Android.BillingControllerCustom.Paid = false;
			}
			// A paid purchase credits exactly one ticket and does not spend it yet; the second yes
			// uses it for 8 shots.
			Assert.Equal(1, SaveData.instance.data.continuePoint);
			play.Run("click yes", "wait 1");
			Assert.Equal(8, manager.restTouch);
			Assert.Equal(0, SaveData.instance.data.continuePoint);
		}
	}

	[Fact]
	public void LastStageGrantsItsTreasureOnceAndAReplayWithFewerStarsKeepsTheSave()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			// Two hundred cleared stages with the lock at 215 leave stage 201 open and unlocked.
			SaveData.instance.data.stageStars.AddRange(Enumerable.Repeat(3, 200));
			SaveData.instance.data.playLockStage = 215;
			play.ToStageSelect();
			// the last stage (the first of world 2) with a break bubble as its treasure
			StageIcon last = Object.FindObjectsOfType<StageIcon>().Single(i => i.stageIndex == 201);
			// The icon's treasure is set before the stage starts, so the clear grants a star
			// bubble and no cat.
			last.catFlag = false;
			last.treasureCategory = BuyDiamondWindow.Category.StarBubble;
			DiamondShop.StageRewardParcent = 0;
			play.Run("click stage1", "wait 0.5", "click playButton", "wait 1");
			StageModeManager manager = Object.FindObjectOfType<StageModeManager>();
			int starBubbles = SaveData.instance.data.starBubblePoint;
			// Zero pieces left means the first shot ends the stage as cleared.
			manager.bubbleManager.diamondNum = 0;
			play.Run("tap 240 700");
			Until(play, () => manager.levelUpManager.levelUpWindow.openFlag, 20);
			play.Run("click okButton");
			Until(play, () => manager.itemGetWindow.openFlag);
			Assert.Contains("name \"Event reward\"", Show(play, "itemGetWindow"));
			// The treasure adds one star bubble, and the stage number stays at 201 because no
			// later stage exists.
			Assert.Equal(starBubbles + 1, SaveData.instance.data.starBubblePoint);
			Assert.Contains("text \"Last stage is cleared!\\nPlease wait until \\naddition of more stages.\"", Show(play, "lastStageClearWindow"));
			Assert.Equal(201, WorldManager.GetStageNumber());

			play.Run("click closeButton", "wait 0.5", "click replayButton", "wait 1");
			manager = Object.FindObjectOfType<StageModeManager>();
			Assert.Equal("201", manager.stageNumberText.text);
			manager.bubbleManager.diamondNum = 0;
			// Seven shots left on the replay rate it at two stars.
			manager.restTouch = 7;
			play.Run("tap 240 700");
			Until(play, () => manager.resultEndButtonList[0].activeInHierarchy, 20);
			Assert.Equal(2, manager.starManager.starTotal);
			Assert.False(manager.starManager.newStarFlag || manager.levelUpManager.levelUpWindow.gameObject.activeSelf);
			// The saved three stars are kept, no level-up or treasure repeats, and the star bubble
			// count is unchanged.
			Assert.Equal(3, SaveData.instance.data.stageStars[200]);
			Assert.False(manager.itemGetWindow.gameObject.activeSelf);
			Assert.Equal(starBubbles + 1, SaveData.instance.data.starBubblePoint);

			Assert.Contains("scene: StageSelect000", play.Run("click backButton", "wait 2"));
			// Returning from the last stage does not reopen the Ready window.
			Assert.False(Object.FindObjectOfType<StageSelectManager>().readyWindow.gameObject.activeSelf);
		}
	}

	[Fact]
	public void BreakBubbleBreaksWhatItHitsAndWithTooFewDiamondsOpensTheShop()
	{
		using (Play play = new Play())
		{
			StageModeManager manager = Stage(play, 1);
			BubbleManager board = manager.bubbleManager;
			// One star bubble is enough for a single use; selecting it marks a check and turns the
			// next bubble into block_26_1.
			SaveData.instance.data.starBubblePoint = 1;
			play.Run("click starBubble");
			Assert.Contains("  check", Show(play, "starBubble"));
			Assert.Equal("block_26_1", board.nextBubble.sprite.spriteName);
			// The break bubble aimed at 240 500 removes the bubble at [1, 5], clears
			// starBubbleFlag and spends the one held.
			play.Run("tap 240 500", "wait 1.5");
			Assert.DoesNotContain("  check", Show(play, "starBubble"));
			Assert.False(board.bubbles[1, 5].gameObject.activeSelf || board.starBubbleFlag);
			Assert.Equal(0, SaveData.instance.data.starBubblePoint);
			// With none left, selecting it opens the diamond shop, and closing the shop leaves the
			// board running.
			play.Run("click starBubble");
			Assert.True(manager.diamondShopWindow.openFlag);
			play.Run("click diamondShopWindow/closeButton", "wait 0.5");
			Assert.False(manager.diamondShopWindow.gameObject.activeSelf || board.stopFlag);
		}
	}

	/// <summary>The event from the server stand-in, through the header's event window and the Ready window; one stage cleared before.</summary>
	static StageModeManager EventStage(Play play)
	{
		play.ToStageSelect();
		// The event is reached from the header's event button through the event window and the
		// Ready window; callers add the cleared stage first.
		play.Run("click eventButton", "wait 0.5", "click playEventButton", "wait 0.5", "click playButton", "wait 1");
		return Object.FindObjectOfType<StageModeManager>();
	}

	[Fact]
	public void EventStagePlaysItsBoardAddsTheFurnitureBonusAndPostsTheBestScore()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			SaveData.instance.data.stageStars.Add(3);
			// Owning a toy in use is what adds the furniture bonus at the end.
			SaveData.instance.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Toy, 4, 0, 0, 1, 0, 0, ORMAccess.UseFlagType.Using);
			StageModeManager manager = EventStage(play);
			Assert.Contains("  rest \"x81\"", Show(play, "clearBubble"));
			Assert.Contains("  time \"60\"", Show(play, "timeGauge"));
			// Two shots use up all shots, after which the round lasts until its 60-second clock
			// runs out.
			play.Run("tap 240 700", "wait 1.5", "tap 100 700", "wait 1.5");
			Assert.Equal("restTouch \"0\"", Show(play, "restTouch"));
			Until(play, () => manager.continueWindow.openFlag, 70);
			// The event's continue window notes it can be used only once.
			Assert.Contains("  once \"It can be used only once!\"", Show(play, "continueWindow"));
			int score = manager.score.currentValue;
			// The bonus is 2% of the score, at least 10, rounded down to tens: 12,345 gives 246
			// and then 240, while 300 gives 6 and so 10.
			int bonus = System.Math.Max(10, (int)(score * 0.02f)) / 10 * 10;
			play.Run("click no");
			Until(play, () => manager.bonusScoreLabel.gameObject.activeInHierarchy);
			Assert.Equal("bonusScore \"Furniture Bonus!\\n" + bonus + "\"", Show(play, "bonusScore"));
			Until(play, () => manager.newRecordWindow.openFlag);
			Assert.Contains("  newRecordLabel \"" + (score + bonus) + "\"", Show(play, "newRecordWindow"));
			string result = Show(play, "resultWindow");
			Assert.Contains("  resultLogo [efect_17]", result);
			Assert.Contains("bestRecord \"Best " + (score + bonus) + "\"", result);
			string server = ServerRecord(play);
			// The best score including the bonus is what reaches the server record.
			Assert.Contains("\"1\": " + (score + bonus), server);
			// Event play leaves the normal stage stars unchanged.
			Assert.Equal(new[] { 3 }, SaveData.instance.data.stageStars.ToArray());

			play.Run("click closeButton", "wait 0.5");
			Assert.Contains("scene: StageSelect000", play.Run("click retryButton", "wait 2"));
			Assert.Contains("eventWindow (open)", Show(play, "eventWindow"));
		}
	}

	[Fact]
	public void OldMapEventPlaysTheNormalStagesWithItsOwnStars()
	{
		using (Play play = Play.WithServerSettings("{\"events\": [{\"eventId\": 1, \"activeFlag\": 1, \"rankingType02\": 1, \"rankingType03\": 1, \"eventName\": \"Map\", \"eventNameEn\": \"Map\"}]}"))
		{
			play.Run("wait 1");
			// Twelve cleared stages with three stars make 36 normal stars, the total shown after
			// leaving the event map.
			SaveData.instance.data.stageStars.AddRange(Enumerable.Repeat(3, 12));
			play.ToStageSelect();
			play.Run("click eventButton", "wait 1", "click playEventButton", "wait 1");
			Assert.Equal(WorldManager.Mode.Event1, WorldManager.worldMode);
			// The event map keeps its own stars, starting at zero with stage 2 locked.
			Assert.Equal("stageStarNum \"0\"", Show(play, "stageStarNum"));
			Assert.Contains("  lock [lock]", Show(play, "stage2"));
			play.Run("click stage1", "wait 0.5", "click playButton", "wait 1");
			StageModeManager manager = Object.FindObjectOfType<StageModeManager>();
			ShootAtThePieces(play, manager);
			Until(play, () => manager.levelUpManager.levelUpWindow.openFlag, 20);
			play.Run("click okButton", "wait 1");
			string server = ServerRecord(play);
			// The server record carries both action_state01 and the three stars for this clear.
			Assert.Contains("\"action_state01\": \"20001\",\n      \"action_state02\": \"3\"", server);

			Assert.Contains("scene: StageSelect000", play.Run("click backButton", "wait 2"));
			Assert.Equal("stageStarNum \"3\"", Show(play, "stageStarNum"));
			Assert.Contains("star2 [result_star_1]", Show(play, "stage1"));
			// Clearing event stage 1 gives it three stars and unlocks event stage 2.
			Assert.DoesNotContain("lock", Show(play, "stage2"));
			play.Run("click eventMapBackButton", "wait 2");
			Assert.Equal(WorldManager.Mode.Normal, WorldManager.worldMode);
			Assert.Equal("stageStarNum \"36\"", Show(play, "stageStarNum"));
		}
	}

	[Fact]
	public void EventContinueIsOnlyOnce()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			SaveData.instance.data.stageStars.Add(3);
			// Two tickets are held so the test can show only one is used.
			SaveData.instance.data.eventContinueTicket = 2;
			StageModeManager manager = EventStage(play);
			Until(play, () => manager.continueWindow.openFlag, 70);
			play.Run("click yes");
			Assert.Equal(1, SaveData.instance.data.eventContinueTicket);
			// Continuing adds 15 seconds to the clock and spends one ticket.
			Assert.InRange(manager.timeGauge.restTime, 14.9f, 15);
			// The second time the clock runs out, no continue window is offered and the ticket
			// count stays at one.
			Until(play, () => manager.resultWindow.gameObject.activeSelf, 20);
			Assert.False(manager.continueWindow.gameObject.activeSelf);
			Assert.Equal(1, SaveData.instance.data.eventContinueTicket);
		}
	}

	[Fact]
	public void AdContinueGivesThreeShotsOnce()
	{
		using (Play play = new Play())
		{
			StageModeManager manager = Stage(play, 1);
			// A 100% ad chance makes declining the ticket offer open the ad window every time it
			// is allowed.
			DiamondShop.UnityAdsContinueParcent = 100;
			DiamondShop.UnityAdsGameOverParcent = 0;
			SaveData.instance.data.continuePoint = 0;
			manager.restTouch = 1;
			ShootAndMiss(play, manager);
			Until(play, () => manager.continueWindow.openFlag);
			play.Run("click no");
			Until(play, () => manager.unityAdsContinueWindow.openFlag);
			// Watching the ad restores 3 shots and resumes the board.
			Assert.Contains("ad: movieAd Interstitial shown and watched", play.Run("click unityAdsContinueWindow/movieButton", "wait 1"));
			Assert.Equal(3, manager.restTouch);
			Assert.False(manager.unityAdsContinueWindow.gameObject.activeSelf || manager.bubbleManager.stopFlag);

			manager.restTouch = 1;
			ShootAndMiss(play, manager);
			Until(play, () => manager.continueWindow.openFlag);
			play.Run("click no");
			// After the ad continue is used, declining again goes straight to the game over with
			// no ad window.
			Until(play, () => manager.resultWindow.window.gameObject.activeSelf);
			Assert.False(manager.unityAdsContinueWindow.gameObject.activeSelf);
			Assert.Contains("resultLogo [efect_5]", Show(play, "resultWindow"));
		}
	}
}

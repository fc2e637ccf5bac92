/*
 * Checks the menus and the stage map: title to mode select to stage select, map icons and worlds,
 * mode switching, Ready window items, the no-life popup, the play lock and its unlock routes,
 * unlock notices, level-limit diamonds, the header, and camera pan and zoom. Each test waits for
 * the title, arranges SaveData, then enters the map through the helper and drives it with Run
 * commands whose output lines are checked. Cleared replaces the star list with a given number of
 * equal entries, and Find returns the first component of a type with a given name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StageSelectTests
{
	/// <summary>From the title to stage select as a player taps, after the state the test arranged.</summary>
	static List<string> ToStageSelect(Play play)
	{
		return play.ToStageSelect();
	}

	static void Cleared(int stages, int stars = 3)
	{
		// Clearing first makes the list exactly this size: Cleared(34, 1) leaves 34 one-star
		// entries.
		SaveData.instance.data.stageStars.Clear();
		SaveData.instance.data.stageStars.AddRange(Enumerable.Repeat(stars, stages));
	}

	static T Find<T>(string name) where T : Component
	{
		// First throws when no component of that type has the name.
		return Object.FindObjectsOfType<T>().First(c => c.name == name);
	}

	[Fact]
	public void TitleModeSelectStageSelect()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1", "click StartButton");
			while (Object.FindObjectOfType<ModeSelectManager>() == null) play.Run("frames 1");
			MessageWindow window = Object.FindObjectOfType<ModeSelectManager>().window;
			// On the first frame the window is still inactive, and it only counts as open after
			// about 0.2 seconds.
			play.Run("frames 1");
			Assert.False(window.gameObject.activeSelf);
			play.Run("wait 0.1");
			Assert.False(window.openFlag);
			play.Run("wait 0.1");
			Assert.True(window.openFlag);
			Assert.Contains("scene: StageSelect000", play.Run("click stageButton", "wait 1"));
			// The whole session's output is checked, so no title interstitial was shown on the
			// way.
			Assert.DoesNotContain(play.Lines, l => l.StartsWith("ad: titleInterstitial"));
		}
	}

	[Fact]
	public void MapShowsIconsStarsAndWorlds()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			// Stars 3, 2 and 1 for stages 1 to 3, a total of 6; stage 2 shows two earned stars and
			// one empty.
			SaveData.instance.data.stageStars.AddRange(new[] { 3, 2, 1 });
			Assert.Contains("scene: StageMap1", ToStageSelect(play));
			List<string> map = play.Run("show stage2", "show stage4", "show stage5", "show stageStarNum");
			Assert.Equal(new[] { "stage2 [stage_icon]", "  num \"2\"", "  star0 [result_star_1]", "  star1 [result_star_1]", "  star2 [result_star_2]" }, map.Take(5));
			// Stage 4, the next one to play, is unlocked, while stage 5 carries the lock.
			Assert.DoesNotContain("  lock [lock]", map.Skip(5).TakeWhile(l => l != "stage5 [stage_icon]"));
			Assert.Contains("  lock [lock]", map.SkipWhile(l => l != "stage5 [stage_icon]"));
			Assert.Equal("stageStarNum \"6\"", map.Last());

			// world 2 holds the table's last stage, 201, and no stage past it
			Cleared(200);
			// Pointing the map at world index 1 and stage 201 before re-entering shows world 2
			// with 201 as its only stage.
			WorldManager.SetWorldNumber(1);
			WorldManager.SetStageNumber(201);
			List<string> lines = play.Run("click backButton", "wait 1", "click stageButton", "wait 1");
			Assert.Contains("scene: StageMap2", lines);
			Assert.Equal("num \"201\"", play.Run("show stage1/num").Single());
			Assert.Contains("not found: stage2", play.Run("show stage2"));
			// Going back to world index 0 shows StageMap1, which has no previous-world button but
			// does have a next one.
			lines = play.Run("click prevWorldButton", "wait 1");
			Assert.Equal(0, WorldManager.GetWorldNumber());
			Assert.Contains("scene: StageMap1", lines);
			Assert.Contains("not found: prevWorldButton", play.Run("click prevWorldButton"));
			Assert.Equal("nextWorldButton", play.Run("show nextWorldButton").Single());
		}
	}

	[Fact]
	public void ModeSwitches()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			ToStageSelect(play);
			// In the normal mode the difficult-world button cannot be clicked; the Sunday button
			// switches mode and changes the cloud sprite.
			Assert.Contains("not clickable: difficultWorldButton", play.Run("click difficultWorldButton"));
			Assert.Contains("scene: StageSelect000", play.Run("click sundayWorldButton", "wait 1"));
			Assert.Equal(WorldManager.Mode.Saturday_Sunday, WorldManager.worldMode);
			Assert.Equal("cloud1 [object_1_3]", play.Run("show cloud1").Single());
			Assert.Contains("not found: backButton", play.Run("click backButton"));
			play.Run("click difficultWorldButton", "wait 1");
			Assert.Equal(WorldManager.Mode.Normal, WorldManager.worldMode);
			Assert.Equal("cloud1 [object_1]", play.Run("show cloud1").Single());
		}
	}

	[Fact]
	public void ReadyWindowItemsAndPlay()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			Cleared(4);
			SaveData.instance.data.diamondPoint = 20;
			ToStageSelect(play);
			List<string> ready = play.Run("click stage5", "show readyWindow");
			Assert.Contains("  stageNumLabel \"STAGE:5\"", ready);
			// No all-colour bubbles are held, and the bomb item is still locked at stage 5.
			Assert.Contains("    numLabel \"x0\"", ready.SkipWhile(l => l != "  allColorBubble").Take(2));
			Assert.Contains("    lockSprite [lock]", ready.SkipWhile(l => l != "  bombBubble").Take(4));
			Assert.Contains("    treasureItem [" + BuyDiamondWindow.GetItemSpriteName(BuyDiamondWindow.Category.StarBubble, 1) + "]", ready);

			Header header = Object.FindObjectOfType<Header>();
			play.Run("click bombBubble", "click allColorBubble", "wait 0.5");
			// The locked bomb click changes nothing, so the 6 held back are the all-colour price:
			// 20 shown as 14.
			Assert.Equal(6, header.diamondDummy);
			Assert.Equal("diamondNumDummy \"14\"", play.Run("show diamondNumDummy").Single());
			Assert.True(BubbleManager.itemUseFlag[(int)BubbleManager.Item.AllColor]);
			Assert.False(BubbleManager.itemUseFlag[(int)BubbleManager.Item.Bomb]);
			// Clicking the same item again returns the diamonds and clears its flag, and a third
			// click takes them again.
			play.Run("click allColorBubble");
			Assert.Equal(0, header.diamondDummy);
			Assert.False(BubbleManager.itemUseFlag[(int)BubbleManager.Item.AllColor]);
			play.Run("click allColorBubble");
			Assert.Equal(6, header.diamondDummy);

			Assert.Contains("scene: Stage", play.Run("click playButton", "wait 1"));
			// The held-back diamonds are charged only when the stage starts.
			Assert.Equal(14, SaveData.instance.data.diamondPoint);
		}
	}

	[Fact]
	public void ItemWithoutDiamondsOpensTheDiamondShop()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			Cleared(30);
			SaveData.instance.data.diamondPoint = 8;
			SaveData.instance.data.playLockStage = 60;
			ToStageSelect(play);
			play.Run("click stage31", "click reflection", "click sameColorBubble");
			// Of the 8 diamonds only 6 are held back, and the other item opens the diamond shop
			// instead.
			Assert.Equal(6, Object.FindObjectOfType<Header>().diamondDummy);
			Assert.True(Object.FindObjectOfType<Header>().diamondShopWindow.openFlag);
		}
	}

	[Fact]
	public void NoLifeOpensTheLifeShopAndThePopupOnceARun()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			// With no life the map opens the popup on arrival, and Play opens the life purchase
			// window instead of the stage.
			SaveData.instance.data.chancePoint = 0;
			ToStageSelect(play);
			NoLifeWindow noLife = Object.FindObjectOfType<NoLifeWindow>();
			Assert.True(noLife.noLifeWindow.openFlag);
			Assert.Equal("text \"No Life!!\"", play.Run("show noLifeWindow/text").Single());
			List<string> lines = play.Run("click noLifeWindow/closeButton", "wait 0.5", "click stage1", "click playButton", "wait 1");
			Assert.DoesNotContain("scene: Stage", lines);
			BuyDiamondWindow buy = Object.FindObjectOfType<Header>().lifePointBuyButton.buyDiamondWindow;
			Assert.True(buy.window.openFlag);
			Assert.Equal("LifePoint x5", buy.titleLabel.text);

			play.Run("click backButton", "wait 1", "click stageButton", "wait 1");
			// The popup does not open again when the map is re-entered in the same run.
			Assert.False(Object.FindObjectOfType<NoLifeWindow>().noLifeWindow.gameObject.activeSelf);
		}
	}

	[Fact]
	public void PlayLockUnlocksByStars()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			Cleared(34);
			ToStageSelect(play);
			play.Run("click stage35");
			Assert.True(SaveData.instance.playLockFlag);
			// Selecting the locked stage 35 starts a 24-hour timer of 86,400 seconds, shown as
			// 23:59:59.
			Assert.Equal(86400f, SaveData.instance.data.playLockTimer, 0);
			Assert.Contains("not clickable: playButton", play.Run("click playButton"));
			List<string> window = play.Run("click lockButton", "wait 0.5", "show playLockWindow");
			Assert.Contains("  unlockTimeLabel \"23:59:59\"", window);
			// Thirty-four three-star clears give 102 stars, enough for the star unlock, which
			// moves the lock to stage 60.
			Assert.Contains("  unlockStarLabel \"102/78\"", window);
			Assert.Contains("  unlockStrokeTargetLabel \"0/\\n100\"", window);

			List<string> lines = play.Run("click starUnlockButton", "wait 1");
			Assert.Contains("http: POST /bubble4_2web/rest/history/insertUserAction 200", lines);
			Assert.Equal(60, SaveData.instance.data.playLockStage);
			Assert.False(SaveData.instance.playLockFlag);
			Assert.False(Object.FindObjectOfType<StageSelectManager>().playLock.activeSelf);
			Assert.Contains("scene: Stage", play.Run("click playButton", "wait 1"));
		}
	}

	[Fact]
	public void PlayLockRefusesUntilStrokesOrTimeHold()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			// One star per stage and 99 strokes leave every route short, and the running timer
			// gives "Please wait"; the lock stays at 35.
			Cleared(34, 1);
			SaveData.instance.data.strokeNum = 99;
			ToStageSelect(play);
			play.Run("click stage35", "click lockButton", "click starUnlockButton");
			Assert.Equal("text \"Short of star\"", play.Run("show playLockTextWindow/text").Single());
			play.Run("click strokeUnlockButton");
			Assert.Equal("text \"Short of stroke\"", play.Run("show playLockTextWindow/text").Single());
			play.Run("click timeUnlockButton");
			Assert.Equal("text \"Please wait\"", play.Run("show playLockTextWindow/text").Single());
			Assert.Equal(35, SaveData.instance.data.playLockStage);

			// One more stroke reaches 100, so the stroke unlock succeeds and records one stroke
			// unlock.
			SaveData.instance.data.strokeNum = 100;
			play.Run("click strokeUnlockButton", "wait 1");
			Assert.Equal(60, SaveData.instance.data.playLockStage);
			Assert.Equal(1, SaveData.instance.data.unlockStroke);
		}
	}

	[Fact]
	public void PlayLockUnlocksByTimeAndByDiamonds()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			Cleared(34, 1);
			// A two-second timer has run out after the two-second wait, so the time unlock
			// succeeds.
			SaveData.instance.data.playLockTimer = 2;
			ToStageSelect(play);
			play.Run("click stage35", "click lockButton", "wait 2", "click timeUnlockButton", "wait 1");
			Assert.Equal(60, SaveData.instance.data.playLockStage);

			Cleared(59, 1);
			SaveData.instance.data.diamondPoint = 10;
			// At the next lock, stage 60, buying the unlock spends 5 of 10 diamonds and moves the
			// lock to 75.
			play.Run("click backButton", "wait 1", "click stageButton", "wait 1", "click stage60", "click lockButton", "wait 1", "click buyLockStageButton", "send buyDiamondWindow BuyStart", "wait 1");
			Assert.Equal(75, SaveData.instance.data.playLockStage);
			Assert.Equal(5, SaveData.instance.data.diamondPoint);
		}
	}

	[Fact]
	public void ClearingStageFourGivesTheAllColourNotice()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			Cleared(4);
			// Marking the next-stage motion makes the map play the unlock sequence for stage 5 on
			// arrival.
			StageMapManager.SetNextStageMotion();
			ToStageSelect(play);
			// two new-cat windows before the item notice: OK moves aside once, and the notice has it back without the stroke button
			UnlockManager unlock = Object.FindObjectOfType<UnlockManager>();
			Vector3 ok = unlock.okButton.transform.localPosition;
			unlock.UnlockCat(1);
			unlock.UnlockCat(1);
			// Two queued new-cat windows shift OK 94 units left; the item notice brings it back
			// and hides the stroke button.
			Assert.Equal(ok + Vector3.left * 94, unlock.okButton.transform.localPosition);
			play.Run("wait 1.5");
			Assert.Equal(ok, unlock.okButton.transform.localPosition);
			Assert.False(unlock.strokeButton.activeSelf);
			Assert.Contains("  unlockItemName \"AllColorBubble\"", play.Run("show unlockWindow"));
			// The notice grants one all-colour bubble, then opens the Ready window for stage 5
			// with that item selected.
			Assert.Equal(1, SaveData.instance.data.allColorBubblePoint);
			Assert.Contains("  stageNumLabel \"STAGE:5\"", play.Run("show readyWindow"));
			Assert.True(BubbleManager.itemUseFlag[(int)BubbleManager.Item.AllColor]);
		}
	}

	[Fact]
	public void StageTwoOpensTheHouseAndTheWayToTheCage()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			Cleared(1);
			StageMapManager.SetNextStageMotion();
			ToStageSelect(play);
			play.Run("wait 1.5");
			// Clearing stage 1 triggers the house notice, and its scene button leads to Cage and
			// back to the map.
			Assert.Contains("  unlockItemName \"House Open!\"", play.Run("show unlockWindow"));
			Assert.Contains("scene: Cage", play.Run("click okButton", "click sceneMoveButton", "wait 1"));
			Assert.Contains("scene: StageSelect000", play.Run("click sceneMoveButton", "wait 1"));
		}
	}

	[Fact]
	public void LevelLimitDiamondsOnce()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			SaveData.instance.data.level = 102;
			SaveData.instance.data.diamondPoint = 10;
			ToStageSelect(play);
			// Reaching the level limit with 10 diamonds announces 15.
			Assert.Equal("diamondNumLavel \"10 → 15\"", play.Run("show diamondNumLavel").Single());
			play.Run("pause");
			play.Restart();
			play.Run("wait 1");
			SaveData.instance.data.level = 102;
			ToStageSelect(play);
			// After a restart the diamonds stay at 15 and the window does not reopen, so the
			// reward is given once.
			Assert.Equal(15, SaveData.instance.data.diamondPoint);
			Assert.False(Object.FindObjectOfType<StageSelectManager>().levelLimitOpenWindow.gameObject.activeSelf);
		}
	}

	[Fact]
	public void HeaderCountsTimerShopsAndHide()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			Cleared(3);
			SaveData.instance.data.diamondPoint = 12;
			SaveData.instance.data.chancePoint = 3;
			ToStageSelect(play);
			SaveData.instance.data.addChanceTimer = 125.5f;
			List<string> header = play.Run("frames 1", "show Header/items");
			// 125.5 seconds left is shown as 02:05.
			Assert.Contains("  timerLabel \"02:05\"", header);
			Assert.Contains("  diamondNum \"12\"", header);
			Assert.Contains("  catNum \"0/1\"", header);
			Assert.Contains("  sceneMoveButton [go_home]", header);
			play.Run("click shopButton", "click diamondButton");
			Header h = Object.FindObjectOfType<Header>();
			Assert.True(h.shopWindow.openFlag && h.diamondShopWindow.openFlag);
			play.Run("click lifeButton");
			Assert.True(h.lifePointBuyButton.buyDiamondWindow.window.openFlag);

			// Hiding the header removes its items and sets the static HideHeaderFlag; clicking
			// again brings them back.
			play.Run("click hideHeaderButton");
			Assert.Contains("not found: items", play.Run("show items"));
			Assert.True(Header.HideHeaderFlag);
			play.Run("click hideHeaderButton");
			Assert.Equal("items", play.Run("show items").First());
			SaveData.instance.data.chancePoint = 5;
			// At 5 lives the timer shows FULL instead of a countdown.
			Assert.Equal("timerLabel \"FULL\"", play.Run("frames 1", "show timerLabel").Single());
		}
	}

	[Fact]
	public void MapPansAndZooms()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			ToStageSelect(play);
			Camera camera = Find<Camera>("MapCamera");
			float y = camera.transform.localPosition.y;
			play.Run("drag 240 600 240 200");
			// Dragging 400 pixels up moves the camera up by 400.
			Assert.Equal(y + 400f, camera.transform.localPosition.y, 1);
			play.Run("drag 100 400 400 400");
			Assert.Equal(-120f, camera.transform.localPosition.x, 1);

			// Pinching sets the size to 1.5 and then 0.65, and after two seconds it returns to 1.
			play.Run("pinch 240 400 300 100 0.5");
			Assert.Equal(1.5f, camera.orthographicSize, 2);
			play.Run("pinch 240 400 100 400 0.5");
			Assert.Equal(0.65f, camera.orthographicSize, 2);
			play.Run("wait 2");
			Assert.Equal(1f, camera.orthographicSize);

			// With a stage selected, dragging leaves the camera where it is.
			play.Run("click stage1", "drag 240 600 240 200");
			Assert.Equal(y, camera.transform.localPosition.y, 1);
		}
	}
}

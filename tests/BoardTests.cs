/*
 * Plays stage scenes through the Play driver and checks the board, shots and items: Stage loads a
 * numbered stage, and Tap turns board coordinates into screen tap commands. Each test opens its
 * own Play in a using block, so it is disposed after the test. Where an item flag or bomb count
 * must affect a stage, the test sets it after the first second of play and before Stage loads the
 * board. Most results are read straight from BubbleManager fields such as bubbles, fallBubbles and
 * nextBubble after a fixed wait.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests
{
	/// <summary>Loads the stage after the start, as Play in the Ready window does.</summary>
	static BubbleManager Stage(Play play, int stage)
	{
		play.Run("wait 1");
		// The stage number is set before Load so it is already in place when the scene loads; the
		// second wait gives the scene a second before BubbleManager is looked up.
		WorldManager.SetStageNumber(stage);
		SceneManager2.instance.Load("Stage");
		play.Run("wait 1");
		return Object.FindObjectOfType<BubbleManager>();
	}

	/// <summary>A tap at a point of the board (0,0 at the screen's centre).</summary>
	static string Tap(float x, float y)
	{
		// The board's centre sits at screen point (240, 400), so Tap(-60, 270) gives "tap 180
		// 670".
		return "tap " + (x + 240) + " " + (y + 400);
	}

	[Fact]
	public void StageShowsTheBoardAndTheShotsLeft()
	{
		using (Play play = new Play())
		{
			Stage(play, 1);
			// The three dumps are joined with newlines so that each Contains can match a bubble's
			// name and the lines indented under it together.
			string shown = string.Join("\n", play.Run("show board", "show restTouch", "show clearBubble"));
			Assert.Contains("  bubble_0_5\n    sprite [bubble_0]\n", shown);
			Assert.Contains("  bubble_1_8\n    sprite [bubble_2]\n    diamond [book]\n", shown);
			Assert.DoesNotContain("bubble_0_4", shown);
			Assert.Contains("restTouch \"20\"", shown);
			Assert.Contains("rest \"x2\"", shown);
		}
	}

	[Fact]
	public void ShotPopsThreeOfItsColourAndWhatHungFalls()
	{
		using (Play play = new Play())
		{
			BubbleManager board = Stage(play, 1);
			// The next shot is forced to colour 0 so that it matches the top-row bubbles it is
			// aimed at.
			board.nextBubble.ChangeBubbleColor(0);
			play.Run(Tap(-60, 270), "wait 1.5");
			// After 1.5 s, the bubbles at columns 4 to 6 of row 0 are gone, the bubble at row 1,
			// column 5 is no longer active and is marked Fall in fallBubbles, the bubble at column
			// 3 stays, and the shot count drops from 20 to 19.
			Assert.False(board.bubbles[0, 5].gameObject.activeSelf || board.bubbles[0, 6].gameObject.activeSelf || board.bubbles[0, 4].gameObject.activeSelf);
			Assert.False(board.bubbles[1, 5].gameObject.activeSelf);
			Assert.Equal(Bubble.Status.Fall, board.fallBubbles[1, 5].status);
			Assert.True(board.bubbles[0, 3].gameObject.activeSelf);
			Assert.Contains("restTouch \"19\"", play.Run("show restTouch"));
		}
	}

	[Fact]
	public void ShotAtTheWallReflects()
	{
		using (Play play = new Play())
		{
			BubbleManager board = Stage(play, 1);
			// Tap(-240, 20) becomes "tap 0 420", at the left edge. The shot starts moving left,
			// and a second later it is still in flight but moving right.
			play.Run(Tap(-240, 20));
			Bubble shot = board.nextBubble;
			Assert.True(shot.posMoveX < 0);
			play.Run("wait 1");
			Assert.Equal(Bubble.Status.Shot, shot.status);
			Assert.True(shot.posMoveX > 0);
		}
	}

	[Fact]
	public void BombChosenBeforePlayBreaksAroundTheNextShot()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			// One bomb is owned and the Bomb item flag is set before Stage, so the bomb is the
			// first shot, shown by its block_18_1 sprite.
			SaveData.instance.data.bombBubblePoint = 1;
			BubbleManager.SetItemUseFlag((int)BubbleManager.Item.Bomb, true);
			BubbleManager board = Stage(play, 1);
			Assert.Equal("block_18_1", board.nextBubble.sprite.spriteName);
			play.Run(Tap(-60, 270), "wait 1.5");
			// The bomb is used up. It clears columns 3 to 5 of row 0 but leaves column 6 and the
			// bubble at row 1, column 5.
			Assert.Equal(0, SaveData.instance.data.bombBubblePoint);
			Assert.False(board.bubbles[0, 3].gameObject.activeSelf || board.bubbles[0, 4].gameObject.activeSelf || board.bubbles[0, 5].gameObject.activeSelf);
			Assert.True(board.bubbles[0, 6].gameObject.activeSelf && board.bubbles[1, 5].gameObject.activeSelf);
		}
	}

	[Fact]
	public void TwoOfAColourStayOnTheBoard()
	{
		using (Play play = new Play())
		{
			BubbleManager board = Stage(play, 1);
			board.nextBubble.ChangeBubbleColor(2);
			// A colour-2 shot at Tap(0, 100) settles at row 2, column 5. It makes a group of only
			// two with the bubble at row 1, column 5, so both stay on the board.
			play.Run(Tap(0, 100), "wait 1.5");
			Assert.True(board.bubbles[1, 5].gameObject.activeSelf && board.bubbles[2, 5].gameObject.activeSelf);
			Assert.Equal(2, board.bubbles[2, 5].bubbleColor);
		}
	}

	[Fact]
	public void TappingTheStockSwapsTheNextBubbles()
	{
		using (Play play = new Play())
		{
			BubbleManager board = Stage(play, 1);
			Bubble next = board.nextBubble, nextNext = board.nextNextBubble;
			// Tap(-80, -320) becomes "tap 160 80", the stock at the bottom; the next two bubbles
			// change places and swapFlag is set.
			play.Run(Tap(-80, -320));
			Assert.Same(nextNext, board.nextBubble);
			Assert.Same(next, board.nextNextBubble);
			Assert.True(board.swapFlag);
		}
	}

	[Fact]
	public void TimeLimitRunningOutEndsTheTurn()
	{
		using (Play play = new Play())
		{
			Stage(play, 3);
			StageModeManager manager = Object.FindObjectOfType<StageModeManager>();
			// Stage 3 has a 60-second gauge; waiting 60.5 s lets it run out and shows the turn-end
			// sprite.
			Assert.Contains("  time \"60\"", play.Run("show timeGauge"));
			play.Run("wait 60.5");
			Assert.Equal("efect_12", manager.turnEndSprite.spriteName);
			Assert.True(manager.turnEndSprite.gameObject.activeSelf);
		}
	}

	[Fact]
	public void ReflectionChosenBeforePlayBendsTheGuideAtTheWall()
	{
		using (Play play = new Play())
		{
			play.Run("wait 1");
			BubbleManager.SetItemUseFlag((int)BubbleManager.Item.Reflection, true);
			BubbleManager board = Stage(play, 1);
			// The finger at screen (0, 400) is board point (-240, 0) at the left wall. After one
			// frame the active guide bubbles are read. More than eight of them, with the last at
			// least 40 right of the leftmost, means the guide came back from the wall.
			Input.SetFinger(new Vector2(0, 400), TouchPhase.Began);
			play.Run("frames 1");
			List<float> guide = new List<float>();
			foreach (Bubble ray in board.rayBubbles) if (ray.gameObject.activeSelf) guide.Add(ray.transform.localPosition.x);
			Assert.True(guide.Count > 8);
			Assert.True(guide[guide.Count - 1] > guide.Min() + 40);
		}
	}
}

/*
 * Checks, one frame at a time, how a score label climbs toward its target value.
 */
using UnityEngine;
using Xunit;

public class StageTests
{
	[Fact]
	public void ScoreCountsUpHalfwayEachFrameThenSnaps()
	{
		using (Play play = new Play())
		{
			GameObject go = new GameObject("score");
			Score score = go.AddComponent<Score>();
			score.numberLabel = go.AddComponent<UILabel>();
			score.currentValue = 10;
			string seen = "";
			for (int i = 0; i < 6; i++) { play.Run("frames 1"); seen += score.numberLabel.text + " "; }
			// Starting at 5, the label shows 7 and then 8, and after that it snaps to 10.
			Assert.Equal("5 7 8 10 10 10 ", seen);
		}
	}
}

using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StageFlowTests
{
	/// <summary>Loads the stage after the start, as Play in the Ready window does.</summary>
	static StageModeManager Stage(Play play, int stage)
	{
		play.Run("wait 1");
		WorldManager.SetStageNumber(stage);
		SceneManager2.instance.Load("Stage");
		play.Run("wait 1");
		return Object.FindObjectOfType<StageModeManager>();
	}

	/// <summary>Stage 1's diamond pieces are of colour 2: one shot of that colour at them clears the stage.</summary>
	static void ShootAtThePieces(Play play, StageModeManager manager)
	{
		manager.bubbleManager.nextBubble.ChangeBubbleColor(2);
		play.Run("tap 380 600");
	}

	/// <summary>A shot that sticks and pops nothing on stage 1.</summary>
	static void ShootAndMiss(Play play, StageModeManager manager)
	{
		manager.bubbleManager.nextBubble.ChangeBubbleColor(1);
		play.Run("tap 180 670");
	}

	/// <summary>Runs frames until the condition holds (at most the given seconds).</summary>
	static void Until(Play play, System.Func<bool> condition, float seconds = 10)
	{
		for (int i = 0; i < seconds * 30 && !condition(); i++) play.Run("frames 1");
		Assert.True(condition());
	}

	static string Show(Play play, string path)
	{
		return string.Join("\n", play.Run("show " + path));
	}

	[Fact]
	public void ClearPaysTheShotsLeftRatesTheStarsSavesThemAndLevelsUp()
	{
		using (Play play = new Play())
		{
			StageModeManager manager = Stage(play, 1);
			int diamonds = SaveData.instance.data.diamondPoint;
			ShootAtThePieces(play, manager);
			Until(play, () => manager.plusScoreLabel.gameObject.activeSelf);
			Assert.Contains("plusScore \"+3000\"", Show(play, "plusScore"));
			play.Run("wait 3");
			Assert.Equal(300 + 19 * 3000, manager.score.currentValue);
			play.Run("wait 1.5");
			int counted = int.Parse(manager.recordLabel.text);
			Assert.True(counted > 0 && counted < manager.score.currentValue);
			string result = Show(play, "resultWindow");
			Assert.Contains("resultLogo [efect_6]", result);
			Assert.Equal(new[] { 3 }, SaveData.instance.data.stageStars.ToArray());
			string server = File.ReadAllText(Directory.GetFiles(Path.Combine(play.Dir, "server", "devices"))[0]);
			Assert.Contains("\"action_state02\": \"3\"", server);

			Until(play, () => manager.levelUpManager.levelUpWindow.openFlag);
			result = Show(play, "resultWindow");
			Assert.Contains("Star_3", result);
			Assert.Contains("levelNumLabel \"2\"", result);
			string levelUp = Show(play, "levelUpWindow");
			Assert.Contains("levelUpWindow (open)", levelUp);
			Assert.Contains("level \"1　→　2\"", levelUp);
			Assert.Contains("itemNum \"x 1\"", levelUp);
			Assert.Equal(diamonds + 1, SaveData.instance.data.diamondPoint);
			Assert.DoesNotContain("retryButton", result);

			play.Run("click okButton", "wait 1");
			result = Show(play, "resultWindow");
			Assert.Contains("retryButton\n      logo [logo_20]", result);
			Assert.Contains("replayButton", result);
			Assert.Contains("backButton", result);
		}
	}
}

using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartLoadsTitle()
	{
		using (Play play = new Play())
		{
			Assert.Contains("scene: Title", play.Run("wait 1"));
			Assert.False(Object.FindObjectOfType<StartManager>());
			Assert.True(MainManager.instance);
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
			SaveData.instance.StageSave(0, 1, 3);
			play.Run("pause");
			play.Restart();
			play.Run("wait 1");
			Assert.Equal(42, SaveData.instance.data.diamondPoint);
			Assert.Equal("Tama", SaveData.instance.data.userName);
			Assert.Equal(new[] { 3 }, SaveData.instance.data.stageStars.ToArray());
		}
	}
}

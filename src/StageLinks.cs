using UnityEngine;

// What the stage screen reads from classes whose own files are not in the build yet
// (the Play Games and video ad parts). Each goes from here when its file compiles.

public class UnityAdsButtonSend : MonoBehaviour
{
	public BuyDiamondWindow.Category category;
	public int itemNum;
}

public class UnityAdsButtonStage : UnityAdsButtonSend
{
}

namespace Cross
{
	public static class GooglePlayGamesInitialize
	{
		public static void CheckAchieveStageClear()
		{
			Debug.Log("CheckAchieveStageClear " + SaveData.instance.data.stageStars.Count);
		}

		public static void CheckAchieveLevel()
		{
			Debug.Log("CheckAchieveLevel " + SaveData.instance.data.level);
		}
	}
}

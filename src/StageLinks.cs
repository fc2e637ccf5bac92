using UnityEngine;

// What the stage screen reads from classes whose own files are not in the build yet
// (StageSelectManager.cs, StageMapManager.cs, Header.cs, EventRankingManager.cs, UnlockManager.cs,
// the Play Games and video ad parts). Each goes from here when its file compiles.

public class StageSelectManager : MonoBehaviour
{
	public static bool ReadyWindowStartOpen;
}

public class StageMapManager : MonoBehaviour
{
	/// <summary>次にマップを開いたとき、次のステージへ自動で移動します</summary>
	public static bool autoNextStageOpen;

	public static void SetNextStageMotion()
	{
		autoNextStageOpen = true;
	}
}

public class Header : MonoBehaviour
{
	public static bool EventWindowStartOpen;
}

public class EventRankingManager : MonoBehaviour
{
	public static bool AccumulationEventFlag;
	public static int CurrentScore;
	public static int EventStageWidth = 9;
	public static int EventStageTime = 60;
	public static int EventBlockColorTotal = 5;

	public static void SaveUserEventData(int score)
	{
		Debug.Log("SaveUserEventData " + score);
	}
}

public class UnlockManager : MonoBehaviour
{
}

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

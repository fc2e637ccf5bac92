/*
 * Numbers the world's stage icons and points the camera at the current stage. After a first clear,
 * it slides the camera from the previous icon to the current one, then tells the shared stage
 * select manager to open the ready window.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// マップのカメラ。表示中のワールドのステージアイコンに番号を振り、今のステージへカメラを合わせます。
/// 初めてクリアした後は前のステージから次のステージへ移動し、ステージ選択にレディ画面を開かせます
/// </summary>
public class StageMapManager : MonoBehaviour
{
	private const int WorldStageNum = 200;

	/// <summary>
	/// This is static and never assigned here, so it must be set before Start runs.
	/// </summary>
	public static StageSelectManager stageSelectManager;
	/// <summary>次にマップを開いたとき、次のステージへ自動で移動します</summary>
	public static bool autoNextStageOpen;

	public List<StageIcon> stageIconList = new List<StageIcon>();
	public float moveTime = 1.0f;

	public static void SetNextStageMotion()
	{
		autoNextStageOpen = true;
	}

	void Start()
	{
		int first = WorldManager.GetWorldNumber() * WorldStageNum;
		for (int i = 0; i < stageIconList.Count; i++)
		{
			// Each world owns 200 stage numbers: icon 0 of world 1 becomes stage 201.
			stageIconList[i].stageIndex = first + i + 1;
			stageIconList[i].stageMapManager = this;
			stageIconList[i].Init();
		}

		StageIcon icon = GetStageIcon(WorldManager.GetStageNumber());
		bool motion = autoNextStageOpen;
		// The flag is cleared before the null check, so a pending motion is dropped even when the
		// current stage has no icon on this map.
		autoNextStageOpen = false;
		if (icon == null)
		{
			return;
		}
		stageSelectManager.targetStageIcon = icon;
		stageSelectManager.stageIcon = icon;

		if (motion)
		{
			StageIcon prev = GetStageIcon(icon.stageIndex - 1);
			// The first stage of a world has no previous icon here, so in that case the move
			// starts and ends at the same icon.
			SetCameraPosition(prev != null ? prev : icon);
			iTween.MoveTo(gameObject, iTween.Hash("position", GetCameraPosition(icon), "islocal", true, "time", moveTime, "easetype", iTween.EaseType.easeInOutCubic, "oncomplete", "NextStageMotionEnd"));
		}
		else
		{
			SetCameraPosition(icon);
		}
	}

	void NextStageMotionEnd()
	{
		stageSelectManager.SendMessage("SetCameraTargetIcon", stageSelectManager.stageIcon.stageIndex.ToString());
		stageSelectManager.SendMessage("SetNextStageReadyWindow");
	}

	/// <summary>
	/// タップしたアイコンへカメラを合わせ、レディ画面を開きます
	/// </summary>
	public void SelectStageIcon(StageIcon icon)
	{
		SetCameraPosition(icon);
		stageSelectManager.targetStageIcon = icon;
		stageSelectManager.SendMessage("SetCameraTargetIcon", icon.stageIndex.ToString());
		stageSelectManager.OpenReadyWindow(icon);
	}

	private StageIcon GetStageIcon(int stage)
	{
		for (int i = 0; i < stageIconList.Count; i++)
		{
			if (stageIconList[i].stageIndex == stage)
			{
				return stageIconList[i];
			}
		}
		return null;
	}

	private Vector3 GetCameraPosition(StageIcon icon)
	{
		Vector3 pos = icon.transform.localPosition;
		// Keeps the camera's own depth, so only x and y follow the icon.
		pos.z = transform.localPosition.z;
		return pos;
	}

	private void SetCameraPosition(StageIcon icon)
	{
		transform.localPosition = GetCameraPosition(icon);
	}
}

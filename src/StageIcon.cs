/*
 * Shows one map stage's number, star count and lock, based on the list of earned stars. It hides
 * itself past the last listed stage and hands taps on unlocked icons to StageMapManager.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// マップのステージアイコン。番号、クリアした星、まだ遊べないステージの鍵を表示し、タップでレディ画面を開きます。
/// 宝箱とネコはマップに置いた値です
/// </summary>
public class StageIcon : MonoBehaviour
{
	/// <summary>ステージ番号(1から)</summary>
	public int stageIndex;
	/// <summary>クリア済み</summary>
	public bool openFlag;

	public bool treasureFlag;
	public BuyDiamondWindow.Category treasureCategory;
	public int treasureId;
	public int treasureNum;

	public bool catFlag;
	public int catNo;
	public string descriptionText;

	public UILabel numLabel;
	public List<UISprite> starList = new List<UISprite>();
	public GameObject lockObject;
	public StageMapManager stageMapManager;

	public void Init()
	{
		List<int> stars = WorldManager.GetStageStars();
		// The star list holds one entry per cleared stage, so stageIndex must be at least 1; an
		// uncleared stage shows 0 stars.
		int star = stars.Count >= stageIndex ? stars[stageIndex - 1] : 0;
		numLabel.text = stageIndex.ToString();
		for (int i = 0; i < starList.Count; i++)
		{
			starList[i].spriteName = star > i ? "result_star_1" : "result_star_2";
		}
		// Only the first uncleared stage is open: with 5 stages cleared, stage 6 is unlocked and
		// stage 7 is locked.
		lockObject.SetActive(stageIndex > stars.Count + 1);
		// ステージ表にないステージは出しません
		gameObject.SetActive(stageIndex <= WorldManager.GetStageTotal());
	}

	public void SetStageData()
	{
		WorldManager.SetStageNumber(stageIndex);
		openFlag = WorldManager.GetStageStars().Count >= stageIndex;
	}

	void OnClick()
	{
		if (lockObject.activeSelf)
		{
			return;
		}
		stageMapManager.SelectStageIcon(this);
	}
}

/*
 * Loads the achievement table once and tracks, per type, a saved id: a row counts as received when
 * its id is below that value, and the type's next achievement is the first row at or above it.
 * Start clones one frame per row, moves received rows to the end and stacks them vertically.
 * SetAchieveFrameContents derives the received, locked and cleared states from that saved id and
 * the type's current count. CheckAchieve tells a caller whether a count has reached the next
 * target.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 実績。種類ごとに Resources/Achieve の順で一つずつ達成し、報酬を受け取ると次へ進みます
/// </summary>
public class AchieveManager : MonoBehaviour
{
	/// <summary>
	/// The order is used as an index into conditionJp and conditionEn, and the names must match the
	/// text of the second column because rows are parsed with Enum.Parse.
	/// </summary>
	public enum AchieveType
	{
		Stroke,
		Eat,
		LoginDay,
		CatNum,
		StageNum,
		StageClear,
		StageGameOver,
		ItemUse,
		Level,
		PlayTime,
	}

	[System.Serializable]
	public class Achieve
	{
		public int id;
		public AchieveType achieveType;
		public int conditionNum;
		public BuyDiamondWindow.Category itemCategory;
		public int itemId;
		public int itemNum;
	}

	/// <summary>
	/// Filled on the first read of AchieveList and then reused; being static, every AchieveManager
	/// shares it.
	/// </summary>
	private static List<Achieve> achieveList;

	public MessageWindow achieveWindow;
	/// <summary>一覧の枠の元(複製して並べます)</summary>
	public AchieveBase achieveBase;
	public float frameDistance = 110f;
	/// <summary>受け取ったアイテムのウィンドウ</summary>
	public MessageWindow getItemWindow;
	public UISprite getItemSprite;

	[HideInInspector] public List<AchieveBase> achieveFrameList = new List<AchieveBase>();

	/// <summary>
	/// 実績の一覧(id,種類,条件の数,報酬の分類,報酬のid,報酬の数)
	/// </summary>
	public static List<Achieve> AchieveList
	{
		get
		{
			// Row 0 is skipped as a header, and rows with fewer than six comma fields, such as a
			// trailing blank line, are skipped, while a bad number or enum name throws. File order
			// matters because GetNextAchieve returns the first match.
			if (achieveList == null)
			{
				achieveList = new List<Achieve>();
				string[] lines = Resources.Load<TextAsset>("Achieve").text.Split('\n');
				for (int i = 1; i < lines.Length; i++)
				{
					string[] v = lines[i].Trim().Split(',');
					if (v.Length < 6)
					{
						continue;
					}
					Achieve achieve = new Achieve();
					achieve.id = int.Parse(v[0]);
					achieve.achieveType = (AchieveType)System.Enum.Parse(typeof(AchieveType), v[1]);
					achieve.conditionNum = int.Parse(v[2]);
					achieve.itemCategory = (BuyDiamondWindow.Category)System.Enum.Parse(typeof(BuyDiamondWindow.Category), v[3]);
					achieve.itemId = int.Parse(v[4]);
					achieve.itemNum = int.Parse(v[5]);
					achieveList.Add(achieve);
				}
			}
			return achieveList;
		}
	}

	/// <summary>
	/// 種類ごとの次の実績のid(セーブデータ)
	/// </summary>
	public static int GetAchieveSaveId(AchieveType type)
	{
		// PlayTime is reached through the default branch, which also takes any type without its
		// own case.
		SaveData.Data data = SaveData.instance.data;
		switch (type)
		{
		case AchieveType.Stroke: return data.strokeAchieveId;
		case AchieveType.Eat: return data.eatAchieveId;
		case AchieveType.LoginDay: return data.loginDayAchieveId;
		case AchieveType.CatNum: return data.catNumAchieveId;
		case AchieveType.StageNum: return data.stageNumAchieveId;
		case AchieveType.StageClear: return data.stageClearAchieveId;
		case AchieveType.StageGameOver: return data.stageGameOverAchieveId;
		case AchieveType.ItemUse: return data.itemUseAchieveId;
		case AchieveType.Level: return data.levelAchieveId;
		default: return data.playTimeAchieveId;
		}
	}

	public static void SetAchieveSaveId(AchieveType type, int id)
	{
		SaveData.Data data = SaveData.instance.data;
		switch (type)
		{
		case AchieveType.Stroke: data.strokeAchieveId = id; break;
		case AchieveType.Eat: data.eatAchieveId = id; break;
		case AchieveType.LoginDay: data.loginDayAchieveId = id; break;
		case AchieveType.CatNum: data.catNumAchieveId = id; break;
		case AchieveType.StageNum: data.stageNumAchieveId = id; break;
		case AchieveType.StageClear: data.stageClearAchieveId = id; break;
		case AchieveType.StageGameOver: data.stageGameOverAchieveId = id; break;
		case AchieveType.ItemUse: data.itemUseAchieveId = id; break;
		case AchieveType.Level: data.levelAchieveId = id; break;
		default: data.playTimeAchieveId = id; break;
		}
	}

	/// <summary>
	/// その種類の次の実績(まだ受け取っていない、idが保存値以上で最初のもの)
	/// </summary>
	public static Achieve GetNextAchieve(AchieveType type)
	{
		// Example: saved id 3 and Stroke rows with ids 1, 3 and 5 give row 3; a saved id of 6
		// matches nothing and returns null, so every row of that type is received.
		int saveId = GetAchieveSaveId(type);
		foreach (Achieve achieve in AchieveList)
		{
			if (achieve.achieveType == type && achieve.id >= saveId)
			{
				return achieve;
			}
		}
		return null;
	}

	/// <summary>
	/// 種類ごとの今の数(プレイ時間は時間)
	/// </summary>
	public static int GetAchieveCount(AchieveType type)
	{
		// Play time is divided by 3600 and truncated, so 7199 gives 1 and 7200 gives 2. The eat
		// count is clamped to at least 0.
		SaveData.Data data = SaveData.instance.data;
		switch (type)
		{
		case AchieveType.Stroke: return data.strokeNum;
		case AchieveType.Eat: return Mathf.Max(CatManager.EatNum, 0);
		case AchieveType.LoginDay: return data.totalLoginDay;
		case AchieveType.CatNum: return SaveData.instance.tbl_user_catList.Count;
		case AchieveType.StageNum: return data.stageStars.Count;
		case AchieveType.StageClear: return data.stageClearTotal;
		case AchieveType.StageGameOver: return data.stageGameOverTotal;
		case AchieveType.ItemUse: return data.itemUseTotal;
		case AchieveType.Level: return data.level;
		default: return (int)(data.playTime / 3600);
		}
	}

	/// <summary>
	/// Indexed by (int)AchieveType, so both arrays must keep the enum's order and length.
	/// </summary>
	static readonly string[] conditionJp = { "なでた回数", "ごはんを食べた回数", "ログイン日数", "にゃんこの数", "ステージ数", "クリア回数", "ゲームオーバー回数", "アイテムを使った回数", "レベル", "プレイ時間" };
	static readonly string[] conditionEn = { "Strokes", "Meals", "Login days", "Cats", "Stages", "Clears", "Game overs", "Items used", "Level", "Play time" };

	void Start()
	{
		// The template is hidden so that only the clones show.
		achieveBase.gameObject.SetActive(false);
		foreach (Achieve achieve in AchieveList)
		{
			AchieveBase frame = Instantiate(achieveBase) as AchieveBase;
			frame.transform.parent = achieveBase.transform.parent;
			frame.transform.localScale = achieveBase.transform.localScale;
			frame.name = "Achieve_" + achieve.id;
			frame.achieve = achieve;
			frame.achieveManager = this;
			frame.gameObject.SetActive(true);
			achieveFrameList.Add(frame);
		}
		// 受け取り済みは下へ
		foreach (AchieveBase frame in achieveFrameList.ToArray())
		{
			if (frame.achieve.id < GetAchieveSaveId(frame.achieve.achieveType))
			{
				InsertAchieveFrameList(frame);
			}
		}
		// Still needed when nothing was received, because the clones have not been positioned yet.
		SetFramePosition();
	}

	public void Open()
	{
		achieveWindow.openFlag = true;
	}

	/// <summary>
	/// 報酬を受け取った枠を一覧の下へ入れ直します
	/// </summary>
	public void InsertAchieveFrameList(AchieveBase frame)
	{
		// Remove then Add moves an existing frame to the end.
		achieveFrameList.Remove(frame);
		achieveFrameList.Add(frame);
		SetFramePosition();
	}

	void SetFramePosition()
	{
		for (int i = 0; i < achieveFrameList.Count; i++)
		{
			// Frame i sits frameDistance × i below the template, so with 110 the third frame (i =
			// 2) is 220 units down.
			achieveFrameList[i].transform.localPosition = achieveBase.transform.localPosition + Vector3.down * frameDistance * i;
		}
	}

	/// <summary>
	/// 枠の表示: 条件と今の数、報酬、達成したら受け取りボタン、受け取り済みはクリア表示。
	/// 同じ種類の前の実績を受け取るまではロックです
	/// </summary>
	public void SetAchieveFrameContents(AchieveBase frame, Achieve achieve)
	{
		// Example with saved id 3 and Stroke rows 1, 3 and 5 at a count of 7: row 1 is received
		// and shows the clear label; row 3 is the next row, so if its target is 5 it is cleared
		// and shows the button; row 5 is locked and gray.
		int count = GetAchieveCount(achieve.achieveType);
		frame.getFlag = achieve.id < GetAchieveSaveId(achieve.achieveType);
		frame.lockFlag = !frame.getFlag && GetNextAchieve(achieve.achieveType) != achieve;
		frame.clearFlag = frame.getFlag || count >= achieve.conditionNum;
		frame.conditionLabel.text = (MainManager.instance.GetLanguageIsJapanese(false) ? conditionJp : conditionEn)[(int)achieve.achieveType];
		// The count is capped at the target, so 7 against 5 reads 5/5.
		frame.conditionNumLabel.text = Mathf.Min(count, achieve.conditionNum) + "/" + achieve.conditionNum;
		frame.itemLabel.text = "x" + achieve.itemNum;
		BuyDiamondWindow.SetSpriteName(frame.itemSprite, achieve.itemCategory, achieve.itemId);
		frame.getButtonLabel.text = MainManager.instance.GetLanguageIsJapanese(false) ? "受け取る" : "Get";
		frame.clearLabel.gameObject.SetActive(frame.getFlag);
		frame.getButton.SetActive(frame.clearFlag && !frame.getFlag && !frame.lockFlag);
		frame.frameSprite.color = frame.lockFlag ? Color.gray : Color.white;
	}

	/// <summary>
	/// 数が次の実績の条件に届いていればその実績、届いていなければnull
	/// </summary>
	public static Achieve CheckAchieve(AchieveType type, int count)
	{
		Achieve achieve = GetNextAchieve(type);
		// Only the next row of the type is tested, so a count that passes several targets still
		// yields them one at a time.
		return achieve != null && count >= achieve.conditionNum ? achieve : null;
	}
}

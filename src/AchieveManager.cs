using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 実績。種類ごとに Resources/Achieve の順で一つずつ達成し、報酬を受け取ると次へ進みます
/// </summary>
public class AchieveManager : MonoBehaviour
{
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

	private static List<Achieve> achieveList;

	/// <summary>
	/// 実績の一覧(id,種類,条件の数,報酬の分類,報酬のid,報酬の数)
	/// </summary>
	public static List<Achieve> AchieveList
	{
		get
		{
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
	/// 数が次の実績の条件に届いていればその実績、届いていなければnull
	/// </summary>
	public static Achieve CheckAchieve(AchieveType type, int count)
	{
		Achieve achieve = GetNextAchieve(type);
		return achieve != null && count >= achieve.conditionNum ? achieve : null;
	}
}

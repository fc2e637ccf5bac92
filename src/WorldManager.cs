/*
 * Holds the current mode, world and stage, and maps each Mode to a star list kept in SaveData:
 * Normal uses data.stageStars, the other modes use fields of stageStarsData. LoadStageData fills
 * every list from the stage records, SaveStarData writes one list and one stage back, and the star
 * sums read those same lists. Stage tables are read once per mode from Resources and then cached
 * in stageTable.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 現在のモード、ワールド、ステージと、モードごとの星のリスト。
/// 星はステージの記録(game_modeはモードの番号。0 通常、2 イベント)に保存されます
/// </summary>
public static class WorldManager
{
	public enum Mode
	{
		Normal,
		Difficult,
		Event1,
		Saturday_Sunday,
		Monday,
		Tuesday,
		Wednesday,
		Thursday,
		Friday,
	}

	public static Mode worldMode = Mode.Normal;

	/// <summary>デバッグ端末(星を0として送信)</summary>
	public static bool DebugUser;

	/// <summary>-1より小さい間は星の数から決めます</summary>
	private static int worldNumber = -2;
	private static int stageNumber = -1;

	/// <summary>モードごとのステージ表(行: ステージ、タブ区切りの列: StageData.DataOffset)</summary>
	private static Dictionary<Mode, List<string[]>> stageTable = new Dictionary<Mode, List<string[]>>();

	public static int GetWorldNumber() { return worldNumber; }
	public static void SetWorldNumber(int number) { worldNumber = number; }
	public static int GetStageNumber() { return stageNumber; }
	/// <summary>StageData.stageNumber(チュートリアルが読みます)も同じ番号にします</summary>
	public static void SetStageNumber(int number) { stageNumber = StageData.stageNumber = number; }

	/// <summary>
	/// 現在のモードの星(クリアしたステージ順)
	/// </summary>
	public static List<int> GetStageStars()
	{
		return GetStageStars(worldMode);
	}

	private static List<int> GetStageStars(Mode mode)
	{
		SaveData.StageStarsData data = SaveData.instance.stageStarsData;
		switch (mode)
		{
		case Mode.Difficult: return data.difficult;
		case Mode.Event1: return data.eventStage1;
		case Mode.Saturday_Sunday: return data.saturday_sunday;
		case Mode.Monday: return data.monday;
		case Mode.Tuesday: return data.tuesday;
		case Mode.Wednesday: return data.wednesday;
		case Mode.Thursday: return data.thursday;
		case Mode.Friday: return data.friday;
		// Normal, and any mode without its own case above, lands here, so such a mode would share
		// the normal stars.
		default: return SaveData.instance.data.stageStars;
		}
	}

	public static int GetStageStarsCount()
	{
		return GetStageStars().Count;
	}

	/// <summary>
	/// 現在のモードの星の合計
	/// </summary>
	public static int getStageStarsNum()
	{
		return Sum(GetStageStars());
	}

	/// <summary>
	/// 全モードの星の合計
	/// </summary>
	public static int getStageStarsNumAll()
	{
		int total = 0;
		// Walks every Mode value, so each list that a case above returns is summed.
		foreach (Mode mode in System.Enum.GetValues(typeof(Mode)))
		{
			total += Sum(GetStageStars(mode));
		}
		return total;
	}

	private static int Sum(List<int> stars)
	{
		int total = 0;
		for (int i = 0; i < stars.Count; i++)
		{
			total += stars[i];
		}
		return total;
	}

	/// <summary>
	/// ステージの記録から全モードの星を読み込みます
	/// </summary>
	public static void LoadStageData()
	{
		foreach (Mode mode in System.Enum.GetValues(typeof(Mode)))
		{
			List<int> stars = GetStageStars(mode);
			// The list is cleared first, so stages without a record stay 0. Rows may come in any
			// order: stage 3 on an empty list pads it to [0,0,0] and sets index 2, and a later
			// stage 1 only overwrites index 0. A stage below 1 gives a negative index, which the
			// list throws on.
			stars.Clear();
			foreach (Tbl_Stage row in SaveData.instance.oRMAccess.GetStage((int)mode))
			{
				while (stars.Count < row.stage)
				{
					stars.Add(0);
				}
				stars[row.stage - 1] = row.star;
			}
		}
	}

	/// <summary>
	/// 現在のモードの星を差し替え、ステージの星を保存します
	/// </summary>
	public static void SaveStarData(List<int> stageStars, int stage, int star)
	{
		List<int> stars = GetStageStars();
		// When the caller passes the very list GetStageStars returns, clearing it would empty the
		// source before AddRange copied it, so the copy is skipped.
		if (!ReferenceEquals(stars, stageStars))
		{
			stars.Clear();
			stars.AddRange(stageStars);
		}
		SaveData.instance.StageSave((int)worldMode, stage, star);
	}

	/// <summary>
	/// ステージ表の値(indexは0から)。エンドレスイベントでは、イベントの盤面(幅ごとに行を区切ります)、時間、色の数で、手数の制限はありません
	/// </summary>
	public static string GetStageData(int index, StageData.DataOffset offset)
	{
		if (StageData.EndlessEventFlag)
		{
			switch (offset)
			{
			// Inserts a slash after every EventStageWidth characters that still have something
			// after them: width 3 turns ABCDEFG into ABC/DEF/G, with no trailing slash.
			case StageData.DataOffset.Board: return System.Text.RegularExpressions.Regex.Replace(StageData.endlessEventStageData[1], "(.{" + EventRankingManager.EventStageWidth + "})(?=.)", "$1/");
			case StageData.DataOffset.Time: return EventRankingManager.EventStageTime.ToString();
			case StageData.DataOffset.Color: return EventRankingManager.EventBlockColorTotal.ToString();
			default: return "0";
			}
		}
		// A missing row or column throws.
		return GetTable()[index][(int)offset];
	}

	/// <summary>
	/// 現在のモードのステージ数
	/// </summary>
	public static int GetStageTotal()
	{
		return GetTable().Count;
	}

	private static List<string[]> GetTable()
	{
		List<string[]> table;
		if (stageTable.TryGetValue(worldMode, out table))
		{
			return table;
		}

		table = new List<string[]>();
		// 旧マップイベントは通常マップのステージを遊びます
		TextAsset asset = Resources.Load("Stage/" + (worldMode == Mode.Event1 ? Mode.Normal : worldMode), typeof(TextAsset)) as TextAsset;
		// A missing asset still caches an empty table, so GetStageTotal gives 0 and the load is
		// not retried.
		if (asset != null)
		{
			foreach (string line in asset.text.Split('\n'))
			{
				// Lines split on \n may end in \r; blank lines and lines starting with # are
				// skipped.
				string row = line.TrimEnd('\r');
				if (row.Length > 0 && !row.StartsWith("#"))
				{
					table.Add(row.Split('\t'));
				}
			}
		}
		stageTable[worldMode] = table;
		return table;
	}

	public static string GetStageName()
	{
		// Difficult at stage 12 gives Difficult_12.
		return worldMode + "_" + stageNumber;
	}

	/// <summary>
	/// サーバーでのステージ番号(通常モードはそのまま、他のモードはモード番号×10000を足す)
	/// </summary>
	public static int GetStageNumberAsServer()
	{
		// Difficult (1) at stage 12 gives 10012.
		return (int)worldMode * 10000 + stageNumber;
	}

	/// <summary>
	/// エディタ用の固定デバイスIDで動いている端末をデバッグ端末とします
	/// </summary>
	public static void InitDebugDevice()
	{
		DebugUser = Global.deviceId == ObveZa.MonoBehaviour.WWW.Json.Post.UNITY_DEVICE_ID;
	}
}

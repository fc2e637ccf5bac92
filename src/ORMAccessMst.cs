/*
 * Builds the master level table on first use from the Mst_Level text asset, replacing all rows
 * inside one transaction. It then answers level lookups and sums the diamond rewards above level
 * 99.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleSQL;

/// <summary>
/// マスターDB: 最初の使用時に Resources/Mst_Level を読み込む
/// </summary>
public class ORMAccessMst : MonoBehaviour
{
	public SimpleSQLManager dbManager;

	// Mst_Level.item_type
	public enum ItemType
	{
		Diamond = 1,
	}

	// レベル上限開放 (99 → 100以上) の時に渡すレベルアップ報酬の範囲
	private const int LevelLimit = 99;

	private bool loaded = false;

	private SimpleSQLManager Db
	{
		get
		{
			if (!loaded)
			{
				dbManager.Execute("CREATE TABLE IF NOT EXISTS Mst_Level (id INTEGER PRIMARY KEY, star INTEGER, item_type INTEGER, item_num INTEGER)");
				dbManager.BeginTransaction();
				dbManager.Execute("DELETE FROM Mst_Level");
				// id,star,item_type,item_num (1行目は見出し)
				var lines = Resources.Load<TextAsset>("Mst_Level").text.Split('\n');
				for (int i = 1; i < lines.Length; i++)
				{
					var v = lines[i].Trim().Split(',');
					// Rows with fewer than four fields, such as the empty line after a trailing
					// newline, are skipped; a non-numeric field makes int.Parse throw.
					if (v.Length < 4) continue;
					dbManager.Execute("INSERT INTO Mst_Level (id, star, item_type, item_num) VALUES (?, ?, ?, ?)",
						int.Parse(v[0]), int.Parse(v[1]), int.Parse(v[2]), int.Parse(v[3]));
				}
				dbManager.Commit();
				loaded = true;
			}
			return dbManager;
		}
	}

	public List<Mst_Level> GetMstLevelAll()
	{
		return Db.Query<Mst_Level>("SELECT * FROM Mst_Level ORDER BY star, id");
	}

	public Mst_Level GetMstLevel(int id)
	{
		var list = Db.Query<Mst_Level>("SELECT * FROM Mst_Level WHERE id = ?", id);
		return list.Count > 0 ? list[0] : null;
	}

	// 100 から level までのレベルアップで貰えるダイヤの合計
	public int GetMstLevelLimitDiamond(int level)
	{
		// Sums ids from 100 through level. For example, level 102 adds the item_num of diamond
		// rows 100, 101 and 102, and any level up to 99 returns 0.
		var list = Db.Query<Mst_Level>("SELECT * FROM Mst_Level WHERE id > ? AND id <= ? AND item_type = ?", LevelLimit, level, (int)ItemType.Diamond);
		int num = 0;
		for (int i = 0; i < list.Count; i++)
		{
			num += list[i].item_num;
		}
		return num;
	}
}

/*
 * Wraps the user database. The Db property creates the five tables on first use, and every method
 * goes through it, so no query runs before the tables exist. Integer and string saves are rows
 * keyed by id. Owned cats and furniture are rows matched by category, item_id and state03 as an
 * identity number. Stage stars take one row per game mode and stage, and the score is a single row
 * with Id 0.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleSQL;

/// <summary>
/// ユーザーDB: セーブデータ、所持アイテム(猫・家具)、ステージの星、スコア
/// </summary>
public class ORMAccess : MonoBehaviour
{
	public SimpleSQLManager dbManager;

	// BuyDiamondWindow.Category の Cat 以降と同じ並び
	public enum CategoryType
	{
		/// <summary>
		/// Cat is 1, so the members after it run from 2 to 12 and Max is 13; the category column
		/// stores these integer values.
		/// </summary>
		Cat = 1, Bed, Bowl, Board, Floor, Curtain, Food, Wall, Window, Mat, Dangle, Toy, Max
	}

	// use_flag (サーバーには +1 して送る)
	public enum UseFlagType
	{
		Using = 0,			// 使用中
		/// <summary>
		/// Using and Cage1 both equal 0, so a stored 0 matches either name, and a query for one
		/// also returns rows meant as the other.
		/// </summary>
		Cage1 = 0,			// ケージに置いている
		Normal = 1,			// 所持
		Get = 2,			// サーバー確認済み
		Waiting = -2,		// サーバー確認待ち
		Coupling = -3,		// 交配中
		CouplingEnd = -4,	// 交配終了
	}

	// state01〜05 の列番号
	public enum CatStateId
	{
		/// <summary>
		/// When passed as the column argument to UpdateDataState or AddDataState, 2 selects
		/// state02.
		/// </summary>
		ColumnFoodIntake = 2,
	}

	/// <summary>
	/// This flag belongs to each component instance, so a new instance runs the CREATE TABLE IF NOT
	/// EXISTS statements again; they leave existing tables and rows untouched.
	/// </summary>
	private bool created = false;

	private SimpleSQLManager Db
	{
		get
		{
			if (!created)
			{
				dbManager.Execute("CREATE TABLE IF NOT EXISTS Tbl_Data_Int (Id INTEGER PRIMARY KEY, Data INTEGER)");
				dbManager.Execute("CREATE TABLE IF NOT EXISTS Tbl_Data_Str (Id INTEGER PRIMARY KEY, Data TEXT)");
				dbManager.Execute("CREATE TABLE IF NOT EXISTS Tbl_User_Item (category INTEGER, item_id INTEGER, use_flag INTEGER, state01 INTEGER, state02 INTEGER, state03 INTEGER, state04 INTEGER, state05 INTEGER, name TEXT)");
				dbManager.Execute("CREATE TABLE IF NOT EXISTS Tbl_Stage (game_mode INTEGER, stage INTEGER, star INTEGER, PRIMARY KEY (game_mode, stage))");
				dbManager.Execute("CREATE TABLE IF NOT EXISTS Tbl_Score (Id INTEGER PRIMARY KEY, score INTEGER)");
				created = true;
			}
			return dbManager;
		}
	}

	/* ------------------------- */
	// Data
	/* ------------------------- */
	public List<Tbl_Data_Int> GetDataInt()
	{
		return Db.Query<Tbl_Data_Int>("SELECT * FROM Tbl_Data_Int ORDER BY Id");
	}

	public List<Tbl_Data_Str> GetDataStr()
	{
		return Db.Query<Tbl_Data_Str>("SELECT * FROM Tbl_Data_Str ORDER BY Id");
	}

	public void InsertDataInt2(int id, int data)
	{
		// Id is the primary key, so inserting an Id that already exists fails. Insert each Id once
		// and then use the update methods, which change nothing when the Id is missing.
		Db.Execute("INSERT INTO Tbl_Data_Int (Id, Data) VALUES (?, ?)", id, data);
	}

	public void UpdateDataInt2(int id, int data)
	{
		Db.Execute("UPDATE Tbl_Data_Int SET Data = ? WHERE Id = ?", data, id);
	}

	public void InsertDataStr2(int id, string data)
	{
		Db.Execute("INSERT INTO Tbl_Data_Str (Id, Data) VALUES (?, ?)", id, data);
	}

	public void UpdateDataStr2(int id, string data)
	{
		Db.Execute("UPDATE Tbl_Data_Str SET Data = ? WHERE Id = ?", data, id);
	}

	/* ------------------------- */
	// Item (猫・家具)
	/* ------------------------- */
	public Tbl_User_Item GetDataItemOne(CategoryType category, int itemId, int identityNo)
	{
		// state03 serves as the identity number; only the first matching row is returned, or null
		// when no row matches.
		var list = Db.Query<Tbl_User_Item>("SELECT * FROM Tbl_User_Item WHERE category = ? AND item_id = ? AND state03 = ?", (int)category, itemId, identityNo);
		return list.Count > 0 ? list[0] : null;
	}

	// 指定の use_flag のアイテム番号、なければ -1
	public int GetDataItemOneId(CategoryType category, UseFlagType useFlag)
	{
		var list = Db.Query<Tbl_User_Item>("SELECT * FROM Tbl_User_Item WHERE category = ? AND use_flag = ?", (int)category, (int)useFlag);
		return list.Count > 0 ? list[0].item_id : -1;
	}

	public List<Tbl_User_Item> GetDataItemList(CategoryType category)
	{
		return Db.Query<Tbl_User_Item>("SELECT * FROM Tbl_User_Item WHERE category = ?", (int)category);
	}

	public List<Tbl_User_Item> GetDataItemList(CategoryType category, int itemId)
	{
		return Db.Query<Tbl_User_Item>("SELECT * FROM Tbl_User_Item WHERE category = ? AND item_id = ?", (int)category, itemId);
	}

	// 追加した行数を返す
	public int InsertDataItem(CategoryType category, int itemId, int state01, int state02, int state03, int state04, int state05, UseFlagType useFlag)
	{
		// Tbl_User_Item has no primary key, so repeated inserts with the same category, item_id
		// and state03 create duplicate rows, and later updates change all of them. The name starts
		// as an empty string.
		return Db.Execute("INSERT INTO Tbl_User_Item (category, item_id, use_flag, state01, state02, state03, state04, state05, name) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)",
			(int)category, itemId, (int)useFlag, state01, state02, state03, state04, state05, string.Empty);
	}

	public void UpdateDataItem(CategoryType category, int itemId, int identityNo, UseFlagType useFlag)
	{
		Db.Execute("UPDATE Tbl_User_Item SET use_flag = ? WHERE category = ? AND item_id = ? AND state03 = ?", (int)useFlag, (int)category, itemId, identityNo);
	}

	// 交配の残り時間(state05)
	public void UpdateRestTime(CategoryType category, int itemId, int identityNo, int restTime, UseFlagType useFlag)
	{
		Db.Execute("UPDATE Tbl_User_Item SET state05 = ?, use_flag = ? WHERE category = ? AND item_id = ? AND state03 = ?", restTime, (int)useFlag, (int)category, itemId, identityNo);
	}

	// column: 1〜5 = state01〜state05
	public void UpdateDataState(CategoryType category, int itemId, int identityNo, int column, int value)
	{
		// The column number is joined into the column name, so it must be 1 to 5; for example, 2
		// builds state02.
		Db.Execute("UPDATE Tbl_User_Item SET state0" + column + " = ? WHERE category = ? AND item_id = ? AND state03 = ?", value, (int)category, itemId, identityNo);
	}

	public void AddDataState(CategoryType category, int itemId, int identityNo, int column, int add)
	{
		// The addition happens inside a single UPDATE, so no separate read is needed; column 2
		// with add 1 turns a stored 4 into 5.
		Db.Execute("UPDATE Tbl_User_Item SET state0" + column + " = state0" + column + " + ? WHERE category = ? AND item_id = ? AND state03 = ?", add, (int)category, itemId, identityNo);
	}

	public void UpdateName(CategoryType category, int itemId, int identityNo, string name)
	{
		Db.Execute("UPDATE Tbl_User_Item SET name = ? WHERE category = ? AND item_id = ? AND state03 = ?", name, (int)category, itemId, identityNo);
	}

	public void DeleteUserItem()
	{
		Db.Execute("DELETE FROM Tbl_User_Item");
	}

	/* ------------------------- */
	// Stage
	/* ------------------------- */
	public void UpdateStage(int gameMode, int stage, int star)
	{
		// INSERT OR REPLACE on the game_mode and stage key overwrites the stored star count,
		// whether the new value is higher or lower.
		Db.Execute("INSERT OR REPLACE INTO Tbl_Stage (game_mode, stage, star) VALUES (?, ?, ?)", gameMode, stage, star);
	}

	public List<Tbl_Stage> GetStage(int gameMode)
	{
		return Db.Query<Tbl_Stage>("SELECT * FROM Tbl_Stage WHERE game_mode = ? ORDER BY stage", gameMode);
	}

	public void DeleteStage()
	{
		Db.Execute("DELETE FROM Tbl_Stage");
	}

	public void DeleteStageType(int gameMode)
	{
		Db.Execute("DELETE FROM Tbl_Stage WHERE game_mode = ?", gameMode);
	}

	/* ------------------------- */
	// Score
	/* ------------------------- */
	public void UpdateDataScore(int score)
	{
		// Id is always 0, so the table holds only the last score written.
		Db.Execute("INSERT OR REPLACE INTO Tbl_Score (Id, score) VALUES (0, ?)", score);
	}

	public List<Tbl_Score> GetDataScore()
	{
		return Db.Query<Tbl_Score>("SELECT * FROM Tbl_Score ORDER BY Id");
	}
}

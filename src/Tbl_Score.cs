/*
 * Row type for Tbl_Score; ORMAccess always writes it with Id 0.
 */
using SimpleSQL;

// スコア
public class Tbl_Score
{
	[PrimaryKey]
	public int Id			{ get; set; }
	public int score		{ get; set; }
}

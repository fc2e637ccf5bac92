/*
 * Row type for the Mst_Level master table, keyed by id.
 */
using SimpleSQL;

// レベル: 必要な星の合計と、そのレベルになった時の報酬
public class Mst_Level
{
	[PrimaryKey]
	public int id			{ get; set; }
	public int star			{ get; set; }
	public int item_type	{ get; set; }	// ORMAccessMst.ItemType
	public int item_num		{ get; set; }
}

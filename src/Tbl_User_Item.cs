// 所持している猫と家具 (category = ORMAccess.CategoryType)
public class Tbl_User_Item
{
	public int category		{ get; set; }
	public int item_id		{ get; set; }
	public int use_flag		{ get; set; }	// ORMAccess.UseFlagType
	public int state01		{ get; set; }	// なでた数
	public int state02		{ get; set; }	// 餌を食べた数
	public int state03		{ get; set; }	// 猫整理番号
	public int state04		{ get; set; }	// 大きさ(%)
	public int state05		{ get; set; }	// 交配の残り秒
	public string name		{ get; set; }
}

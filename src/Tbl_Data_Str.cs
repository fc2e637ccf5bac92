/*
 * Row type for Tbl_Data_Str, holding one string value per primary key Id.
 */
using SimpleSQL;

// 文字列セーブデータ (Id = SaveData.tbl_data_str_index)
public class Tbl_Data_Str
{
	[PrimaryKey]
	public int Id			{ get; set; }
	public string Data		{ get; set; }
}

/*
 * Row type for Tbl_Data_Int, holding one integer value per primary key Id.
 */
using SimpleSQL;

// 数値セーブデータ (Id = SaveData.tbl_data_int_index)
public class Tbl_Data_Int
{
	[PrimaryKey]
	public int Id		{ get; set; }
	public int Data		{ get; set; }
}

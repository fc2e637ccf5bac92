// ステージの星 (game_mode: 0 通常, 2 イベント / stage: 1から)
public class Tbl_Stage
{
	public int game_mode	{ get; set; }
	public int stage		{ get; set; }
	public int star			{ get; set; }
}

/// <summary>
/// ステージ表の列と、イベントの状態
/// </summary>
public partial class StageData
{
	/// <summary>
	/// ステージ表(Resources/Stage/モード名)のタブ区切りの列
	/// </summary>
	public enum DataOffset
	{
		TouchTotal,		// 手数(0で制限なし)
		Board,			// 盤面(行を/で区切り、1文字が1マス。BubbleManager.SetCell)
		Time,			// 制限時間(秒、0で制限なし)
		Color,			// 色の数
	}

	/// <summary>最後のステージ番号</summary>
	public static int stageTotal { get { return WorldManager.GetStageTotal(); } }

	/// <summary>エンドレスイベントはステージの記録を更新しません(NotUpdateFlag)</summary>
	public static bool EndlessEventFlag
	{
		get { return endlessEventFlag; }
		set { endlessEventFlag = NotUpdateFlag = value; }
	}

	public static bool OldMapEventFlag
	{
		get { return oldMapEventFlag; }
		set { oldMapEventFlag = value; }
	}
}

/// <summary>
/// チュートリアルのステージ
/// </summary>
public class TutorialStageData
{
}

using UnityEngine;

/// <summary>
/// 盤面のバブル
/// </summary>
public partial class BubbleManager : MonoBehaviour
{
	/// <summary>
	/// レディ画面で選ぶアイテム
	/// </summary>
	public enum Item
	{
		Bomb,
		AllColor,
		SameColor,
		Reflection,
		Max,
	}

	/// <summary>次のステージで使うアイテム</summary>
	public static bool[] itemUseFlag = new bool[(int)Item.Max];

	public static void SetItemUseFlag(int key, bool flag)
	{
		itemUseFlag[key] = flag;
	}
}

using UnityEngine;

/// <summary>
/// 猫のアトラス
/// </summary>
public class CatAtlasList : MonoBehaviour
{
	/// <summary>ショップ用のアトラス</summary>
	public UIAtlas shopAtlas;

	/// <summary>通常のアトラスを持つスプライト</summary>
	public UISprite normalSprite;
}

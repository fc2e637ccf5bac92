using UnityEngine;

/// <summary>
/// Holds one reward entry's labels, icon and item data.
/// </summary>
public class RewardIndex : MonoBehaviour {
	// テキストラベル
	public UILabel getCountLabel;
	public UILabel getRankLabel;
	public UILabel itemNameLabel;

	// サムネイル
	public UISprite icon;

	// アイテムのデータベースID
	public int id;

	// プレゼントの種類 1:LGのみ
	public int presentType;
	public int presentId;
	public int elementVolume;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}

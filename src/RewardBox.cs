/*
 * One recommended-app entry holding its labels and app data. The reward tables are indexed by
 * push_type minus one, and a reward adds diamonds to the save data and saves it.
 */
using UnityEngine;

/// <summary>
/// おすすめアプリ一件。未インストールならマーケットへ、起動済みなら報酬を受け取ります
/// </summary>
public class RewardBox : MonoBehaviour
{
	// 報酬の種類(push_type 1から)ごとの見出し・内容と、もらえるダイヤ
	public static string[] RewardTitle_jp = { "はじめて起動すると" };
	public static string[] RewardTitle_en = { "Start it first time" };
	public static string[] RewardLabel_jp = { "ダイヤ5個" };
	public static string[] RewardLabel_en = { "5 Diamonds" };
	public static int[] RewardDiamond = { 5 };

	public new UILabel name;
	public UILabel description;
	public UILabel install_Data;
	public UILabel rewardTitleLabel;
	public UILabel rewardNumLabel;
	public UILabel buttonTitle;

	public string package_name;
	public string market_URL;
	public int app_id;
	public int push_type;

	public TouchMessage touchMessage;
	public new MeshRenderer renderer;

	/// <summary>
	/// 報酬を渡します
	/// </summary>
	public void RewordSuccess(int push_type, int app_id)
	{
		// Clamping keeps the index in range: with one entry, push_type 0, 1 or 7 all give index 0
		// and 5 diamonds.
		int index = Mathf.Clamp(push_type, 1, RewardDiamond.Length) - 1;
		SaveData.instance.data.diamondPoint += RewardDiamond[index];
		SaveData.instance.Save();
		Debug.Log("RewordSuccess app_id:" + app_id + " diamond:" + RewardDiamond[index]);
	}

	// 未インストール: マーケットを開く
	void GoMarket()
	{
		Application.OpenURL(market_URL);
	}

	// 起動済み: おすすめ画面の確認から受け取り(受け取り済みはサーバーが返しません)
	void GetReword()
	{
		// Disables further clicks and clears the button text before asking ancestors to handle
		// InitNewFlg. Under the default options, InitNewFlg must have a receiver.
		touchMessage.onClickFlag = false;
		buttonTitle.text = string.Empty;
		SendMessageUpwards("InitNewFlg");
	}
}

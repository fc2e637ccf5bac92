/// <summary>
/// ステージ開始時の動画広告ボタン。見終わったら自分で category と itemNum のアイテムを渡します
/// </summary>
public class UnityAdsButtonStage : UnityAdsButtonSend
{
	protected override void Reward()
	{
		BuyDiamondWindow.GetItem(category, 0, itemNum, 0, false);
		base.Reward();
	}
}

/*
 * Shows the owned count of the button's item as x followed by the number, refreshed every frame
 * unless update is false or the lock is shown.
 */
using UnityEngine;

/// <summary>
/// レディ画面のアイテム枠。update の間、持っている数を表示します
/// </summary>
public class StageItem : MonoBehaviour
{
	public UILabel numLabel;
	public UISprite itemSprite;
	public UISprite lockSprite;
	public UISprite checkSprite;
	public BuyDiamondButton buyButton;
	public bool update = true;

	void Update()
	{
		// 鍵の間は空欄のまま
		if (!update || lockSprite.gameObject.activeSelf)
		{
			return;
		}
		numLabel.text = "x" + BuyDiamondButton.GetItemPossession(buyButton.itemType);
	}
}

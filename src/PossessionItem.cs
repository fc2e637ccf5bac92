/*
 * Shows one item type's sprite and owned count, refreshing the count every frame.
 */
using UnityEngine;

public class PossessionItem : MonoBehaviour
{
	public BuyDiamondButton.ItemType itemType;
	public UISprite itemSprite;
	public UILabel possessionLabel;

	void Awake ()
	{

	}

	void Start ()
	{
		// The enum's integer value indexes itemList, so the enum order must match the list order.
		int tItemType = (int)itemType;
		itemSprite.spriteName = BuyDiamondButton.itemList [tItemType].itemSpriteName;
		possessionLabel.text = "x" + BuyDiamondButton.GetItemPossession (itemType);
		gameObject.name = BuyDiamondButton.itemList [tItemType].titleEN;
	}

	void Update ()
	{
		possessionLabel.text = "x" + BuyDiamondButton.GetItemPossession (itemType);
	}
}

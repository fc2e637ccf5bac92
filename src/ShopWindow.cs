/*
 * Lists the shop items of one category by cloning a hidden template row for each matching entry of
 * BuyDiamondButton.itemList, stacked downward. Every row is refreshed each frame, so its state
 * label and clickability follow the level, ownership and server confirmation stored in the save
 * data.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 家具のショップ。タブ(TabItem)で選んだ分類の品を BuyDiamondButton.itemList から並べ、購入ウィンドウで買います
/// </summary>
public class ShopWindow : MonoBehaviour
{
	public BuyDiamondWindow.Category baseCategory = BuyDiamondWindow.Category.Bed;
	public BuyDiamondWindow buyDiamondWindow;

	/// <summary>品の行の元。品ごとに複製して下へ並べます。子にアイコン、名前と状態のラベル</summary>
	public BuyDiamondButton shopItemOriginal;
	public float shopItemSpace = 110f;
	private List<BuyDiamondButton> shopItemList = new List<BuyDiamondButton>();

	void Start()
	{
		CreateShopitemList();
	}

	void Update()
	{
		// サーバーの確認が届くと確認中から所持に変わります
		for (int i = 0; i < shopItemList.Count; i++)
		{
			UpdateShopItem(shopItemList[i]);
		}
	}

	/// <summary>
	/// 選んだ分類の品を並べます
	/// </summary>
	public void CreateShopitemList()
	{
		// Earlier clones are destroyed first so that switching categories never leaves old rows
		// behind; the template itself stays hidden.
		for (int i = 0; i < shopItemList.Count; i++)
		{
			Destroy(shopItemList[i].gameObject);
		}
		shopItemList.Clear();
		shopItemOriginal.gameObject.SetActive(false);

		bool jp = MainManager.instance.GetLanguageIsJapanese(false);
		for (int i = 0; i < BuyDiamondButton.itemList.Count; i++)
		{
			BuyDiamondButton.Item item = BuyDiamondButton.itemList[i];
			if (item.category != baseCategory)
			{
				continue;
			}
			GameObject go = Instantiate(shopItemOriginal.gameObject) as GameObject;
			go.name = item.titleEN;
			go.transform.parent = shopItemOriginal.transform.parent;
			go.transform.localScale = shopItemOriginal.transform.localScale;
			// Each new row goes one spacing below the previous one: with a shopItemSpace of 110,
			// the third match sits 220 units under the template.
			go.transform.localPosition = shopItemOriginal.transform.localPosition + Vector3.down * shopItemSpace * shopItemList.Count;
			go.SetActive(true);

			BuyDiamondButton button = go.GetComponent<BuyDiamondButton>();
			// The itemList index is stored as the item type, and UpdateShopItem uses it to index
			// itemList again, so the two must stay in step.
			button.itemType = (BuyDiamondButton.ItemType)i;
			button.buyDiamondWindow = buyDiamondWindow;
			UISprite icon = go.GetComponentInChildren<UISprite>();
			BuyDiamondButton.SetAtlas(item, icon);
			icon.spriteName = item.itemSpriteName;
			// The first label under the row gets the title and the second gets the state, so the
			// order of the template's labels matters.
			go.GetComponentsInChildren<UILabel>(true)[0].text = jp ? item.titleJP : item.titleEN;
			UpdateShopItem(button);
			shopItemList.Add(button);
		}
	}

	/// <summary>
	/// 品の状態: レベルが足りなければ "Lv.N"、持っていれば所持(サーバーの確認待ちは確認中)、ほかは値段で、買えるのはこれだけ
	/// </summary>
	private void UpdateShopItem(BuyDiamondButton button)
	{
		BuyDiamondButton.Item item = BuyDiamondButton.itemList[(int)button.itemType];
		// Converts the shop category to the database category by its offset from Cat: Cat gives 1,
		// the next category gives 2, and so on.
		ORMAccess.CategoryType type = (ORMAccess.CategoryType)(item.category - BuyDiamondWindow.Category.Cat + 1);
		Tbl_User_Item owned = SaveData.instance.oRMAccess.GetDataItemOne(type, item.addNum, 0);
		bool jp = MainManager.instance.GetLanguageIsJapanese(false);
		bool locked = item.lockLevel > SaveData.instance.data.level;

		UILabel stateLabel = button.GetComponentsInChildren<UILabel>(true)[1];
		if (locked)
		{
			stateLabel.text = "Lv." + item.lockLevel;
		}
		else if (owned != null && owned.use_flag == (int)ORMAccess.UseFlagType.Waiting)
		{
			stateLabel.text = jp ? "確認中" : "Waiting";
		}
		else if (owned != null)
		{
			stateLabel.text = jp ? "所持" : "Owned";
		}
		else
		{
			stateLabel.text = BuyDiamondButton.GetPriceButtonText(button.itemType);
		}
		// Only an item that is unlocked and not owned in any form, including waiting, can be
		// clicked.
		button.onClickFlag = !locked && owned == null;
	}
}

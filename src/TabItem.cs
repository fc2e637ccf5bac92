/*
 * Shop tab: Start names it after its category and shows a stored new badge; Update refreshes its
 * sprite; clicking a different category switches the shop, rebuilds its item list and clears the
 * badge once.
 */
using UnityEngine;

public class TabItem : MonoBehaviour
{
	public ShopWindow shopWindow;
	public BuyDiamondWindow.Category category;
	public UISprite tabSprite;
	public UISprite newSprite;
	
	public bool newFlag;
	
	void Awake()
	{
	}
	
	void Start()
	{
		name = category.ToString();

		newFlag = BuyDiamondWindow.GetTabIsNew(category);
		newSprite.gameObject.SetActive(newFlag);
	}
	
	void Update()
	{
		BuyDiamondWindow.SetTabSprite(tabSprite, category);
	}
	
	void OnClick()
	{
		if(shopWindow.baseCategory != category)
		{
			shopWindow.baseCategory = category;
			shopWindow.CreateShopitemList();

			if(newFlag == true)
			{
				newFlag = false;
				newSprite.gameObject.SetActive(newFlag);
				BuyDiamondWindow.UpdateTabKeyValue(category);
			}
		}
	}
}

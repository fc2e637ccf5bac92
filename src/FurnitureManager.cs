/*
 * Shows one furniture item's sprite: Start fetches the stored item id for itemType under the Cage1
 * flag and passes it to ChangeSprite.
 */
using UnityEngine;
using Cross;

public class FurnitureManager : MonoBehaviour
{

    public StationaryMove stationaryMove;
    public UISprite itemSprite;

    public ORMAccess.CategoryType itemType = ORMAccess.CategoryType.Max;
    public bool always = false;
    private int itemNo = 1;

    void Awake()
    {
    }
	void Start () {
        this.itemNo = SaveData.instance.oRMAccess.GetDataItemOneId( itemType, ORMAccess.UseFlagType.Cage1 );
		ChangeSprite( this.itemNo );
	}	
    void Update()
    {
    }
    public void ChangeSprite(int itemNo)
    {
        // With always set, ids of 0 or below become 1, so the sprite stays visible.
        if (this.always && itemNo <= 0)
        {
            itemNo = 1;
        }
        this.itemNo = itemNo;
        itemSprite.gameObject.SetActive( itemNo != -1 );
        // itemType maps to a shop category by (itemType - 1) + Cat. For example, itemType 2 gives
        // Cat + 1.
        itemSprite.spriteName = BuyDiamondWindow.GetItemSpriteName( (BuyDiamondWindow.Category)( ( (int)this.itemType - 1 ) + (int)BuyDiamondWindow.Category.Cat ), itemNo );
        itemSprite.MakePixelPerfect();
    }
}

/// <summary>
/// アイテムの記録(BuyDiamondWindow.SendUserItemsData)の最初の値の種類
/// </summary>
public enum Param1Type
{
	Item,
}

/*
 * Shows a confirm-and-pay window for items priced in diamonds, and holds static helpers for the
 * item categories. A caller fills the hidden title, text, price and buySccessMethodList fields and
 * then calls Open. BuyStart closes the window and then either opens diamondShopWindow when the
 * balance is short, or deducts the price and runs each callback in order; one of these callbacks
 * can be OpenBuySuccessWindow. The static side maps Category values to sprite names, server key
 * prefixes and counts, and grants items into SaveData through GetItem. It also tracks a per-tab
 * "new" state in PlayerPrefs against BuyDiamondButton.itemList.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// ダイヤで買う共通の購入ウィンドウと、アイテムの分類
/// </summary>
public class BuyDiamondWindow : MonoBehaviour
{
	/// <summary>
	/// アイテムの分類。Cat から Toy までは ORMAccess.CategoryType と同じ並び
	/// </summary>
	public enum Category
	{
		None = 0,
		ContinueTicket,
		LifeUp,
		StarBubble,
		Reflection,
		LifeLimitPlus,
		BombBubble,
		AllColorBubble,
		SameColorBubble,
		StageUnlock,
		DifficultStageUnlock,
		EventContinueTicket,
		AdsContinueTicket,
		CatCapacity,
		BabyCatCapacity,
		CouplingShortening,
		Continues,
		AdsContinues,
		Body,
		Face,
		Foot,
		Tail,

		/// <summary>
		/// Cat to Toy form one unbroken block starting at 41. GetItem converts with category - Cat
		/// + 1, so Cat becomes CategoryType 1 and Toy becomes 12. itemNumList and itemPostList are
		/// indexed by offsets into this block, so new values must go after Toy and both arrays must
		/// grow with them.
		/// </summary>
		Cat = 41,
		Bed,
		Bowl,
		Board,
		Floor,
		Curtain,
		Food,
		Wall,
		Window,
		Mat,
		Dangle,
		Toy,
	}

	/// <summary>
	/// ダイヤで買う品の番号(BuyDiamondButton.ItemType と同じ値)
	/// </summary>
	public enum DiamondItemList
	{
		SCLockLongUnlockType = BuyDiamondButton.ItemType.StagePlayUnlock,
	}

	public MessageWindow window;
	public UISprite itemSprite;
	public UILabel titleLabel;
	public UILabel textLabel;
	public UILabel priseLabel;
	public GameObject facebookButton;

	/// <summary>ダイヤが足りない時に開くダイヤショップ</summary>
	public MessageWindow diamondShopWindow;

	/// <summary>購入完了のウィンドウ</summary>
	public MessageWindow buySuccessWindow;

	[HideInInspector] public int itemNo;
	[HideInInspector] public List<Cross.CallMethod> buySccessMethodList = new List<Cross.CallMethod>();
	[HideInInspector] public string titleJp;
	[HideInInspector] public string titleEn;
	[HideInInspector] public string textJp;
	[HideInInspector] public string textEn;
	[HideInInspector] public int itemPrise;
	[HideInInspector] public bool directFlag;
	[HideInInspector] public bool faceBookFlag;

	/// <summary>
	/// 購入の確認を開きます
	/// </summary>
	public void Open()
	{
		bool jp = MainManager.instance.GetLanguageIsJapanese(false);
		titleLabel.text = jp ? titleJp : titleEn;
		textLabel.text = jp ? textJp : textEn;
		priseLabel.text = itemPrise.ToString();
		facebookButton.SetActive(!faceBookFlag);
		window.openFlag = true;
	}

	/// <summary>
	/// ダイヤが足りれば値段を引いて購入完了のメソッドを呼び、足りなければダイヤショップを開きます
	/// </summary>
	public void BuyStart()
	{
		// The window is closed first so the confirm dialog is gone on both paths, whether the
		// purchase goes to the shop or succeeds.
		Close();
		// Example: with 10 diamonds and a price of 12 the shop opens and nothing is deducted. With
		// a price of 10 the balance drops to 0 and the callbacks run.
		if (SaveData.instance.data.diamondPoint < itemPrise)
		{
			diamondShopWindow.openFlag = true;
			return;
		}
		SaveData.instance.data.diamondPoint -= itemPrise;
		// Callbacks run in list order only after the deduction, and null entries are skipped.
		// Nothing in this method saves the new balance.
		for (int i = 0; i < buySccessMethodList.Count; i++)
		{
			if (buySccessMethodList[i] != null)
			{
				buySccessMethodList[i].Call();
			}
		}
	}

	public void Close()
	{
		window.openFlag = false;
	}

	/// <summary>
	/// 購入完了を知らせます(ボタンの購入完了リストから呼ばれます)
	/// </summary>
	public void OpenBuySuccessWindow()
	{
		// The item's own title is put into the sentence. In English a title "Bed" gives "You got
		// Bed!".
		buySuccessWindow.text = MainManager.instance.GetLanguageIsJapanese(false) ? titleJp + "を手に入れた！" : "You got " + titleEn + "!";
		buySuccessWindow.openFlag = true;
	}

	private const string TabKey = "ShopTabItemNum_";

	/// <summary>
	/// 分類のうち、いまのレベルで買える品の数
	/// </summary>
	private static int GetOpenItemNum(Category category)
	{
		int num = 0;
		for (int i = 0; i < BuyDiamondButton.itemList.Count; i++)
		{
			// An item counts once its category matches and the player's level has reached its
			// lockLevel. For example, lockLevel 5 counts from level 5 onward.
			if (BuyDiamondButton.itemList[i].category == category && BuyDiamondButton.itemList[i].lockLevel <= SaveData.instance.data.level)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// 前にタブを開いた時より買える品が増えていれば NEW
	/// </summary>
	public static bool GetTabIsNew(Category category)
	{
		// The stored count defaults to 0, so any unlocked item makes a never-opened tab new.
		// Example: Bed is keyed "ShopTabItemNum_42"; stored 3 and now 4 open gives true, and after
		// UpdateTabKeyValue stores 4 it gives false.
		return GetOpenItemNum(category) > PlayerPrefs.GetInt(TabKey + (int)category, 0);
	}

	/// <summary>
	/// タブを開いた時の買える品の数を覚えます
	/// </summary>
	public static void UpdateTabKeyValue(Category category)
	{
		PlayerPrefs.SetInt(TabKey + (int)category, GetOpenItemNum(category));
	}

	/// <summary>
	/// タブの絵(ボタンの言語で切り替え)。例: "tab_bed"、"tab_bed_jp"
	/// </summary>
	public static void SetTabSprite(UISprite sprite, Category category)
	{
		// The enum name is lowercased, so Category.Bed gives "tab_bed", or "tab_bed_jp" when the
		// check returns true.
		sprite.spriteName = "tab_" + category.ToString().ToLower() + (MainManager.instance.GetLanguageIsJapanese(true) ? "_jp" : "");
	}

	/// <summary>
	/// アイテムの記録をサーバーに送ります
	/// </summary>
	public static void SendUserItemsData(int itemCategory, int itemId, int coinType, int coinUsage, int coinBefore, int coinAfter, int state01, int state02, int state03)
	{
		// Every int is sent as its decimal string, paired with its Post key. The request starts at
		// once and no result callback is attached.
		JsonManager.Create(URL.InsertUserItems,
			Post.DeviceID, Global.deviceId,
			Post.ItemCategory, itemCategory.ToString(),
			Post.ItemId, itemId.ToString(),
			Post.CoinType, coinType.ToString(),
			Post.CoinUsage, coinUsage.ToString(),
			Post.CoinBefore, coinBefore.ToString(),
			Post.CoinAfter, coinAfter.ToString(),
			Post.UserState1, state01.ToString(),
			Post.UserState2, state02.ToString(),
			Post.UserState3, state03.ToString(),
			Post.AppVerStr, Post.AppVer).Start();
	}

	/// <summary>
	/// アイテムを渡します。猫と家具はサーバーの確認待ちで加え、saveFlag なら保存します
	/// </summary>
	public static void GetItem(Category category, int itemId, int itemNum, int scale, bool saveFlag)
	{
		SaveData.Data data = SaveData.instance.data;
		switch (category)
		{
		// Consumable counters are raised by itemNum, and no upper limit is applied here.
		case Category.ContinueTicket: data.continuePoint += itemNum; break;
		case Category.LifeUp: data.chancePoint += itemNum; break;
		case Category.StarBubble: data.starBubblePoint += itemNum; break;
		case Category.Reflection: data.reflectionPoint += itemNum; break;
		// LifeLimitPlus raises both the limit (addChance) and the current chancePoint by the same
		// amount.
		case Category.LifeLimitPlus: data.addChance += itemNum; data.chancePoint += itemNum; break;
		case Category.BombBubble: data.bombBubblePoint += itemNum; break;
		case Category.AllColorBubble: data.allColorBubblePoint += itemNum; break;
		case Category.SameColorBubble: data.sameColorBubblePoint += itemNum; break;
		case Category.EventContinueTicket: data.eventContinueTicket += itemNum; break;
		case Category.CatCapacity: data.catCapacityCurrent += itemNum; break;
		case Category.BabyCatCapacity: data.babyCatCapacityCurrent += itemNum; break;
		// A category with no case of its own and outside Cat..Toy, such as StageUnlock or Body,
		// changes nothing; only the optional save still happens.
		default:
			if (IsCatOrFurniture(category))
			{
				ORMAccess.CategoryType type = (ORMAccess.CategoryType)(category - Category.Cat + 1);
				// Each copy gets a consecutive identity number. Example: with itemNum 2 and a base
				// identityNo of 5, rows 5 and 6 are inserted as Waiting, and each one is also
				// reported through SendGetCatData.
				int identityNo = MainManager.instance.GetIdentityNo(type, itemId);
				for (int i = 0; i < itemNum; i++)
				{
					SaveData.instance.oRMAccess.InsertDataItem(type, itemId, 0, 0, identityNo + i, scale, 0, ORMAccess.UseFlagType.Waiting);
					SaveData.instance.SendGetCatData(itemId, identityNo + i, scale, type);
				}
			}
			break;
		}
		if (saveFlag)
		{
			SaveData.instance.Save();
		}
	}

	/// <summary>
	/// スプライトをアイテムの絵にして、その名前を返します
	/// </summary>
	public static string SetSpriteName(UISprite sprite, Category category, int itemId)
	{
		// The name is read back from the sprite after assignment, so the caller gets exactly what
		// was set, including an empty string when nothing matched.
		sprite.spriteName = GetItemSpriteName(category, itemId);
		return sprite.spriteName;
	}

	/// <summary>
	/// 絵のないアイテム(このバージョンで扱えない分類)の表示
	/// </summary>
	public static void NotSupport(UISprite icon, UILabel nameLabel)
	{
		// The icon is hidden rather than left with an unknown sprite, and the label text follows
		// the language setting.
		icon.gameObject.SetActive(false);
		nameLabel.text = MainManager.instance.GetLanguageIsJapanese(false) ? "未対応のアイテム" : "Unsupported item";
	}

	/// <summary>猫と家具の種類の数(Cat から Toy の順)。家具は BuyDiamondButton.itemList の数、Curtain と Food は最初から持つ1つ</summary>
	private static readonly int[] itemNumList = { 3, 5, 5, 5, 5, 1, 1, 5, 5, 5, 4, 4 };

	/// <summary>サーバーに送るキーの頭(Bed から Toy の順)</summary>
	private static readonly string[] itemPostList = { "h", "b", "t", "f", "ct", "fd", "w", "wd", "m", "d", "to" };

	private static bool IsCatOrFurniture(Category category)
	{
		return category >= Category.Cat && category <= Category.Toy;
	}

	/// <summary>
	/// 猫と家具の種類の数(他の分類は0)
	/// </summary>
	public static int GetItemNum(Category category)
	{
		// The index is the offset from Cat. For example, Bowl (43) reads itemNumList[2], which is
		// 5; categories outside the block get 0 without touching the array.
		return IsCatOrFurniture(category) ? itemNumList[category - Category.Cat] : 0;
	}

	/// <summary>
	/// 家具の状態を送るキーの頭
	/// </summary>
	public static string GetItemPost(Category category)
	{
		// The strict > Cat means Cat itself gets an empty string. Bed maps to index 0 and Toy to
		// 10, matching the 11 entries.
		return category > Category.Cat && category <= Category.Toy ? itemPostList[category - Category.Bed] : string.Empty;
	}

	/// <summary>
	/// アイテムのスプライト名。例: 猫1 は "cat1_1"、ベッド2 は "bed_2"、ほかは BuyDiamondButton.itemList の絵で、なければ空
	/// </summary>
	public static string GetItemSpriteName(Category category, int itemNo)
	{
		if (category == Category.Cat)
		{
			// Example: cat 3 gives "cat3_1". For furniture, Bed 2 gives "bed_2" from the
			// lowercased enum name.
			return "cat" + itemNo + "_1";
		}
		if (IsCatOrFurniture(category))
		{
			return category.ToString().ToLower() + "_" + itemNo;
		}
		// For any other category the first itemList entry with that category supplies the sprite.
		for (int i = 0; i < BuyDiamondButton.itemList.Count; i++)
		{
			if (BuyDiamondButton.itemList[i].category == category)
			{
				return BuyDiamondButton.itemList[i].itemSpriteName;
			}
		}
		return string.Empty;
	}
}

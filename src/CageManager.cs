/*
 * Builds the cat room from saved data. CheckCatDisp destroys the current cat clones, clones
 * catBase once for each cat whose use_flag is Using or above, lays them out in rows of three, and
 * then dresses them through InitAccessory. Start runs that layout, shows the stroke count, and
 * opens the cat help on the first visit; Update then waits for HelpFlag to turn true and opens the
 * name input once. Other room scripts use the Check methods to ask whether the floor or furniture
 * is held or any room window is open.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 猫部屋(Cage シーン)。セーブの猫を床に並べ、家具、ウィンドウ、なでた数、アクセサリーを受け持ちます。
/// 床のコライダーへのタッチ(TouchEventCamera から)で、何もない所をつかんでいるかを覚えます。
/// 初めての訪問では猫の説明を開き、読み終えたら名前を聞きます
/// </summary>
public class CageManager : MonoBehaviour
{
	/// <summary>猫のチュートリアル(最初の訪問でなでる)を終えた</summary>
	public static bool CatTutorialFlag
	{
		// Zero strokes means the tutorial is unfinished, and any stroke at all counts as done.
		get { return SaveData.instance.data.strokeNum > 0; }
	}

	/// <summary>部屋にいる猫の数</summary>
	public static int catNum
	{
		get
		{
			int num = 0;
			foreach (Tbl_User_Item item in SaveData.instance.tbl_user_catList)
			{
				// Use states ordered below Using are left out of the count, so those cats are not
				// in the room.
				if (item.use_flag >= (int)ORMAccess.UseFlagType.Using)
				{
					num++;
				}
			}
			return num;
		}
	}

	/// <summary>猫の元(複製して並べます)</summary>
	public CatManager catBase;
	public FoodBowl bowl;
	public FurnitureManager bed;
	public FurnitureManager board;
	public DangleToy dangleToy;
	public HelpManager catHelpManager;
	public MessageWindow menuWindow;
	public MessageWindow catOverWindow;
	public UILabel strokeNumLabel;
	public CatSelectWindow catSelectWindow;
	public NameInputWindow nameInputWindow;
	public NameInputWindow catNameInputWindow;
	/// <summary>アクセサリーの数を増やす購入ボタン</summary>
	public BuyDiamondButton catCapacityButton;

	[HideInInspector] public List<CatManager> catList = new List<CatManager>();

	/// <summary>
	/// Set and cleared by the touch-down and touch-up callbacks, and read by
	/// CheckEmptyCollisionCatch.
	/// </summary>
	private bool emptyCatch;
	/// <summary>
	/// True while the first-visit help is open and the name input is still owed.
	/// </summary>
	private bool helpWait;

	/// <summary>
	/// 部屋に置く猫(交配中・サーバー確認待ちでない猫)
	/// </summary>
	public static List<Tbl_User_Item> GetCageCats(int collectType)
	{
		List<Tbl_User_Item> cats = new List<Tbl_User_Item>();
		foreach (Tbl_User_Item item in SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat))
		{
			if (item.use_flag >= (int)ORMAccess.UseFlagType.Using)
			{
				cats.Add(item);
			}
		}
		return cats;
	}

	void Start()
	{
		// The template is hidden so that only its clones appear in the room.
		catBase.gameObject.SetActive(false);
		CheckCatDisp();
		PlayStrokeNum();
		// 初めての訪問は説明から
		helpWait = !catHelpManager.HelpFlag;
		if (helpWait)
		{
			catHelpManager.OpenHelp();
		}
	}

	void Update()
	{
		// 説明を読み終えたら名前を聞きます
		if (helpWait && catHelpManager.HelpFlag)
		{
			// Cleared before opening so the name input is started only once.
			helpWait = false;
			nameInputWindow.Start();
		}
	}

	/// <summary>
	/// 部屋の猫をセーブに合わせて並べ直します(にゃんこ選択を閉じた時にも)
	/// </summary>
	public void CheckCatDisp()
	{
		for (int i = 0; i < catList.Count; i++)
		{
			// Clones from any earlier layout are destroyed so that repeated calls don't pile up
			// cats.
			Destroy(catList[i].gameObject);
		}
		catList.Clear();
		List<Tbl_User_Item> cats = GetCageCats(0);
		for (int i = 0; i < cats.Count; i++)
		{
			CatManager cat = Instantiate(catBase) as CatManager;
			cat.transform.parent = catBase.transform.parent;
			cat.transform.localScale = catBase.transform.localScale;
			// Three columns 120 apart, centred on the template, with rows 100 lower each. Example:
			// i = 4 gives column 4 % 3 - 1 = 0 and row 1, so the offset is (0, -100).
			cat.transform.localPosition = catBase.transform.localPosition + new Vector3((i % 3 - 1) * 120f, -(i / 3) * 100f, 0f);
			cat.name = "Cat_" + cats[i].item_id + "_" + cats[i].state03;
			cat.catNo = cats[i].item_id;
			cat.identityNo = cats[i].state03;
			// state04 is a size in percent, so 80 gives a scale of 0.8. A value of 0 or below
			// leaves the clone's default scale.
			if (cats[i].state04 > 0)
			{
				cat.Scale = cats[i].state04 / 100f;
			}
			cat.gameObject.SetActive(true);
			catList.Add(cat);
		}
		InitAccessory();
	}

	void TouchEventDown()
	{
		emptyCatch = true;
	}

	void TouchEventUp()
	{
		emptyCatch = false;
	}

	/// <summary>
	/// 何もない所(床)をつかんでいる
	/// </summary>
	public bool CheckEmptyCollisionCatch()
	{
		// Also requires a live touch, so a flag left set without any finger down still reads
		// false.
		return emptyCatch && Input.touchCount > 0;
	}

	/// <summary>
	/// 家具をつかんでいる
	/// </summary>
	public bool CheckItemCatch()
	{
		return bed.stationaryMove.catchFlag || board.stationaryMove.catchFlag;
	}

	/// <summary>
	/// 部屋のウィンドウが開いている
	/// </summary>
	public bool CheckWindowOpen()
	{
		return menuWindow.openFlag || catOverWindow.openFlag || catSelectWindow.catSelectWindow.openFlag
			|| nameInputWindow.window.openFlag || catNameInputWindow.window.openFlag;
	}

	/// <summary>
	/// にゃんこ選択のアイコンを長押し: その猫の名前入力を開きます
	/// </summary>
	public void OpenCatStatusWindow(int catNo, int identityNo, float scale)
	{
		Tbl_User_Item item = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, catNo, identityNo);
		if (item == null)
		{
			return;
		}
		catSelectWindow.SetDesLabel();
		catNameInputWindow.OpenCatName(item.name, catNo, identityNo);
	}

	/// <summary>
	/// 猫に触れたので、つかんでいる家具を放します
	/// </summary>
	public void InitStationaryNotCat()
	{
		bed.stationaryMove.catchFlag = false;
		board.stationaryMove.catchFlag = false;
	}

	/// <summary>
	/// なでた数を表示します
	/// </summary>
	public void PlayStrokeNum()
	{
		strokeNumLabel.text = SaveData.instance.data.strokeNum.ToString();
	}

	public void OpenCatOverWindow(string text)
	{
		catOverWindow.text = text;
		catOverWindow.openFlag = true;
	}

	/// <summary>
	/// アクセサリーがいっぱい: 次の段の数を増やす購入を開き、最大ならお知らせします
	/// </summary>
	public void OpenCatMaxUp()
	{
		int capacity = SaveData.instance.data.catCapacityCurrent;
		if (capacity >= SaveData.catCapacityMax)
		{
			OpenCatOverWindow(!MainManager.instance.GetLanguageIsJapanese(false) ? "Accessory is full!" : "アクセサリーがいっぱいです。\nこれ以上拡張出来ません。");
			return;
		}
		// Picks the next capacity purchase from the current capacity. Capacity 1 opens
		// CatCapacity2, capacity 2 opens the item after it, and so on.
		catCapacityButton.itemType = BuyDiamondButton.ItemType.CatCapacity2 + (capacity - 1);
		catCapacityButton.OpenBuyWindow();
	}

	/// <summary>
	/// 着けているアクセサリーを部屋の猫に着せます
	/// </summary>
	public void InitAccessory()
	{
		SaveData.Data data = SaveData.instance.data;
		for (int i = 0; i < catList.Count; i++)
		{
			// Passing true includes inactive children, so sprites that are currently hidden are
			// dressed too.
			foreach (UISprite sprite in catList[i].GetComponentsInChildren<UISprite>(true))
			{
				if (sprite.name == "a_body")
				{
					// A value of 0 means nothing is worn and the sprite falls back to a default.
					// Example: a_body 3 gives "a_body_3_5".
					sprite.spriteName = data.a_body > 0 ? "a_body_" + data.a_body + "_5" : "a_all";
				}
				else if (sprite.name == "a_face")
				{
					sprite.spriteName = data.a_face > 0 ? "a_face_" + data.a_face + "_2" : "a_all";
				}
				else if (sprite.name == "a_face2")
				{
					sprite.spriteName = data.a_face > 0 ? "a_face_" + data.a_face + "_5" : "a_all";
				}
				else if (sprite.name.StartsWith("a_foot"))
				{
					sprite.spriteName = data.a_foot > 0 ? "a_foot_" + data.a_foot + "_1" : "cat_foot_1";
				}
				else if (sprite.name == "a_tail")
				{
					sprite.spriteName = data.a_tail > 0 ? "a_tail_" + data.a_tail : "cat_tail";
				}
			}
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 猫部屋(Cage シーン)。セーブの猫を床に並べ、家具、ウィンドウ、なでた数を受け持ちます。
/// 床のコライダーへのタッチ(TouchEventCamera から)で、何もない所をつかんでいるかを覚えます
/// </summary>
public class CageManager : MonoBehaviour
{
	/// <summary>猫のチュートリアル(最初の訪問でなでる)を終えた</summary>
	public static bool CatTutorialFlag;

	/// <summary>部屋にいる猫の数</summary>
	public static int catNum;

	/// <summary>猫の元(複製して並べます)</summary>
	public CatManager catBase;
	public FoodBowl bowl;
	public FurnitureManager bed;
	public FurnitureManager board;
	public DangleToy dangleToy;
	public HelpManager catHelpManager;
	public MessageWindow menuWindow;
	public MessageWindow catOverWindow;
	public MessageWindow catStatusWindow;
	public UILabel strokeNumLabel;

	[HideInInspector] public List<CatManager> catList = new List<CatManager>();

	private bool emptyCatch;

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
		catBase.gameObject.SetActive(false);
		List<Tbl_User_Item> cats = GetCageCats(0);
		for (int i = 0; i < cats.Count; i++)
		{
			CatManager cat = Instantiate(catBase) as CatManager;
			cat.transform.parent = catBase.transform.parent;
			cat.transform.localScale = catBase.transform.localScale;
			cat.transform.localPosition = catBase.transform.localPosition + new Vector3((i % 3 - 1) * 120f, -(i / 3) * 100f, 0f);
			cat.name = "Cat_" + cats[i].item_id + "_" + cats[i].state03;
			cat.catNo = cats[i].item_id;
			cat.identityNo = cats[i].state03;
			if (cats[i].state04 > 0)
			{
				cat.Scale = cats[i].state04 / 100f;
			}
			cat.gameObject.SetActive(true);
			catList.Add(cat);
		}
		catNum = catList.Count;
		PlayStrokeNum();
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
		return emptyCatch;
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
		return menuWindow.openFlag || catOverWindow.openFlag || catStatusWindow.openFlag;
	}

	/// <summary>
	/// 猫のステータス(名前、なでた数、食べた数、大きさ)を開きます
	/// </summary>
	public void OpenCatStatusWindow(int catNo, int identityNo, float scale)
	{
		Tbl_User_Item item = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, catNo, identityNo);
		if (item == null)
		{
			return;
		}
		bool jp = MainManager.instance.GetLanguageIsJapanese(false);
		catStatusWindow.text = (string.IsNullOrEmpty(item.name) ? "" : item.name + "\n")
			+ (jp ? "なでた数 " : "Strokes ") + item.state01 + "\n"
			+ (jp ? "食べた数 " : "Meals ") + item.state02 + "\n"
			+ (jp ? "大きさ " : "Size ") + (int)(scale * 100) + "%";
		catStatusWindow.openFlag = true;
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
}

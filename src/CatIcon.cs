/*
 * One cat's entry in the cat-select list. Create is called on a hidden template icon and returns a
 * clone filled from a saved cat row, with sprites set for the waiting, in-cage and kitten states.
 * While mixing is on (couplingFlag), a click toggles this icon in or out of CatSelectWindow's
 * two-slot couplingCatList and shows the heart only while it holds a slot. Every frame the heart
 * scales with the window's shared heartScale, so all hearts beat together.
 */
using UnityEngine;

/// <summary>
/// にゃんこ選択の一匹分のアイコン。ミックス中はタップで親に選び、もう一度で外します。
/// 長押し(CatManager)で名前入力が開きます
/// </summary>
public class CatIcon : MonoBehaviour
{
	public CatSelectWindow catSelectWindow;
	public CatManager catManager;
	public UISprite iconSprite;
	public UISprite checkSprite;
	public UISprite lockSprite;
	public UISprite heartSprite;
	public UISprite babySprite;
	public UILabel nameLabel;

	/// <summary>ORMAccess.UseFlagType</summary>
	[HideInInspector] public int useFlag;

	private Vector3 heartDefaultScale;

	/// <summary>
	/// この元を複製して、持っている猫一匹のアイコンを作ります
	/// </summary>
	public CatIcon Create(Tbl_User_Item cat, Vector3 pos)
	{
		// The clone keeps the template's parent and scale, so icons placed by pos line up in the
		// same list.
		CatIcon icon = Instantiate(this) as CatIcon;
		icon.transform.parent = transform.parent;
		icon.transform.localScale = transform.localScale;
		icon.transform.localPosition = pos;
		icon.name = "CatIcon_" + cat.item_id + "_" + cat.state03;
		icon.useFlag = cat.use_flag;
		icon.nameLabel.text = cat.name;
		icon.catManager.catNo = cat.item_id;
		icon.catManager.identityNo = cat.state03;
		// state04 is a percent size, and 0 or below means full size. A value from 1 to 99 also
		// shows the baby mark.
		icon.catManager.scale = cat.state04 > 0 ? cat.state04 / 100f : 1f;
		BuyDiamondWindow.SetSpriteName(icon.iconSprite, BuyDiamondWindow.Category.Cat, cat.item_id);
		// サーバー確認待ちは灰色、ケージにいる猫にはチェック
		icon.iconSprite.color = cat.use_flag == (int)ORMAccess.UseFlagType.Waiting ? Color.gray : Color.white;
		icon.lockSprite.gameObject.SetActive(cat.use_flag == (int)ORMAccess.UseFlagType.Waiting);
		icon.checkSprite.gameObject.SetActive(cat.use_flag >= (int)ORMAccess.UseFlagType.Using);
		icon.heartSprite.gameObject.SetActive(false);
		icon.babySprite.gameObject.SetActive(cat.state04 > 0 && cat.state04 < 100);
		return icon;
	}

	void Start()
	{
		heartDefaultScale = heartSprite.transform.localScale;
	}

	void Update()
	{
		// ハートは CatSelectWindow の拍動(0を中心に揺れる値)で脈打ちます
		heartSprite.transform.localScale = Vector3.Scale(heartDefaultScale, Vector3.one + catSelectWindow.heartScale);
	}

	void OnClick()
	{
		if (!catSelectWindow.couplingFlag)
		{
			return;
		}
		// Clicking an icon that already fills a slot takes it out again.
		if (catSelectWindow.couplingCatList[0] == this || catSelectWindow.couplingCatList[1] == this)
		{
			catSelectWindow.RemoveCouplingCatArray(this);
		}
		else if (useFlag >= (int)ORMAccess.UseFlagType.Using)
		{
			// 交配中・確認待ちの猫は選べません
			catSelectWindow.AddCouplingCatArray(this);
		}
		// The heart is set after the change, so it matches the slot state that results.
		heartSprite.gameObject.SetActive(catSelectWindow.couplingCatList[0] == this || catSelectWindow.couplingCatList[1] == this);
	}
}

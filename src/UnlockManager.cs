/*
 * Fills and opens one shared unlock window for stage rewards, new cats and achievements.
 * CheckUnlockItem chooses content by the current stage number in normal mode; item stages add a
 * saved point, set that item as the default selection and save. UnlockCat shows the stroke button
 * and shifts OK left, while CheckUnlockItem and UnlockAchieve hide it and return OK to okPosition
 * from Awake. Texts follow the language setting.
 */
using UnityEngine;

public class UnlockManager : MonoBehaviour
{
	private Vector3 vecTemp;
	public MessageWindow unlockWindow;
	public UISprite unlockTitleSprite;
	public UISprite unlockItemSprite;
	public UILabel unlockItemName;
	public UILabel unlockPowerText;
	
	public GameObject okButton;
	public GameObject strokeButton;
	private Vector3 okPosition;

	void Awake()
	{
		// Captured once before any shift; every reset and UnlockCat's offset use it, so repeated
		// cat unlocks leave OK at okPosition minus 94 in x rather than drifting.
		okPosition = okButton.transform.localPosition;
	}

	void Start()
	{

	}
	
	void Update()
	{
		
	}
	
	public void OpenUnlockWindow(string unlockItemSpriteName, string unlockItemItemName, string unlockPowerText)
	{
		// An empty name keeps the current sprite, which UnlockCat relies on after
		// ChangeUnlockItemSpriteAtlas has set it.
		if(unlockItemSpriteName != string.Empty)
			unlockItemSprite.spriteName = unlockItemSpriteName;

		unlockItemName.text = unlockItemItemName;
		this.unlockPowerText.text = unlockPowerText;

		if(unlockWindow.openFlag)
		{
			unlockWindow.gameObject.SetActive(false);
		}
		unlockWindow.Open();
	}
	
	private void ChangeUnlockItemSpriteAtlas(int catNo)
	{
		// The Cat category picks the sprite by catNo; the return value is not used here.
		BuyDiamondWindow.SetSpriteName(unlockItemSprite, BuyDiamondWindow.Category.Cat, catNo);
		vecTemp = unlockItemSprite.transform.localPosition;
		vecTemp.z = -500;
		unlockItemSprite.transform.localPosition = vecTemp;;
	}

	public void CheckUnlockItem()
	{
		if(WorldManager.worldMode != WorldManager.Mode.Normal)
		{
			return;
		}
		
		int stageNumber = WorldManager.GetStageNumber();
		
		string title = string.Empty;
		string text = string.Empty;
		// The stroke button and the moved OK belong to the cat window only.
		strokeButton.SetActive(false);
		okButton.transform.localPosition = okPosition;
		
		// Stages matching none of the constants show no window.
		switch(stageNumber)
		{
		// Through OpenUnlockWindow, text goes to the item name label and title to the power text
		// label.
		case StageSelectManager.UNLOCK_ALL_COLOR_BUBBLE: // 虹バブル
			if(MainManager.instance.GetLanguageIsJapanese())
			{
				text = "虹バブル";
				title = "全ての色のバブルと同じとして扱います。";
			}
			else
			{
				text = "AllColorBubble";
				title = "The same as the bubble of all colors.";
			}
			// Each item case adds one point, makes the item the default selection and saves after
			// opening the window.
			SaveData.instance.data.allColorBubblePoint++;
			StageSelectManager.ItemDefaultUseNo = BubbleManager.Item.AllColor;
			OpenUnlockWindow("block_19_1", text, title);
			SaveData.instance.Save();
			break;
			
		case StageSelectManager.UNLOCK_BOMB_BUBBLE: // ボムバブル
			if(MainManager.instance.GetLanguageIsJapanese())
			{
				text = "ボムバブル";
				title = "周りのバブルを破壊します。";
			}
			else
			{
				text = "BombBubble";
				title = "Destroy the bubble around.";
			}
			SaveData.instance.data.bombBubblePoint++;
			StageSelectManager.ItemDefaultUseNo = BubbleManager.Item.Bomb;
			OpenUnlockWindow("block_18_1", text, title);
			SaveData.instance.Save();
			break;
			
		case StageSelectManager.UNLOCK_SAME_COLOR_BUBBLE: // 同色破壊バブル
			if(MainManager.instance.GetLanguageIsJapanese())
			{
				text = "同色破壊バブル";
				title = "同じ色のバブルを全て破壊します。";
			}
			else
			{
				text = "SameColorBreakBubble";
				title = "Destroy all bubbles of the same color.";
			}
			SaveData.instance.data.sameColorBubblePoint++;
			StageSelectManager.ItemDefaultUseNo = BubbleManager.Item.SameColor;
			OpenUnlockWindow("block_22_1", text, title);
			SaveData.instance.Save();
			break;
			
		case StageSelectManager.UNLOCK_REFLECTION: // 反射
			if(MainManager.instance.GetLanguageIsJapanese())
			{
				text = "反射";
				title = "ターゲットが壁に反射するようになります";
			}
			else
			{
				text = "Reflection";
				title = "Target will be to reflect on the wall.";
			}
			SaveData.instance.data.reflectionPoint++;
			StageSelectManager.ItemDefaultUseNo = BubbleManager.Item.Reflection;
			OpenUnlockWindow("reflect", text, title);
			SaveData.instance.Save();
			break;
			
		// The house shows only when catFlag is set, and it changes no point before saving.
		case StageSelectManager.UNLOCK_CAGE: // おうち
			if(MainManager.instance.catFlag)
			{
				if(MainManager.instance.GetLanguageIsJapanese())
				{
					text = "お家が開放されました！";
					title = "ネコちゃんを育てよう！";
				}
				else
				{
					text = "House Open!";
					title = "Let's grow the cat!";
				}
				OpenUnlockWindow("block_8_1", text, title);

				SaveData.instance.Save();
			}
			break;
		}

	}

	public void CheckUnlockCat()
	{
		if(WorldManager.worldMode != WorldManager.Mode.Normal)
		{
			return;
		}
		
		int stageNumber = WorldManager.GetStageNumber();
	}
	
	public void UnlockCat(int catNo)
	{
		strokeButton.SetActive(true);
		// Puts OK 94 units left of its place to make room for the stroke button. The item and
		// achievement windows put it back.
		okButton.transform.localPosition = okPosition + Vector3.left * 94;
		
		string text = string.Empty;
		string title = string.Empty;
		
		if(MainManager.instance.GetLanguageIsJapanese())
		{
			title = "新種類開放！";
			text = "新しいねこちゃんを\nなでなでしよう！";
		}
		else
		{
			title = "Get new Cat!";
			text = "Let's pat a new cat!";
		}
		
		ChangeUnlockItemSpriteAtlas(catNo);
		// An empty sprite name keeps the cat sprite just set; here title fills the name label and
		// text the power label.
		OpenUnlockWindow(string.Empty, title, text);
	}

	public void UnlockAchieve(BuyDiamondWindow.Category category, int itemId, int itemNum)
	{
		string text = string.Empty;
		string title = string.Empty;
		
		// The returned name is passed on as the sprite name; if it is empty, the sprite set here
		// stays.
		string atlas = BuyDiamondWindow.SetSpriteName(unlockItemSprite, category, itemId);
		strokeButton.SetActive(false);
		okButton.transform.localPosition = okPosition;
		
		// Picks the Japanese title sprite when that language is on.
		unlockTitleSprite.spriteName = !MainManager.instance.GetLanguageIsJapanese() ? "tx_achieve" : "tx_achieve_jp";
		
		if(MainManager.instance.GetLanguageIsJapanese())
		{
			title = "達成！";
			text = "報酬を受け取ろう！";
		}
		else
		{
			title = "Clear!";
			text = "Get the item!";
		}
		
		OpenUnlockWindow(atlas, title, text);
	}
	
	private void GoCage()
	{
		// The static flag survives the scene load, since it belongs to the class rather than to an
		// object.
		CatSelectWindow.CatSelectOpenFlag = true;
		SceneManager2.instance.Load("Cage");
	}
}

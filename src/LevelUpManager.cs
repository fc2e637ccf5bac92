/*
 * Handles a level-up. LevelUp checks whether total stars reach the next level's threshold; if so,
 * and only once per instance, it fills the window, grants the reward and advances the level in
 * SaveData. Open, Close and Finish show the window with its blocking panel, close it, and release
 * the panel. CheckUnlock finds the unlock entry for the new level, raises the unlock window and
 * clears the level-up window's close callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using Cross;

//カゴの中のレベルアップ情報
//基本的にレベルアップしたら表示するのでSetメソッドは不要
public class LevelUpManager : MonoBehaviour
{
	public GameObject activeFalsePanel;
	public MessageWindow levelUpWindow;
	public UILabel levelText;
	public UILabel itemNumText;
    public UISprite itemSprite;
    
    public bool levelUp;

    public MessageWindow levelUpUnlockWindow;
    public UISprite unlockItemSprite;

    [System.Serializable]
    public class LevelUnlock
    {
        public int level;
        public string textJp;
        public string textEn;
        public string spriteNameJp;
        public string spriteNameEn;
        public GameObject dispObject;
    }

    [SerializeField]
    private List<LevelUnlock> levelUnlockList = new List<LevelUnlock>();

    //レベルアップしたか判定してウィンドウ作成
    public void LevelUp()
    {
        int allStarNum = WorldManager.getStageStarsNumAll();

        // Nothing happens at max level, with no next level, or below its threshold, such as 29
        // stars against 30.
        if( SaveData.instance.levelMax || SaveData.instance.nextLevel == null || allStarNum < SaveData.instance.nextLevel.star )
        {
			return;
		}

        // levelUp stays true once set, so later calls on this instance return here unless it is
        // reset from outside.
        if(levelUp)
        {
            return;
        }
        SaveData.instance.LoadLevel();
        this.levelUp = true;

		Create ();
    }
    //レベルアップウィンドウ作成

    private void Create()
    {
        // Shows the old and new level before the increment further down.
        this.levelText.text = SaveData.instance.data.level + "　→　" + ( SaveData.instance.data.level + 1 );

		if ( SaveData.instance.nextLevel != null )
        {
            this.itemNumText.text = "x " + SaveData.instance.nextLevel.item_num;
            // Only the Diamond item type is granted and drawn here; other types leave the reward
            // and the sprite untouched.
            switch( ( ORMAccessMst.ItemType )SaveData.instance.nextLevel.item_type )
            {
                case ORMAccessMst.ItemType.Diamond:
                this.itemSprite.spriteName = "diamond";
                SaveData.instance.data.diamondPoint += SaveData.instance.nextLevel.item_num;
                    break;
            }
			// Lives are only topped up to chanceMax, never lowered.
			if ( SaveData.instance.data.chancePoint < SaveData.chanceMax )
            {
				SaveData.instance.data.chancePoint = SaveData.chanceMax;
			}
            SaveData.instance.Save();
        }
		else
		{
			this.itemNumText.text = "x 0";
			this.itemSprite.gameObject.SetActive( false );
		}

        // The level rises only after nextLevel's reward has been read; LoadLevel then runs on the
        // new value.
        SaveData.instance.data.level++;

        SaveData.instance.LoadLevel();
    }
	
    public void Open()
    {
        Cross.GooglePlayGamesInitialize.CheckAchieveLevel();
        this.activeFalsePanel.SetActive( true );
        this.levelUpWindow.Open();
        MainManager.instance.PlaySound( MainManager.SoundType.LevelUp );
    }
    public void Close()
    {
        this.levelUpWindow.Close();
    }
    public void Finish()
    {
        this.activeFalsePanel.SetActive( false );
    }
    private void CheckUnlock()
    {
        bool unlockFlag = false;
        for( int n = 0, max = this.levelUnlockList.Count; n < max; ++n )
        {
            if ( this.levelUnlockList[n] == null ) continue;


            // The first non-null entry that matches the already raised level wins. Its text and
            // sprite follow the language, and an empty sprite name hides the sprite through alpha.
            if ( this.levelUnlockList[n].level == SaveData.instance.data.level )
            {
                unlockFlag = true;
                this.levelUpUnlockWindow.text = !MainManager.instance.GetLanguageIsJapanese( false ) ? this.levelUnlockList[n].textEn : this.levelUnlockList[n].textJp;
                string spriteName = !MainManager.instance.GetLanguageIsJapanese( false ) ? this.levelUnlockList[n].spriteNameEn : this.levelUnlockList[n].spriteNameJp;
                if ( string.IsNullOrEmpty( spriteName ) )
                {
                    this.unlockItemSprite.alpha = 0;
                }
                else
                {
                    this.unlockItemSprite.spriteName = spriteName;
                    this.unlockItemSprite.MakePixelPerfect();
                }
                if ( this.levelUnlockList[n].dispObject != null )
                {
                    this.levelUnlockList[n].dispObject.SetActive( true );
                }
                break;
            }
        }
        // Clearing closeFinishMethodList drops whatever the level-up window would have run on
        // close.
        if ( unlockFlag )
        {
            this.levelUpUnlockWindow.openFlag = true;
            this.levelUpWindow.closeFinishMethodList.Clear();
        }
    }

}

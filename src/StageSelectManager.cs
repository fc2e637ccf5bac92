/*
 * Runs the stage-select screen: it picks the world to show, loads its map scene additively, and
 * lets the player open a Ready window for a stage, pick bubble items and start play. Start sets
 * things up in a fixed order. InitStageIcon fixes the world number and the nav buttons before
 * InitStageMap loads a map, and StartDragCamera moves to the next stage only on a first visit.
 * Most state lives in SaveData.instance.data and in WorldManager's statics. Update polls the
 * static ReadyWindowStartOpen request and refreshes the stage play-lock panel every frame. Item
 * picks reserve diamonds in header.diamondDummy, and those diamonds are only spent when Play runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageSelectManager : MonoBehaviour
{
    /* 定数 */
    public const int difficultUnlockStage = 999998;
    /// <summary>
    /// Compared against SaveData.instance.data.stageStars.Count in InitStageIcon; while the count
    /// is below it, the difficult-world button stays locked and dimmed.
    /// </summary>
    public const int eventUnlockStage = 999997;
    /// <summary>
    /// Each UNLOCK_ value is checked as stageStars.Count + 1 &gt;= value, so an item unlocks on the
    /// stage with that number. With UNLOCK_ALL_COLOR_BUBBLE = 5, four recorded stages are enough.
    /// </summary>
    public const int UNLOCK_CAGE = 2;					/* お魚アイテム解放ステージ数 */
    public const int UNLOCK_ALL_COLOR_BUBBLE = 5;		/* 虹色アイテム解放ステージ数 */
    public const int UNLOCK_BOMB_BUBBLE = 10;			/* 必ず爆発アイテム解放ステージ数 */
    public const int UNLOCK_SAME_COLOR_BUBBLE = 20;		/* これ単体アイテム解放ステージ数 */
    public const int UNLOCK_REFLECTION = 30;			/* 跳ね返るアイテム解放ステージ数 */
    Vector3 vecTemp;

    public UISprite backButton = null;
    public UnlockManager unlockManager;
    /// <summary>
    /// Static, so any script can ask for the Ready window. Update clears it after one frame
    /// whenever targetStageIcon is set, even if the no-life window blocks the opening.
    /// </summary>
    public static bool ReadyWindowStartOpen; //READYウィンドウが開く要求が来たか
    public NoLifeWindow noLifeWindow; //ライフ0で開封時に表示するウィンドウ

    //レベル上昇ポイントガチャ付与ウィンドウ
    //レベル超過で自動的に開く
    public GameObject tapJoyObject;
    public MessageWindow levelLimitOpenWindow;
    public UILabel diamondNumLavel;
    public Cross.Android.Analytics.AnalyticsButton playAnalyticsButton;
    public StageIcon targetStageIcon;

    Vector3 pos;
    public BuyDiamondButton lifePointBuyButton;

    //現在ステージからオフセットするy幅.※0.3が1ステージ相当
    public float copyOffsetY = 0;

    //ステージ選択画面のボタン
    public GameObject nextWorldButton;
    public GameObject prevWorldButton;
    public GameObject difficultWorldButton;

    //Ready画面キャラ表示
    public MessageWindow readyWindow;
    public Heart heart;
    public GameObject treasureWindow;
    public UISprite treasureSprite;
    public UISprite treasureItem;
    public UILabel treasureNum;
    public UISprite treasureCheck;
    public GameObject descriptionWindow;
    public UILabel descriptionLabel;
    public UISprite catSprite;

    public GameObject draggablePanel;

    public StageItem reflection;
    public StageItem allColorBubble;
    public StageItem sameColorBubble;
    public StageItem bombBubble;

    /* Ready画面スター */
    [SerializeField]
    private List<UISprite> readyStars;
    [SerializeField]
    private UILabel stageNumLabel;
    [SerializeField]
    private UILabel itemSelectLabel;
    public GameObject playButton;
    public GameObject playEventButton;
    [SerializeField]
    Header header;

    public UILabel itemHelpLabel;

    /* ステージ移動アニメ用 */
    public GameObject animeFilter;

    public StageIcon stageIcon;

    /// <summary>
    /// Static across scene reloads. While true, StartDragCamera jumps to the stage after the
    /// player's progress and then clears it. The world-switch methods set it again so the next load
    /// repositions.
    /// </summary>
    public static bool firstFlag = true;
    /// <summary>
    /// A pending item to pre-select. checkItemLock applies it through UseItem when that item is
    /// checked, then resets it to Max, which means nothing is pending.
    /// </summary>
    public static BubbleManager.Item ItemDefaultUseNo = BubbleManager.Item.Max;

    /* ステージ選択画面ほしのかずだよ */
    public UILabel stageStarNum;

    /* 解放ロック情報 */
    public GameObject playLock;
    public MessageWindow playLockWindow;
    public MessageWindow playLockTextWindow;
    public BuyDiamondWindow diamondItemInfoWindow;
    public UILabel unlockTitleLabel;
    public UILabel unlockTimeTitleLabel;
    public UILabel unlockTimeLabel;
    public UILabel unlockStarTitleLabel;
    public UILabel unlockStarLabel;
    public UILabel unlockTicketTitleLabel;
    public UILabel unlockTicketLabel;
    public UILabel unlockStrokeLabel;
    public UILabel unlockStrokeTargetLabel;
    public MessageWindow diamondShopWindow;
    /// <summary>
    /// Stroke targets for the stroke-unlock route, indexed by SaveData.instance.data.unlockStroke.
    /// InitPlayLock extends the table by 10000 per step past its end.
    /// </summary>
    int[] unlockStageNum = { 
								100,300,500,
								1000,3000,6000,
								10000,15000,20000
						   };
    /// <summary>
    /// Set once in InitPlayLock. It is shown by UpdatePlayLock and tested by
    /// StageUnlockStrokeButton.
    /// </summary>
    int unlockStrokeTarget;
    public BoxCollider buyLockStageButton;
    /// <summary>
    /// Stops the lock timer from being started more than once while this manager instance exists.
    /// </summary>
    bool playLockTimerflg;
    public BoxCollider playButtonCollider;
    /// <summary>
    /// Holds the star count needed to unlock, not a stage number. OpenReadyWindow computes it as
    /// the saved lock stage times GetPlayLockStageUnlockStar, truncated.
    /// </summary>
    int playLockStage;

    void Awake()
    {
        MainManager.instance.AllSpriteTranslationInit();
        MainManager.instance.SetBGM(MainManager.BgmType.BgmMap);
    }

	// Use this for initialization
	void Start ()
    {
        InitStageIcon();
        StartDragCamera();
        InitLife();
        InitNextStageMotion();
        InitStageStarNum();
        InitPlayLock();
        // The endless-event flag is kept only when the old event map is the one being shown.
        if (!StageData.OldMapEventFlag)  StageData.EndlessEventFlag = false;

        tapJoyObject.SetActive(DiamondShop.TapjoyAndCARewardList[2].show);

        //レベル100突破でレベルアッ時ダーガチャのプレゼントウィンドウを表示
        if (SaveData.instance.data.level > 99 && SaveData.instance.data.levelLimitOpenFlag == 0)
        {
            levelLimitOpenWindow.Open();
            // The label is built in two steps, the old balance and then " → " plus the new
            // balance, for example "120 → 170".
            diamondNumLavel.text = SaveData.instance.data.diamondPoint.ToString();
            SaveData.instance.data.diamondPoint += SaveData.instance.oRMAccessMst.GetMstLevelLimitDiamond(SaveData.instance.data.level);
            diamondNumLavel.text += " → " + SaveData.instance.data.diamondPoint;
            SaveData.instance.data.levelLimitOpenFlag = 1;
            SaveData.instance.Save();
        }
    }

    void SetScoreSuccess(bool result)
    {
        Debug.Log("AAAAAAA5_" + result);
    }

	// Update is called once per frame
	void Update () 
    {
        UpdatePlayLock();

        //もしReadyWindow開く要求が届いたらウィンドウ開く
        if (ReadyWindowStartOpen && targetStageIcon != null)
        {
            ReadyWindowStartOpen = false;
            if (!noLifeWindow.noLifeWindow.gameObject.activeSelf)
                OpenReadyWindow(targetStageIcon);
        }
    }

    void InitStageMap()
    {
        StageMapManager.stageSelectManager = this;
        // With catFlag on and the old event map off, only Normal mode loads a map, StageMap1 to
        // StageMap4 cycling by world (world 5 gives 5 % 4 + 1 = StageMap2). Other modes load no
        // map in this branch.
        if (MainManager.instance.catFlag && !StageData.OldMapEventFlag)
        {
            if (WorldManager.worldMode == WorldManager.Mode.Normal)
                Application.LoadLevelAdditive("StageMap" + (WorldManager.GetWorldNumber() % 4 + 1));
        }
        else
            Application.LoadLevelAdditive("StageMap1");
    }

    void SetEventMap()
    {
        // The flags are set before the reload because the reloaded scene reads them in Start and
        // InitStageMap.
        StageData.OldMapEventFlag = true;
        WorldManager.worldMode = WorldManager.Mode.Event1;
        SceneManager2.instance.Load("StageSelect000");
    }

    void SetNormalMap()
    {
        StageData.OldMapEventFlag = false;
        WorldManager.worldMode = WorldManager.Mode.Normal;
        SceneManager2.instance.Load("StageSelect000");
    }

    void StartDragCamera()
    {
        if (firstFlag)
        {
            // Positions on the stage after the value GetStageStarsCount returns, for example 37
            // gives stage 38.
            WorldManager.SetStageNumber(WorldManager.GetStageStarsCount() + 1);
            firstFlag = false;
        }
    }

    void SetCameraTargetIcon(string index)
    {
        // The argument arrives as text; int.Parse throws FormatException if it isn't a whole
        // number.
        WorldManager.SetStageNumber(int.Parse(index));
    }

    void InitLife()
    {
    }

    public void OpenLifePointBuyWindow()
    {
        lifePointBuyButton.OpenBuyWindow();
    }

    void InitStageIcon()
    {
        // A world number of -2 or less is derived from progress in 200-stage worlds. For example,
        // 450 gives world 2.
        if (-1 > WorldManager.GetWorldNumber())
        {
            WorldManager.SetWorldNumber(WorldManager.GetStageStarsCount() / 200);
            // An exact multiple of 200 that has reached the stage total would point one world past
            // the end. With 400 of 400, 400 / 200 = 2 drops back to world 1.
            if (WorldManager.GetStageStarsCount() >= WorldManager.GetStageTotal() && WorldManager.GetStageStarsCount() % 200 == 0)
                WorldManager.SetWorldNumber(WorldManager.GetWorldNumber() - 1);
        }
        // Clamps the world to 0 or above. World 0 has no previous world, so its button is hidden.
        if (0 >= WorldManager.GetWorldNumber())
        { 
            WorldManager.SetWorldNumber(0);
            if (prevWorldButton.activeSelf) prevWorldButton.SetActive(false);
        }
        // Next is hidden when the current world isn't fully progressed, or when no further world
        // exists. With a total of 450, (450 - 1) / 200 = 2, so from world 2, 3 > 2 hides it.
        if (WorldManager.GetStageStarsCount() < (WorldManager.GetWorldNumber() + 1) * 200 || WorldManager.GetWorldNumber() + 1 > (WorldManager.GetStageTotal() - 1) / 200)
        { 
            if (nextWorldButton.activeSelf) nextWorldButton.SetActive(false);
        }

        //＋１では表現できないワールドの埋まり方
        int worldStageTotal = 200;
        // The last world may be partial. With a total of 450 and world 2, 600 > 450 gives 450 %
        // 200 = 50 stages. The value is only logged here.
        if (WorldManager.GetStageTotal() < 200 * (WorldManager.GetWorldNumber() + 1))
            worldStageTotal = WorldManager.GetStageTotal() % 200;

        Debug.Log("ステージトータル" + WorldManager.GetStageTotal());
        Debug.Log("ワールドトータル" + WorldManager.GetStageTotal() / 200);
        Debug.Log("ワールドナンバー" + WorldManager.GetWorldNumber());
        Debug.Log("スタートータル" + WorldManager.GetStageStarsCount());
        Debug.Log("ワールドステージトータル" + worldStageTotal);

        // Runs after the world number is final, because the map choice depends on it.
        InitStageMap();

        if (WorldManager.worldMode == WorldManager.Mode.Normal)
            Debug.Log("通常ステージ");
        else if (WorldManager.worldMode == WorldManager.Mode.Difficult)
            Debug.Log("極みステージ");

        if (WorldManager.worldMode == WorldManager.Mode.Normal)
        {
            //エンドレスワールドが空いている、または、広告により解放していいパターンのみ、出てきます。
            if (SaveData.instance.data.stageStars.Count>=eventUnlockStage)
            {
                // Outside Normal mode the same button shows "stage_icon_1" and switches back. Here
                // it shows the other icon, which leads to the difficult world.
                difficultWorldButton.GetComponent<UISprite>().spriteName = "stage_icon_2";
                difficultWorldButton.GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                difficultWorldButton.GetComponent<UISprite>().color = Color.black;
                difficultWorldButton.GetComponent<BoxCollider>().enabled = false;
                difficultWorldButton.transform.parent.GetComponent<BreathMove>().enabled = false;
                // Looks up a child named "Unlock" under the button's parent to show the lock
                // overlay.
                difficultWorldButton.transform.parent.FindChild("Unlock").gameObject.SetActive(true);
            }

            if (!backButton.gameObject.activeSelf)
                backButton.gameObject.SetActive(true);
        }
		else
		{
			difficultWorldButton.GetComponent<UISprite>().spriteName = "stage_icon_1";
			difficultWorldButton.GetComponent<BoxCollider>().enabled = true;
			if (backButton.gameObject.activeSelf)
				backButton.gameObject.SetActive(false);
		}
    }

    void SetNextWorld()
    { 
        if (!animeFilter.activeSelf)
            animeFilter.SetActive(true);

        // Removing all three colliders blocks repeated presses while the switch animates. Destroy
        // takes effect at the end of the frame.
        Destroy(nextWorldButton.GetComponent<BoxCollider>());
        Destroy(prevWorldButton.GetComponent<BoxCollider>());
        Destroy(difficultWorldButton.GetComponent<BoxCollider>());
        WorldManager.SetWorldNumber(WorldManager.GetWorldNumber() + 1);
        MainManager.instance.PlaySound(MainManager.SoundType.BookFlip);
    }

    void SetPrevWorld()
    {
        if (!animeFilter.activeSelf)
            animeFilter.SetActive(true);

        Destroy(nextWorldButton.GetComponent<BoxCollider>());
        Destroy(prevWorldButton.GetComponent<BoxCollider>());
        Destroy(difficultWorldButton.GetComponent<BoxCollider>());
        WorldManager.SetWorldNumber(WorldManager.GetWorldNumber() - 1);
        MainManager.instance.PlaySound(MainManager.SoundType.BookFlip);
    }

    void SetDifficultWorld()
    {
        if (!animeFilter.activeSelf)
            animeFilter.SetActive(true);

        Destroy(nextWorldButton.GetComponent<BoxCollider>());
        Destroy(prevWorldButton.GetComponent<BoxCollider>());
        Destroy(difficultWorldButton.GetComponent<BoxCollider>());
        // Toggles between Normal and Difficult. Any other mode also falls back to Normal.
        if (WorldManager.worldMode == WorldManager.Mode.Normal)
            WorldManager.worldMode = WorldManager.Mode.Difficult;
        else
            WorldManager.worldMode = WorldManager.Mode.Normal;

        firstFlag = true;
    }

    void SetSundayWorld()
    {
        if (!animeFilter.activeSelf)
            animeFilter.SetActive(true);
        // The weekday methods below differ only in the mode they set. Unlike the world arrows,
        // they leave the nav colliders in place.
        WorldManager.worldMode = WorldManager.Mode.Saturday_Sunday;
        firstFlag = true;
    }

    void SetMondayWorld()
    {
        if (!animeFilter.activeSelf)
            animeFilter.SetActive(true);
        WorldManager.worldMode = WorldManager.Mode.Monday;
        firstFlag = true;
    }

    void SetTuesdayWorld()
    {
        if (!animeFilter.activeSelf)
            animeFilter.SetActive(true);
        WorldManager.worldMode = WorldManager.Mode.Tuesday;
        firstFlag = true;
    }

    void SetWednesdayWorld()
    {
        if (!animeFilter.activeSelf)
            animeFilter.SetActive(true);
        WorldManager.worldMode = WorldManager.Mode.Wednesday;
        firstFlag = true;
    }

    void SetThursdayWorld()
    {
        if (!animeFilter.activeSelf)
            animeFilter.SetActive(true);
        WorldManager.worldMode = WorldManager.Mode.Thursday;
        firstFlag = true;
    }

    void SetFridayWorld()
    {
        if (!animeFilter.activeSelf)
            animeFilter.SetActive(true);
        WorldManager.worldMode = WorldManager.Mode.Friday;
        firstFlag = true;
    }

    void SetEvent1World()
    {
        if (!animeFilter.activeSelf)
            animeFilter.SetActive(true);
        WorldManager.worldMode = WorldManager.Mode.Event1;
        firstFlag = true;
    }

    public void OpenReadyWindow( StageIcon stageIcon )
    {
        if (stageIcon != null)
        {
            // Lets the icon push its stage data first, so the stage number read next belongs to
            // the chosen icon.
            stageIcon.SetStageData();
        }
        readyWindow.openFlag = true;
        int stageNum = WorldManager.GetStageNumber();

        //クリアした星
        List<int> stars = WorldManager.GetStageStars();
        int total = 0;
        // A star list shorter than the stage number means the stage has no record, and total stays
        // 0. Stage 5 with 4 entries gives 0.
        if (stars != null && stars.Count > stageNum - 1)
            total = stars[stageNum - 1];

        //画像差し替え
        for (int i = 0, length = readyStars.Count; i < length; ++i)
        {
            if (readyStars[i] == null)
                continue;

            // The first total slots get the earned star at 110x110 and the rest get the empty star
            // at 100x100. For example, 2 stars with 3 slots fills slots 0 and 1.
            if (total > i)
            {
                readyStars[i].spriteName = "result_star_1";
                readyStars[i].SetDimensions(110, 110);
            }
            else
            {
                readyStars[i].spriteName = "result_star_2";
                readyStars[i].SetDimensions(100, 100);
            }
        }

        if ( stageIcon != null )
        {
            // A null icon is the event entry through PlayEndlessEvent, so the plain "STAGE" label
            // is shown.
            stageNumLabel.text = "STAGE:" + stageNum;
        }
        else
        {
            stageNumLabel.text = "STAGE";
        }

        itemSelectLabel.text = (MainManager.instance.GetLanguageIsJapanese()) ? "アイテムを選ぶ" : "Choose items";

        // Locks are refreshed on every opening, because progress or world mode may have changed
        // since the last time.
        checkItemLock(allColorBubble, UNLOCK_ALL_COLOR_BUBBLE, SaveData.instance.data.allColorBubblePoint, BubbleManager.Item.AllColor);
        checkItemLock(bombBubble, UNLOCK_BOMB_BUBBLE, SaveData.instance.data.bombBubblePoint, BubbleManager.Item.Bomb);
        checkItemLock(sameColorBubble, UNLOCK_SAME_COLOR_BUBBLE, SaveData.instance.data.sameColorBubblePoint, BubbleManager.Item.SameColor);
        checkItemLock(reflection, UNLOCK_REFLECTION, SaveData.instance.data.reflectionPoint, BubbleManager.Item.Reflection);

        //ステージアンロックフラグを判定し、ロック管理はここで行う
        bool lockFlag = stageNum >= SaveData.instance.data.playLockStage && WorldManager.worldMode == WorldManager.Mode.Normal;
        if (lockFlag)
        {
            // For example, a saved lock stage of 50 and a factor of 2.5 need 125 stars.
            playLockStage = (int)(SaveData.instance.data.playLockStage * SaveData.instance.GetPlayLockStageUnlockStar());
            // The timer starts only when it is at -1 or lower. Otherwise a running or finished
            // countdown is kept.
            if(SaveData.instance.data.playLockTimer <= -1f && !playLockTimerflg)
            {
                SaveData.instance.data.playLockTimer = SaveData.instance.GetPlayLockTime();
                playLockTimerflg = true;
                SaveData.instance.Save();
            }
        }
        playLock.gameObject.SetActive(lockFlag);
        SaveData.instance.playLockFlag = lockFlag;

        if (stageIcon && stageIcon.treasureFlag)
        {
            // Cat stages use the description window instead, so the treasure window is hidden even
            // though treasureFlag is set.
            if(!stageIcon.catFlag)
			{
                treasureWindow.SetActive(true);
                BuyDiamondWindow.SetSpriteName(treasureItem, stageIcon.treasureCategory, 1);
                treasureNum.text = "x" + stageIcon.treasureNum;
            }
            else
            {
                treasureWindow.SetActive(false);
            }

            //ステージ記録があればチェック表示ON
            if (total > 0)
            {
                treasureCheck.gameObject.SetActive(true);

                //Storageに入れない
                StageModeManager.stageTreasureItem = null;
            }
            else
            {
                treasureCheck.gameObject.SetActive(false);

                //Storageに入れる
                StageModeManager.stageTreasureItem = new StageModeManager.StageTreasureItem(stageIcon.treasureCategory, stageIcon.treasureId, stageIcon.treasureNum);
            }
        }
        else
        {
            StageModeManager.stageTreasureItem = null;
            treasureWindow.SetActive(false);
        }

        //DescriptionWindow
        if (stageIcon && stageIcon.catFlag)
        {
            // The position is saved and put back so the cat sprite keeps its place whatever
            // SetSpriteName does to it.
            pos = catSprite.transform.localPosition;
            BuyDiamondWindow.SetSpriteName(catSprite, BuyDiamondWindow.Category.Cat, stageIcon.catNo);
            catSprite.transform.localPosition = pos;

            if (!stageIcon.openFlag)
            {
                descriptionLabel.text = stageIcon.descriptionText;
                // An unrescued cat is drawn as a black silhouette, except on stage index 1.
                if (stageIcon.stageIndex != 1)
                    catSprite.color = Color.black;
            }
            else
            {
                descriptionLabel.text = (MainManager.instance.GetLanguageIsJapanese()) ? "ありがとにゃん" : "Thank you.";
                catSprite.color = Color.white;
            }
            descriptionWindow.SetActive(true);
        }
        else
        {
            descriptionWindow.SetActive(false);
        }
    }

    /// <summary>
    /// Unlocks when the stage threshold is met or in any non-Normal mode. Otherwise it shows a
    /// lock, clears the item's use flag and unticks it, so a locked item can't stay selected from
    /// an earlier stage.
    /// </summary>
    void checkItemLock(StageItem stageItem, int unlockStageNum, int itemNum, BubbleManager.Item itemNo)
    {
        if (SaveData.instance.data.stageStars.Count + 1 >= unlockStageNum || WorldManager.worldMode != WorldManager.Mode.Normal)
        {
            stageItem.numLabel.text = "x" + itemNum;
            stageItem.itemSprite.alpha = 256;
            if (stageItem.lockSprite.gameObject.activeSelf)
                stageItem.lockSprite.gameObject.SetActive(false);
        }
        else
        {
            //表示を空にして施錠マークを表示する
            stageItem.numLabel.text = " ";
            stageItem.itemSprite.alpha = 0.3f;
            if (!stageItem.lockSprite.gameObject.activeSelf)
                stageItem.lockSprite.gameObject.SetActive(true);

            //選んだステージが適正レベルにないためフラグoff
            BubbleManager.SetItemUseFlag((int)itemNo, false);

            if (stageItem.checkSprite.gameObject.activeSelf)
                stageItem.checkSprite.gameObject.SetActive(false);
        }

        // Runs whether or not the item was unlocked. In Normal mode UseItem's own threshold check
        // returns early for a locked item, but the pending value is still reset.
        if (ItemDefaultUseNo == itemNo)
        {
            UseItem(System.Enum.GetName(typeof(BubbleManager.Item), ItemDefaultUseNo));
            ItemDefaultUseNo = BubbleManager.Item.Max;
        }
    }

    void Play()
    {
        // Starting needs a chance point. Otherwise the life purchase window opens, but only while
        // its button is showing.
        if (SaveData.instance.data.chancePoint > 0)
        {
            if (StageData.EndlessEventFlag)
                heart.PlayAnimation(this.gameObject, "PlayStage", playButton);
            else
                heart.PlayAnimation(this.gameObject, "PlayStage", playButton);
            readyWindow.endMyFillter.SetActive(true);
            animeFilter.SetActive(true);

            //Calc DiamondPoint
            if (reflection.checkSprite.gameObject.activeSelf && SaveData.instance.data.reflectionPoint <= 0)
            {
                SaveData.instance.data.diamondPoint -= BuyDiamondButton.GetPriceButton(reflection.buyButton.itemType);
                reflection.buyButton.BuySccessItem();
            }
            if (allColorBubble.checkSprite.gameObject.activeSelf && SaveData.instance.data.allColorBubblePoint <= 0)
            {
                SaveData.instance.data.diamondPoint -= BuyDiamondButton.GetPriceButton(allColorBubble.buyButton.itemType);
                allColorBubble.buyButton.BuySccessItem();
            }
            if (sameColorBubble.checkSprite.gameObject.activeSelf && SaveData.instance.data.sameColorBubblePoint <= 0)
            {
                SaveData.instance.data.diamondPoint -= BuyDiamondButton.GetPriceButton(sameColorBubble.buyButton.itemType);
                sameColorBubble.buyButton.BuySccessItem();
            }
            if (bombBubble.checkSprite.gameObject.activeSelf && SaveData.instance.data.bombBubblePoint <= 0)
            {
                SaveData.instance.data.diamondPoint -= BuyDiamondButton.GetPriceButton(bombBubble.buyButton.itemType);
                bombBubble.buyButton.BuySccessItem();
            }
            // The reserved diamonds have just been deducted for real, so the preview reservation
            // goes back to zero.
            header.diamondDummy = 0;
            reflection.update = false;
            allColorBubble.update = false;
            sameColorBubble.update = false;
            bombBubble.update = false;
        }
        else if (lifePointBuyButton.gameObject.activeInHierarchy)
        {
            lifePointBuyButton.OpenBuyWindow();
        }
    }

    void PlayEndlessEvent()
    {
        //OldMapEventFlag から読む
        if (EventRankingManager.OldMapEventFlag)
        {
            // Only this branch sends the analytics event. The other branch sets the label and
            // leaves it for the button.
            playAnalyticsButton.label = "StageSelect_EventMap";
            AnalyticsManager.SendEvent(playAnalyticsButton.category, playAnalyticsButton.action, playAnalyticsButton.label);
            SetEventMap();
        }
        else
        {
            if (EventRankingManager.AccumulationEventFlag)
            {
                playAnalyticsButton.label = "StageSelect_TimeAttackEvent2";
            }
            else
            {
                playAnalyticsButton.label = "StageSelect_TimeAttackEvent";
            }
            StageData.EndlessEventFlag = true;
            // Passing null opens the Ready window without stage data, treasure or cat description.
            OpenReadyWindow(null);
        }
    }

    /// <summary>
    /// Play passes this object and the name "PlayStage" to heart.PlayAnimation, and this method has
    /// that name.
    /// </summary>
    void PlayStage()
    {
        //ここにイベントの補足情報をいれる
        if (StageData.EndlessEventFlag)
            EventRankingManager.EventBaloonFlag = true;
        SceneManager2.instance.Load("Stage");
    }

    /// <summary>
    /// The item name is the enum member name, which is how checkItemLock passes ItemDefaultUseNo.
    /// </summary>
    void UseItem(string itemName)
    {
        int key = 0;
        int itemNum = 0;
        StageItem stageItem = null;
        for (int i = 0; i < (int)BubbleManager.Item.Max; i++)
        {
            if (System.Enum.GetName(typeof(BubbleManager.Item), (BubbleManager.Item)i) == itemName)
            {
                key = i;
                break;
            }
        }

        switch ((BubbleManager.Item)key)
        {
            case BubbleManager.Item.Reflection:
                // Each case repeats the unlock threshold from checkItemLock. A locked item in
                // Normal mode returns before any toggle or help text.
                if (SaveData.instance.data.stageStars.Count + 1 < UNLOCK_REFLECTION && WorldManager.worldMode == WorldManager.Mode.Normal) return;
                itemNum = SaveData.instance.data.reflectionPoint;
                stageItem = reflection;
                break;
            case BubbleManager.Item.Bomb:
                if (SaveData.instance.data.stageStars.Count + 1 < UNLOCK_BOMB_BUBBLE && WorldManager.worldMode == WorldManager.Mode.Normal) return;
                itemNum = SaveData.instance.data.bombBubblePoint;
                stageItem = bombBubble;
                break;
            case BubbleManager.Item.AllColor:
                if (SaveData.instance.data.stageStars.Count + 1 < UNLOCK_ALL_COLOR_BUBBLE && WorldManager.worldMode == WorldManager.Mode.Normal) return;
                itemNum = SaveData.instance.data.allColorBubblePoint;
                stageItem = allColorBubble;
                break;
            case BubbleManager.Item.SameColor:
                if (SaveData.instance.data.stageStars.Count + 1 < UNLOCK_SAME_COLOR_BUBBLE && WorldManager.worldMode == WorldManager.Mode.Normal) return;
                itemNum = SaveData.instance.data.sameColorBubblePoint;
                stageItem = sameColorBubble;
                break;
            default:
                break;
        }

        // A name with no matching case leaves stageItem null, and nothing changes.
        if (stageItem == null) return;
        int itemPrice = BuyDiamondButton.GetPriceButton(stageItem.buyButton.itemType);
        itemHelpLabel.text = BuyDiamondButton.GetDescriptionTextNonNewLine(stageItem.buyButton.itemType);

        // A toggle is allowed when the item is in stock, when the diamonds left after reservations
        // cover the price, or when it is already ticked, so unticking always works. With 100
        // diamonds, 30 reserved and a price of 80, 70 < 80 opens the shop.
        if (itemNum > 0 || SaveData.instance.data.diamondPoint - header.diamondDummy >= itemPrice || stageItem.checkSprite.gameObject.activeSelf)
        {
            BubbleManager.SetItemUseFlag(key, !BubbleManager.itemUseFlag[key]);
            
            // When a default item is pending, the tick is forced on even if it was already on,
            // which keeps preselection from turning it off.
            if (!stageItem.checkSprite.gameObject.activeSelf || ItemDefaultUseNo != BubbleManager.Item.Max)
                stageItem.checkSprite.gameObject.SetActive(true);
            else
                stageItem.checkSprite.gameObject.SetActive(false);

            // Only unstocked items reserve diamonds. Ticking adds the price to diamondDummy and
            // unticking removes it, and Play later charges the same items.
            if (itemNum <= 0)
            {
                if (stageItem.checkSprite.gameObject.activeSelf)
                    header.diamondDummy += itemPrice;
                else
                    header.diamondDummy -= itemPrice;
            }
        }
        else
        {
            diamondShopWindow.openFlag = true;
        }
    }

    void InitNextStageMotion()
    {
        //ステージカメラの自動ズームなら
        if (StageMapManager.autoNextStageOpen)
        {
            //常設するアニメ防止フィルターが活性状態でないなら活性させる
            if (!animeFilter.activeSelf)
                animeFilter.SetActive(true);
        }
    }

    //シーン切り替えタイミングから送られてきたタイミングで必要情報を更新して準備する
    void SetNextStageReadyWindow()
    {
        if (animeFilter.activeSelf)
            animeFilter.SetActive(false);

        // Item unlocks are checked before the Ready window runs its item lock checks.
        unlockManager.CheckUnlockItem();

        OpenReadyWindow(stageIcon);
    }

    void InitStageStarNum()
    {
        stageStarNum.text = WorldManager.getStageStarsNum().ToString();
    }

	/// <summary>
	/// ステージロック
	/// </summary>
	void InitPlayLock()
	{
        //リスト以上はステージ単位で加算。リスト幅内は変化なし
        if (SaveData.instance.data.unlockStroke < unlockStageNum.Length - 1)
        {
            unlockStrokeTarget = unlockStageNum[SaveData.instance.data.unlockStroke];
        }
        else
        {
            unlockStrokeTarget = unlockStageNum[unlockStageNum.Length - 1] + 10000 * (SaveData.instance.data.unlockStroke - (unlockStageNum.Length - 1));
        }
    }

	void UpdatePlayLock()
	{
		// Labels are rebuilt every frame only while the lock window is open, so the countdown
		// stays live.
		if(playLockWindow.openFlag)
		{
			float time = SaveData.instance.data.playLockTimer;
			if(time < 0)
				time = 0;
			// Formats seconds as hh:mm:ss. For example, 3725 gives 01:02:05. The hours wrap at 60.
			string timeString = ((int)(time/60f/60f)%60).ToString("00") + ":" + ((int)(time/60f)%60).ToString("00") + ":" + ((int)time%60).ToString("00");
			if(MainManager.instance.GetLanguageIsJapanese()) {
				unlockTitleLabel.text = "ステージをアンロック！";
				unlockTimeTitleLabel.text = "時間でアンロック";
				unlockTimeLabel.text = timeString;
				unlockStarTitleLabel.text = "スターでアンロック";
				unlockStarLabel.text = WorldManager.getStageStarsNum()+"/"+playLockStage;
				unlockTicketTitleLabel.text = "チケットでアンロック";
				unlockTicketLabel.text = "￥99";
				unlockStrokeLabel.text = "お世話でアンロック";
                unlockStrokeTargetLabel.text = SaveData.instance.data.strokeNum+"/\n"+unlockStrokeTarget;
            } else {
				unlockTitleLabel.text = "Stage unlock！";
				unlockTimeTitleLabel.text = "Unlock time";
				unlockTimeLabel.text = timeString;
				unlockStarTitleLabel.text = "Unlock stars";
				unlockStarLabel.text = WorldManager.getStageStarsNum()+"/"+playLockStage;
				unlockTicketLabel.text = "＄0.99";
				unlockStrokeLabel.text = "Unlock total times stroked";
				unlockStrokeTargetLabel.text = SaveData.instance.data.strokeNum+"/\n"+unlockStrokeTarget;
				unlockTicketTitleLabel.text = "Unlock ticket";
			}
			// Closes the lock UI once an unlock has been granted and the timer has run out.
			if(SaveData.instance.playUnlockFlag && SaveData.instance.data.playLockTimer <= 0)
			{
                MainManager.instance.PlaySound(MainManager.SoundType.StageLockOpen);
                if (playLock.gameObject.activeSelf)
                    playLock.gameObject.SetActive(false);
                if(playLockWindow.openFlag)
                    playLockWindow.openFlag = false;
                SaveData.instance.playLockFlag = false;
                SaveData.instance.playUnlockFlag = false;
                diamondItemInfoWindow.Close();
                diamondShopWindow.Close();
			}
		}
        // The timer pauses while the info window for the long lock-unlock item is open.
        bool playLockTimeFlag = diamondItemInfoWindow.itemNo == (int)BuyDiamondWindow.DiamondItemList.SCLockLongUnlockType && diamondItemInfoWindow.window.openFlag;
        SaveData.instance.playLockTimerStopFlag = playLockTimeFlag;
        // The two colliders always take opposite states, so only the buy-unlock button or the play
        // button can be pressed.
        buyLockStageButton.enabled = SaveData.instance.playLockFlag;
        playButtonCollider.enabled = !SaveData.instance.playLockFlag;
    }

	void StageUnlockStarButton()
	{
		int totalStarNum = 0;
		// Totals every star recorded in the save, and tests it against the same formula
		// OpenReadyWindow uses for playLockStage.
		for(int i = 0; i < SaveData.instance.data.stageStars.Count; i++)
		{
            totalStarNum += SaveData.instance.data.stageStars[i];
		}
        if (totalStarNum >= (int)(SaveData.instance.data.playLockStage * SaveData.instance.GetPlayLockStageUnlockStar()))
        {
            SaveData.instance.AddPlayLockStage(SaveData.PlayUnlockType.Star);
        }
        else
        {
            playLockTextWindow.text = (!MainManager.instance.GetLanguageIsJapanese()) ? "Short of star" : "★が足りないよ！";
            playLockTextWindow.Open();
        }
    }

	void StageUnlockStrokeButton()
	{
        // unlockStrokeTarget comes from InitPlayLock, which runs in Start.
        if (SaveData.instance.data.strokeNum >= unlockStrokeTarget)
        {
            SaveData.instance.AddPlayLockStage(SaveData.PlayUnlockType.Stroke);
        }
        else
        {
            playLockTextWindow.text = (!MainManager.instance.GetLanguageIsJapanese()) ? "Short of stroke" : "なで回数が足りないよ！";
            playLockTextWindow.Open();
        }
    }

	void StageUnlockTimeButton()
	{
        // Zero or lower means the countdown has finished, which includes the -1 value.
        if (SaveData.instance.data.playLockTimer <= 0)
        {
            SaveData.instance.AddPlayLockStage(SaveData.PlayUnlockType.Time);
        }
        else
        {
            playLockTextWindow.text = (!MainManager.instance.GetLanguageIsJapanese()) ? "Please wait" : "もう少し待ってね！";
            playLockTextWindow.Open();
        }
    }
}

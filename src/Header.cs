/*
 * Runs the header bar. Start uses the scene name, world mode, help flags and whether any stage
 * stars exist to choose which buttons show and where the scene move button leads. Each frame it
 * redraws the life timer and the diamond and cat counts from SaveData, counting the diamond figure
 * step by step while a dummy offset is set. It keeps a PlayerPrefs flag that hides a list of
 * header objects in the cage. It also opens the event window when the static EventWindowStartOpen
 * request is raised.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Cross;

public class Header : MonoBehaviour {
	
	public UILabel timerLabel;

    public BuyDiamondButton lifePointBuyButton;    
    public MessageWindow shopWindow;
    public MessageWindow diamondShopWindow;
    public MessageWindow furnitureShopWindow;
    public GameObject furnitureHelpObject;
    public GameObject furnitureShopTapJoyObject;
    public GameObject normalShopTapJoyObject;
    public UILabel diamondNum;
    public UILabel diamondNumDummy;
    public int diamondDummy = 0;
    public int diamondDummyNow = 0;
    public UISprite saleSprite;

    public UILabel catNum;
	public GameObject catHousePanel;
    public GameObject starRankingPanel;
	public UISprite fingerSprite;
	public GameObject sceneMoveButton;
	public GameObject homeButton;
	public UISprite sceneMoveButtonSprite;
	public Cross.Android.Analytics.AnalyticsButton sceneMoveAnalyticsButton;
    public TouchMessage SceneMoveButtonMessage;
    public GameObject shopButton;
    public GameObject furnitureShopButton;
	public HelpManager helpManager;
	public GameObject catHelpButton;
	public HelpManager catHelpManager;
	public NoLifeWindow noLifeWindow;
    public EventRankingManager eventRankingManager;
    public GameObject eventButton;
    public GameObject eventMapBackButton;
    public UILabel eventMapBackButtonLabel;
	private bool helpDispFlag = true;
    public List<GameObject> hideHeaderObjectList = new List<GameObject>();
    public GameObject gearButton;
    public GameObject helpButton;

    private const string HideHeaderFlagKey = "HideHeaderFlagKey";

    #region 隠すフラグの保存
    /// <summary>
    /// Stored in PlayerPrefs as 1 or 0, so the hidden state survives restarts; a missing key reads
    /// as false.
    /// </summary>
    public static bool HideHeaderFlag
    {
        get
        {
            return PlayerPrefs.GetInt(HideHeaderFlagKey, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(HideHeaderFlagKey, value ? 1 : 0);
        }
    }
    #endregion

    void Awake()
    {
    }

    /// <summary>
    /// Scene buttons are configured before the shop product info and Tapjoy point requests start.
    /// </summary>
    void Start()
    {
        InitSceneObject();

        DiamondShop.LoadProductInfo();
        Cross.TapjoyPlugin.GetTapPoints();
    }


    void Update()
    {
        UpdateLife(this.timerLabel);

        UpdateShop();
        UpdateDiamond();
        UpdateCatNum();

        UpdateEventWindow();
    }

    void InitLife()
    {
    }

	/// <summary>
	/// At the chance cap it shows FULL. Otherwise addChanceTimer is truncated to an int and split
	/// by 60 into two two-digit fields, so 125.7 shows 02:05.
	/// </summary>
	public void UpdateLife(UILabel label)
    {
        if (SaveData.instance.data.chancePoint >= SaveData.chanceMax)
        {
            label.text = "FULL";
        }
        else
        {
            int addChanceTimer = (int)SaveData.instance.data.addChanceTimer;
            string str = string.Empty;
            str += (addChanceTimer / 60).ToString("00");
            str += ":" + (addChanceTimer % 60).ToString("00");
            label.text = str;
        }
    }

    public void OpenLifePointBuyWindow()
    {
        this.lifePointBuyButton.OpenBuyWindow();
    }
    /// <summary>
    /// The shop openers only raise openFlag on their MessageWindow instead of calling Open.
    /// </summary>
    void OpenShopWindow()
    {
        this.shopWindow.openFlag = true;
    }
    void OpenDiamondShopWindow()
    {
        this.diamondShopWindow.openFlag = true;
    }
    void OpenFurnitureShopWindow()
    {
        this.furnitureShopWindow.openFlag = true;
    }
    void UpdateShop()
    {
    }
    /// <summary>
    /// While diamondDummy is positive, the real count is hidden. A dummy label then moves one step
    /// per frame toward diamondPoint minus diamondDummy.
    /// </summary>
    void UpdateDiamond()
    {
        this.diamondNumDummy.gameObject.SetActive( this.diamondDummy > 0 );
        if (this.diamondNumDummy.gameObject.activeSelf)
        {
            this.diamondNum.gameObject.SetActive( false );

            int diamond = SaveData.instance.data.diamondPoint - this.diamondDummy;
            // A zero counter is first seeded from diamondPoint. With 100 points and a dummy of 10,
            // it starts at 100 and drops by one each frame to 90; a target of 0 leaves a zero
            // counter as it is.
            if (this.diamondDummyNow == 0 && diamond != 0)
            {
                this.diamondDummyNow = SaveData.instance.data.diamondPoint;
            }
            if (this.diamondDummyNow > diamond)
            {
                this.diamondDummyNow--;
            }
            else if (this.diamondDummyNow < diamond)
            {
                this.diamondDummyNow++;
            }
            this.diamondNumDummy.text = this.diamondDummyNow.ToString();
        }
        else
        {
            this.diamondNum.gameObject.SetActive( true );

            this.diamondNum.text = SaveData.instance.data.diamondPoint.ToString();//数値そのまま置くよりロジック側をここで見れた方が見やすいはずなのでここで定義
        }

        if( null != this.saleSprite )
        {
            this.saleSprite.gameObject.SetActive( DiamondShop.SaleFlag );
        }
    }
    void UpdateCatNum()
    {
        this.catNum.text = CageManager.catNum + "/" + SaveData.instance.data.catCapacityCurrent;
    }
    void InitSceneObject()
    {
        // Only the scene named Cage counts as the cage; every other scene takes the non-cage
        // branch.
        bool isCage = Application.loadedLevelName == "Cage";
		string isJapaneseString = MainManager.instance.GetLanguageIsJapanese() ? "_jp" : "";
		
        this.catHousePanel.SetActive( isCage );
        this.starRankingPanel.SetActive( false );
        // Outside the cage, exactly one of the event button and the event map back button shows,
        // depending on whether worldMode is Event1. In the cage both are hidden.
        this.eventButton.SetActive( !isCage && WorldManager.worldMode != WorldManager.Mode.Event1 );
        this.eventMapBackButton.SetActive( !isCage && WorldManager.worldMode == WorldManager.Mode.Event1 );

        // The help button shows only while its help is unread and catFlag is set. The cat help
        // button shows only after its help has been read.
        this.helpButton.SetActive ( !this.helpManager.HelpFlag && MainManager.instance.catFlag);
		this.catHelpButton.SetActive ( this.catHelpManager.HelpFlag);
        
        this.furnitureShopButton.SetActive( isCage );

        if (isCage)
        {
            InitHideHeaderObject();
        }

        // With no stage stars recorded, the navigation and shop buttons are hidden. This block
        // follows the earlier SetActive calls, so it overrides them.
        if (SaveData.instance.data.stageStars.Count <= 0)
        {
            this.homeButton.SetActive( false );
            this.sceneMoveButton.SetActive( false );
            this.shopButton.SetActive( false );
            this.furnitureShopButton.SetActive( false );
            this.eventButton.SetActive( false );
            this.gearButton.SetActive( false );
        }
        else
        {
            // The scene move button leads to the other scene: from the cage to StageSelect000,
            // elsewhere to Cage, with a matching sprite and analytics label.
            if (isCage)
            {
                this.sceneMoveButtonSprite.spriteName = "go_out";
                this.SceneMoveButtonMessage.nextSceneName = "StageSelect000";
                this.sceneMoveAnalyticsButton.label = "Cage_StageSelect";
            }
            else
            {
                this.sceneMoveButtonSprite.spriteName = "go_home";
                this.SceneMoveButtonMessage.nextSceneName = "Cage";
                this.sceneMoveAnalyticsButton.label = "StageSelect_Cage";
            }
            // The finger hint shows only outside the cage and only until a name has been entered.
            this.fingerSprite.gameObject.SetActive( !NameInputWindow.AlreadyNameInputFlag && !isCage );
        }
    }
    public void SetHideHeaderObject()
    {
        HideHeaderFlag = !HideHeaderFlag;
        InitHideHeaderObject();
    }
    public void InitHideHeaderObject()
    {
        // Null entries are skipped; each other listed object is active only while the header is
        // not hidden.
        for ( int n = 0, max = this.hideHeaderObjectList.Count; n < max; ++n )
        {
            if (this.hideHeaderObjectList[n] == null ) continue;

            this.hideHeaderObjectList[n].SetActive( !HideHeaderFlag );
        }
    }
	
    private void SetRankingToStage()
    {
        RankingManager.stageSelectToRankingFlag = true;
    }

    public void OpenEventWindow()
    {
        this.eventRankingManager.eventWindow.Open();
    }

    public void UpdateEventWindow()
    {
        if (this.eventMapBackButton.activeSelf)
        {
            this.eventMapBackButtonLabel.text = MainManager.instance.GetLanguageIsJapanese() ? "もどる" : "Return";
        }

        // Unity's implicit bool check also treats a destroyed ranking window as absent, so
        // EventRankingFlag is false then.
        if( this.eventRankingManager.rankingWindow )
        {
            AndroidBackButtonCustom.EventRankingFlag = this.eventRankingManager.rankingWindow.gameObject.activeSelf;
        }
        else
        {
            AndroidBackButtonCustom.EventRankingFlag = false;
        }

        // Escape closes an open ranking window by clearing its openFlag.
        if (Input.GetKeyDown(KeyCode.Escape) && this.eventRankingManager.rankingWindow && this.eventRankingManager.rankingWindow.gameObject.activeSelf)
        {
            this.eventRankingManager.rankingWindow.openFlag = false;
        }

        // The request is cleared on the first Update that sees it. The event window then opens
        // unless the no-life window is showing, in which case the request is dropped.
        if (EventWindowStartOpen)
        {
            EventWindowStartOpen = false;
            if (this.noLifeWindow != null)
            {
                if (!this.noLifeWindow.noLifeWindow.gameObject.activeSelf)
                {
                    OpenEventWindow();
                }
            }
            else
            {
                OpenEventWindow();
            }
        }
    }

    /// <summary>
    /// Because it is static, it can be raised without a Header instance and is handled on the next
    /// Header Update.
    /// </summary>
    public static bool EventWindowStartOpen = false;
}

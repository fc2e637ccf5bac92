/*
 * Runs the cat selection window in two modes: a normal picker and a coupling ("mix") picker, where
 * two cats are chosen to make a kitten. Start builds the icon grid from the saved cat items. Open
 * and OpenCoupling reconfigure the same window, scroll clip and drag filter, and the two
 * couplingCatList slots hold the chosen icons that feed the preview, the check window and the save
 * updates. To switch modes the window is closed, a close-finish callback starts a frame countdown,
 * and Update opens the other mode when it runs out. StartCoupling marks both parents as coupling
 * in the save data, and FinishCoupling picks the kitten's cat number and scale, grants it and
 * returns the parents to Get.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class CatSelectWindow : MonoBehaviour
{
    /// <summary>
    /// One possible outcome of a coupling: catNo is the cat that may be born, and percentage is its
    /// chance out of 100, because CheckNewCat succeeds when Random.Range(0, 100) is below it.
    /// </summary>
    public class MixCat
    {
        public int catNo;
        public int percentage;

        public MixCat(int catNo, int percentage)
        {
            this.catNo = catNo;
            this.percentage = percentage;
        }
    }

    /// <summary>
    /// Number of times the long-press hint is counted before CatSelectDesFlag turns false for good.
    /// </summary>
    private const int DesLimit = 3;
    private const string CatSelectDesKey = "CatSelectDesKey";

    public CageManager cageManager;
    public List<CatIcon> catIconList = new List<CatIcon>();
    public CatIcon catIconBase;
    public MessageWindow catSelectWindow;
    public UIPanel catDraggablePanel;
    public GameObject dragFillter;

    public GameObject catOverBackButton;

    public GameObject babyButton;
    public GameObject babyBackButton;

    /// <summary>
    /// Grid layout for created icons: 3 per row, each drawn 100x100, placed 120 units apart on both
    /// axes.
    /// </summary>
    private const int Row = 3;
    private const int ScaleX = 100;
    private const int ScaleY = 100;
    private const float DistanceX = 120;
    private const float DistanceY = 120;
    /// <summary>
    /// True while the panel and drag filter are in the normal layout. Open and OpenCoupling check
    /// it so each layout shift is applied once and undone once.
    /// </summary>
    private bool normalOpen = true;
    /// <summary>
    /// Height taken from the scroll clip and the drag filter in coupling mode, to make room for the
    /// mix preview.
    /// </summary>
    private float specialDistance = 150;

    public BuyDiamondButton button;
    public Cross.Android.BillingControllerCustom catBuyButton;
    public GameObject catBuyButtonObject;
    public UILabel valueLabel;
    public UILabel titleLabel;
    public UILabel desLabel;

    public UILabel menuCouplingTitle;
    public UILabel menuCouplingDes;
    public UILabel menuCouplingUpperLimit;

    public CatIcon[] couplingCatList = new CatIcon[2];
    public CouplingCheckWindow couplingCheckWindow;
    public GameObject couplingButton;
    public UILabel couplingLabel;
    public bool couplingFlag = false;
    public bool couplingEnd;
    public GameObject coupleInfo;
    public GameObject catLeftObject;
    public GameObject catRightObject;
    public CatManager catLeftIcon;
    public CatManager catRightIcon;
    public UILabel catLeftName;
    public UILabel catRightName;
    public float heartTime = 4f;
    public float heartTimer = 0f;
    public float sclAmplitude = 0.1f;
    public Vector3 heartScale;

    /// <summary>
    /// Clip region captured in CreateCatIcon. Open restores it, so CreateCatIcon (run from Start)
    /// must come before any mode switch.
    /// </summary>
    private Vector4 defaultClipRange;
    /// <summary>
    /// One-shot request read in Update. It is cleared on the next frame whether or not the window
    /// opens.
    /// </summary>
    public static bool CatSelectOpenFlag = false;

    private Vector3 pos;
    private Vector3 scl;

    /// <summary>
    /// Stored in PlayerPrefs, so it persists across sessions. Get is true while the counter is
    /// below 3. Setting true adds one, capped at 3, and setting false does nothing. Example: after
    /// three Open calls that show the hint and three SetDesLabel calls, the counter reaches 3 and
    /// the hint stops showing.
    /// </summary>
    public static bool CatSelectDesFlag
    {
        get
        {
            return (PlayerPrefs.GetInt(CatSelectDesKey, 0) < DesLimit);
        }

        set
        {
            if (value)
            {
                int num = PlayerPrefs.GetInt(CatSelectDesKey, 0);
                if (num < DesLimit)
                {
                    num++;
                    PlayerPrefs.SetInt(CatSelectDesKey, num);
                }
            }
        }
    }

    /// <summary>
    /// Frame countdowns set to 2 by OpenCouplingReserve and OpenNormalReserve. Update decrements
    /// them and opens the matching mode when one reaches 0, which gives the closing window a frame
    /// before it is reopened.
    /// </summary>
    private int openCouplingReserve = 0;
    private int openNormalReserve = 0;

    /// <summary>
    /// Cat numbers whose randomly sized kittens are never smaller than SpecialBabyCatScaleMin.
    /// </summary>
    private readonly List<int> smallCatNoList = new List<int> { 35, 38, 39 };

    /// <summary>
    /// A random kitten's scale is 0.5 plus 0.1 for each step of a roll from 0 to 4, which gives 0.5
    /// to 0.9.
    /// </summary>
    private const float BabyCatScaleMin = 0.5f;
    private const float BabyCatScaleDistance = 0.1f;
    private const int BabyCatScaleMaxNum = 5;
    private const float SpecialBabyCatScaleMin = 0.8f;

    private void Awake()
    {

    }

    private void Start()
    {
        CreateCatIcon();
    }

    private void Update()
    {
        if (CatSelectOpenFlag)
        {
            CatSelectOpenFlag = false;
            if (cageManager.catHelpManager.HelpFlag && CageManager.CatTutorialFlag)
            {
                Open();
            }
        }

        // Pulses heartScale as a sine wave with a heartTime period. With the defaults (4 s, 0.1),
        // at 1 s it is sin(π/2)·0.1 = 0.1 on each axis. Subtracting one period keeps the timer
        // small without breaking the wave.
        heartTimer += Time.deltaTime;
        heartScale = Vector3.one * (float)Math.Sin(heartTimer / heartTime * Math.PI * 2) * sclAmplitude;
        if (heartTimer >= heartTime)
        {
            heartTimer -= heartTime;
        }

        // The mix button shows only in coupling mode and only when both slots are filled.
        couplingButton.SetActive(couplingCatList[0] != null && couplingCatList[1] != null && couplingFlag);
        couplingLabel.text = MainManager.instance.GetLanguageIsJapanese(true) ? "ミックス" : "OK";

        // When a countdown is set to 2, the first Update takes it to 1 and the second takes it to
        // 0 and opens the window.
        if (openCouplingReserve > 0)
        {
            openCouplingReserve--;
            if (openCouplingReserve <= 0)
            {
                openCouplingReserve = 0;
                OpenCoupling();
            }
        }
        if (openNormalReserve > 0)
        {
            openNormalReserve--;
            if (openNormalReserve <= 0)
            {
                openNormalReserve = 0;
                Open();
            }
        }

        // While the menu is open, the kitten count is redrawn every frame as "current/capacity",
        // for example "2/5".
        if (cageManager.menuWindow.openFlag)
        {
            menuCouplingDes.text = "ねこちゃんを組み合わせると\n子猫が生まれるよ！";
            menuCouplingUpperLimit.text = (SaveData.instance.GetBabyCatNum())+"/"+(SaveData.instance.data.babyCatCapacityCurrent);
        }
    }

    /// <summary>
    /// Clears both coupling slots and rebuilds catIconList from the saved cat items. Each match is
    /// cloned from catIconBase at column count%3 and row count/3, starting at x = -120. For
    /// example, the fourth icon (count 3) goes to x = -120 and y = base y - 120.
    /// </summary>
    public void CreateCatIcon()
    {
        couplingCatList = new CatIcon[2];
        defaultClipRange = catDraggablePanel.baseClipRegion;

        catIconList.Clear();

        CatIcon spIcon = null;
        float x = -DistanceX;
        float y = catIconBase.transform.localPosition.y;
        // Ratio for resizing the template's overlay sprites along with the icon. A 200-wide sprite
        // gives 0.5, so the check, lock, heart and baby marks are halved.
        float widthRatio = CatSelectWindow.ScaleX / (float)(catIconBase.iconSprite.width);
        catIconBase.iconSprite.SetDimensions(CatSelectWindow.ScaleX, CatSelectWindow.ScaleY);
        catIconBase.checkSprite.transform.localScale *= widthRatio;
        catIconBase.lockSprite.transform.localScale *= widthRatio;
        catIconBase.heartSprite.transform.localScale *= widthRatio;
        catIconBase.babySprite.transform.localScale *= widthRatio;

        // The template is active only while icons are created from it and is hidden again
        // afterwards.
        catIconBase.gameObject.SetActive(true);

        List<Tbl_User_Item> tbl_user_catList = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat);
        Tbl_User_Item tbl_user_cat = null;
        bool setFlag = false;

        // The outer loop runs once (i = 0), so only save items whose item_id is 1 get an icon.
        for (int i = 0, iMax = 1; i < iMax; i++)
        {
            setFlag = false;
            tbl_user_cat = null;
            for (int j = 0, jMax = tbl_user_catList.Count; j < jMax; j++)
            {
                if (tbl_user_catList[j] == null) { continue; }

                if (tbl_user_catList[j].item_id == (i + 1))
                {
                    tbl_user_cat = tbl_user_catList[j];
                    setFlag = true;
                    spIcon = catIconBase.Create(tbl_user_cat, new Vector3(x + DistanceX * (catIconList.Count % Row), y - DistanceY * (catIconList.Count / Row), 0f));
                    catIconList.Add(spIcon);
                }
            }
        }

        catIconBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// Also shows or hides every icon's name label according to the name-display setting.
    /// </summary>
    public void SetCheckMark()
    {
        // 編成中マークを付ける
        // Icons in Coupling or CouplingEnd show a heart instead of a check mark; other icons are
        // left as they are.
        for (int i = 0, iMax = catIconList.Count; i < iMax;i++)
        {
            if (catIconList[i] == null) { continue; }

            if (catIconList[i].useFlag == (int)ORMAccess.UseFlagType.Coupling || catIconList[i].useFlag == (int)ORMAccess.UseFlagType.CouplingEnd)
            {
                catIconList[i].checkSprite.gameObject.SetActive(false);
                catIconList[i].heartSprite.gameObject.SetActive(true);
            }
        }

        bool nameDispFlag = Setting.SettingNameDispFlag;
        for (int i = 0, iMax = catIconList.Count; i < iMax;i++)
            catIconList[i].nameLabel.gameObject.SetActive(nameDispFlag);
    }

    /// <summary>
    /// Shows the cat-get message window. A negative catNo is treated as a connection failure: the
    /// message changes and no icon is updated. Otherwise the icon with that catNo is set to Get and
    /// turned white, but only if the save list has an item whose item_id equals that icon's list
    /// index plus one.
    /// </summary>
    public void SetUseFlag(int catNo)
    {
        //ねこゲットのウインドウを出す
        catOverBackButton.SetActive(true);
        if (catNo < 0)
        {
            cageManager.catOverWindow.text = !MainManager.instance.GetLanguageIsJapanese(false) ? "Connection Error." : "通信が失敗してるよ。";
            return;
        }
        cageManager.catOverWindow.text = !MainManager.instance.GetLanguageIsJapanese(false) ? "Get new Cat!" : "ねこちゃんゲットしたよ。";

        for (int i = 0, iMax = catIconList.Count; i < iMax;i++)
        {
            if (catIconList[i].catManager.catNo != catNo) { continue; }
            
            for(int j = 0, jMax = SaveData.instance.tbl_user_catList.Count;j < jMax; j++)
            {
                if (SaveData.instance.tbl_user_catList[j].item_id == (i + 1))
                {
                    catIconList[i].useFlag = (int)ORMAccess.UseFlagType.Get;
                    catIconList[i].iconSprite.color = Color.white;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Linear search that needs both catNo and identityNo to match. It returns null when none does.
    /// </summary>
    public CatIcon GetCatIcon(int catNo,int identityNo)
    {
        for (int i = 0, iMax = catIconList.Count; i < iMax;i++)
        {
            if (catIconList[i].catManager.catNo == catNo && catIconList[i].catManager.identityNo == identityNo)
            {
                return catIconList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Switches to normal mode. CheckCatDisp on the cage manager is registered as the only
    /// close-finish action. If the window was in coupling layout, the clip, panel position and drag
    /// filter are restored. SetCouplingFlag(false) then clears any chosen pair.
    /// </summary>
    public void Open()
    {
        catSelectWindow.closeFinishMethodList.Clear();
        catSelectWindow.closeFinishMethodList.Add(new Cross.CallMethod(cageManager.gameObject, "CheckCatDisp"));

        //赤ちゃんボタンを追加/非表示
        babyButton.SetActive(true && CageManager.CatTutorialFlag);
        //赤ちゃんボタンを追加
        babyBackButton.SetActive(false);

        if (!normalOpen)
        {
            normalOpen = true;
            catDraggablePanel.baseClipRegion = defaultClipRange;
            catDraggablePanel.clipOffset = Vector3.zero;
            catDraggablePanel.transform.localPosition = Vector3.zero;
            // Reverses the coupling layout: the filter moves up 75 and grows 150 in y scale.
            pos = dragFillter.transform.localPosition;
            pos.y += specialDistance / 2f;
            dragFillter.transform.localPosition = pos;
            scl = dragFillter.transform.localScale;
            scl.y += specialDistance;
            dragFillter.transform.localScale = scl;
        }
        SetCouplingFlag(false);

        titleLabel.text = !MainManager.instance.GetLanguageIsJapanese(false) ? "Cat Select" : "にゃんこ選択";

        // The hint is shown only while the PlayerPrefs counter is below its limit. Open does not
        // raise the counter itself.
        if (CatSelectDesFlag)
        {
            desLabel.text = !MainManager.instance.GetLanguageIsJapanese(false) ? "Long press to appear \nname input screen" : "にゃんこ長押しで名前をつけよう！";
            desLabel.gameObject.SetActive(true);
        }
        else
        {
            desLabel.gameObject.SetActive(false);
        }

        //ミックス部分非表示
        coupleInfo.SetActive(false);

        //check表示
        SetCheckMark();

        catSelectWindow.Open();
    }

    /// <summary>
    /// When there is room for another kitten, it closes the window and opens coupling mode two
    /// frames after the close finishes. When there is no room, CheckBabyCapacity has already shown
    /// the full message or the buy window, and the window stays open.
    /// </summary>
    void CloseNormalAndOpenCoupling()
    {
        if (!CheckBabyCapacity())
        {
            // The callback is named by string, so the method's name must match this string.
            catSelectWindow.closeFinishMethodList.Add(new Cross.CallMethod(gameObject, "OpenCouplingReserve"));
            catSelectWindow.Close();
        }
    }

    void CloseCouplingAndOpenNormal()
    {
        catSelectWindow.closeFinishMethodList.Add(new Cross.CallMethod(gameObject, "OpenNormalReserve"));
        catSelectWindow.Close();
    }

    /// <summary>
    /// If save data already holds a pair in Coupling or CouplingEnd, it opens the check window for
    /// that pair (last argument false) instead of the picker. Otherwise it checks kitten capacity,
    /// then switches to the coupling layout and clears the slots so the player can pick two cats.
    /// </summary>
    public void OpenCoupling()
    {
        catSelectWindow.closeFinishMethodList.Clear();
        catSelectWindow.closeFinishMethodList.Add(new Cross.CallMethod(cageManager.gameObject, "CheckCatDisp"));

        //赤ちゃんボタンを追加/非表示
        babyButton.SetActive(false);
        //赤ちゃんボタンを追加
        babyBackButton.SetActive(true && CageManager.CatTutorialFlag);

        // CheckCoupling also fills couplingCatList and the left and right previews from the saved
        // coupling state.
        if (CheckCoupling())
        {
            //2匹選んだ場合は確認ウインドウ表示
            couplingCheckWindow.Open(
                couplingCatList[0].catManager.catNo,
                couplingCatList[0].catManager.identityNo,
                couplingCatList[0].catManager.scale,
                couplingCatList[1].catManager.catNo,
                couplingCatList[1].catManager.identityNo,
                couplingCatList[1].catManager.scale,
                false);
        }
        else
        {
            if (CheckBabyCapacity()) { return; }

            if (normalOpen)
            {
                normalOpen = false;
                // Coupling layout: the clip height shrinks by 150 and its centre moves up 75, the
                // panel moves to y = -141, and the drag filter moves down 75 and shrinks 150 in y
                // scale. Open undoes each step.
                Vector4 value = defaultClipRange;
                value.y += specialDistance / 2f;
                value.w -= specialDistance;
                catDraggablePanel.baseClipRegion = value;
                catDraggablePanel.clipOffset = Vector3.zero;
                catDraggablePanel.transform.localPosition = Vector3.down * 141;
                pos = dragFillter.transform.localPosition;
                pos.y -= specialDistance / 2f;
                dragFillter.transform.localPosition = pos;
                scl = dragFillter.transform.localScale;
                scl.y -= specialDistance;
                dragFillter.transform.localScale = scl;
            }
            SetCouplingFlag(true);

            titleLabel.text = !MainManager.instance.GetLanguageIsJapanese(false) ? "Cat Select" : "にゃんこ選択";
            desLabel.text = !MainManager.instance.GetLanguageIsJapanese(false) ? "Please choose a cat to be coupling" : "ミックスさせるにゃんこを選んでね";
            desLabel.gameObject.SetActive(true);

            //ミックス部分表示
            coupleInfo.SetActive(true);
            catLeftObject.SetActive(couplingCatList[0] != null);
            catRightObject.SetActive(couplingCatList[1] != null);

            //check表示
            SetCheckMark();

            catSelectWindow.Open();
        }
    }

    /// <summary>
    /// Returns true, and stops coupling, when kittens have reached the current capacity. If the
    /// count has also reached the absolute maximum it shows a full message; otherwise it opens the
    /// purchase window for more capacity. Example: capacity 5, max 10, 5 kittens gives the buy
    /// window and true.
    /// </summary>
    bool CheckBabyCapacity()
    {
        int babyNum = SaveData.instance.GetBabyCatNum();
        if (babyNum >= SaveData.instance.data.babyCatCapacityCurrent)
        {
            if(babyNum >= SaveData.babyCatCapacityMax)
                cageManager.OpenCatOverWindow(!MainManager.instance.GetLanguageIsJapanese(false) ? "Kitten is full!" : "子猫がいっぱいです。\nこれ以上拡張出来ません。");
            else
            {
                button.itemType = BuyDiamondButton.ItemType.BabyCapacity;
                button.OpenBuyWindow();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fills the slots from icons whose useFlag is Coupling or CouplingEnd, and sets couplingEnd if
    /// any is CouplingEnd. It returns true only when both slots are filled. Slots that are already
    /// taken are not cleared first, and extra matches beyond two are dropped.
    /// </summary>
    public bool CheckCoupling()
    {
        bool couplingCatFlag = false;
        couplingEnd = false;
        //配合中のにゃんこを探す
        for (int i = 0, iMax = catIconList.Count; i < iMax;i++)
        {
            if (catIconList[i] == null) { continue; }

            if (catIconList[i].useFlag == (int)ORMAccess.UseFlagType.Coupling)
            {
                couplingCatFlag = true;
                AddCouplingCatArray(catIconList[i]);
            }
            else if (catIconList[i].useFlag == (int)ORMAccess.UseFlagType.CouplingEnd)
            {
                couplingCatFlag = true;
                couplingEnd = true;
                AddCouplingCatArray(catIconList[i]);
            }
        }
        return (couplingCatFlag && couplingCatList != null && couplingCatList[0] != null && couplingCatList[1] != null);
    }

    /// <summary>
    /// Puts the icon in the first empty slot. Slot 0 drives the left preview and slot 1 the right
    /// one. catNo and scale are set before InitOnEnable, so the preview cat is built with them. If
    /// both slots are full, nothing happens.
    /// </summary>
    public void AddCouplingCatArray(CatIcon catIcon)
    {
        //配合に空いてる枠を探して追加
        for (int i = 0, iMax = couplingCatList.Length; i < iMax;i++)
        {
            if (couplingCatList[i] == null)
            {
                couplingCatList[i] = catIcon;
                if (i == 0)
                {
                    catLeftObject.SetActive(true);
                    catLeftIcon.catNo = catIcon.catManager.catNo;
                    catLeftIcon.scale = catIcon.catManager.scale;
                    catLeftIcon.InitOnEnable();
                    catLeftName.text = catIcon.nameLabel.text;
                }
                else
                {
                    catRightObject.SetActive(true);
                    catRightIcon.catNo = catIcon.catManager.catNo;
                    catRightIcon.scale = catIcon.catManager.scale;
                    catRightIcon.InitOnEnable();
                    catRightName.text = catIcon.nameLabel.text;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Frees the slot holding this icon and hides its preview side. The other slot is not moved, so
    /// the next AddCouplingCatArray fills the freed slot.
    /// </summary>
    public void RemoveCouplingCatArray(CatIcon catIcon)
    {
        //選択の解除
        for (int i = 0, iMax = couplingCatList.Length; i < iMax;i++)
        {
            if (couplingCatList[i] == null) { continue; }

            if (couplingCatList[i] == catIcon)
            {
                couplingCatList[i] = null;
                if (i == 0)
                    catLeftObject.SetActive(false);
                else
                    catRightObject.SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// Hides the heart on any chosen icon and empties both slots. It indexes 0 and 1 directly, so
    /// the array must keep length 2.
    /// </summary>
    private void SetCouplingFlag(bool couplingFlag)
    {
        this.couplingFlag = couplingFlag;

        for (int i = 0, iMax = couplingCatList.Length; i < iMax;i++)
        {
            if (couplingCatList[i] == null) { continue; }

            couplingCatList[i].heartSprite.gameObject.SetActive(false);
        }
        couplingCatList[0] = null;
        couplingCatList[1] = null;
    }

    /// <summary>
    /// Reopens the check window for the chosen pair with the last argument true. It does nothing
    /// unless both slots are filled.
    /// </summary>
    void OpenCouplingDes()
    {
        if (couplingCatList == null || couplingCatList[0] == null || couplingCatList[1] == null)
        {
            return;
        }
        couplingCheckWindow.Open(
            couplingCatList[0].catManager.catNo,
            couplingCatList[0].catManager.identityNo,
            couplingCatList[0].catManager.scale,
            couplingCatList[1].catManager.catNo,
            couplingCatList[1].catManager.identityNo,
            couplingCatList[1].catManager.scale,
            true);
    }

    /// <summary>
    /// Commits the chosen pair: each cat gets SaveData.CouplingTime as its rest time and the
    /// Coupling flag, in save data and on its icon, and then the cat caches are reloaded. Both
    /// windows close, and coupling mode is reopened after the check window's close. Finally it
    /// sends an action record with both cat numbers, which requires both slots to be filled.
    /// </summary>
    void StartCoupling()
    {
        //選択中にゃんこの時間設定を86400(秒)に書き換え
        for (int i = 0, iMax = couplingCatList.Length; i < iMax; i++)
        {
            if (couplingCatList[i] == null) { continue; }

            SaveData.instance.oRMAccess.UpdateRestTime(
                ORMAccess.CategoryType.Cat,
                couplingCatList[i].catManager.catNo,
                couplingCatList[i].catManager.identityNo,
                SaveData.CouplingTime,
                ORMAccess.UseFlagType.Coupling);

            couplingCatList[i].useFlag = (int)ORMAccess.UseFlagType.Coupling;
        }
        SaveData.instance.LoadUserCat();
        SaveData.instance.LoadCouplingCat();
        couplingCheckWindow.window.closeFinishMethodList.Add(new Cross.CallMethod(gameObject, "OpenCouplingReserve"));
        couplingCheckWindow.window.Close();
        catSelectWindow.Close();

        ObveZa.MonoBehaviour.WWW.Json.JsonOperation jsonOperation = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create
        (
            "https://game-server.example/web/rest/history/insertUserAction",
            new string[]
                {
                "device_id", Global.deviceId,
                "action_state01", couplingCatList[0].catManager.catNo.ToString(),
                "action_state02", couplingCatList[1].catManager.catNo.ToString(),
                "action_category", "100",
                "app_ver", "1"
                }
        );
        jsonOperation.Start();
    }

    void OpenCouplingReserve()
    {
        openCouplingReserve = 2;
    }

    void OpenNormalReserve()
    {
        openNormalReserve = 2;
    }

    /// <summary>
    /// Goes through the candidate list in order. It skips cats whose number matches an owned
    /// item_id and rolls for the others. Example: with percentage 30, rolls 0–29 succeed, a 30%
    /// chance. It returns the first cat that succeeds, or -1 if none does.
    /// </summary>
    int CheckNewCat()
    {
        //セーブデータをロードし、現在持っているねこの情報を取得する
        List<Tbl_User_Item> tbl_user_catList = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat);
        bool ownedFlag = false;

        List<CatSelectWindow.MixCat> locusCatList = new List<CatSelectWindow.MixCat>();

        for (int j = 0, jMax = locusCatList.Count; j < jMax; j++)
        {
            if (locusCatList[j] == null) { continue; }

            //新ねこを図鑑IDから探す
            ownedFlag = false;
            for (int i = 0, iMax = tbl_user_catList.Count; i < iMax; i++)
            {
                if (tbl_user_catList[i] == null) { continue; }
                //図鑑から持ちねこに既に含まれているかどうか
                if (locusCatList[j].catNo == tbl_user_catList[i].item_id)
                {
                    ownedFlag = true;
                    break;
                }
            }
            //図鑑から見つかった場合は抽選して成功ならそのにゃんこが産まれる
            if (!ownedFlag && UnityEngine.Random.Range(0, 100) < locusCatList[j].percentage) { return locusCatList[j].catNo; }

        }

        return -1;
    }

    /// <summary>
    /// Chooses the kitten and finishes the coupling. A cat from CheckNewCat is born at scale 1.
    /// Otherwise one parent is picked with a 50% chance and the scale is random. The kitten is then
    /// animated and granted, the parents are reset to Get with rest time 0, and the caches are
    /// reloaded.
    /// </summary>
    void FinishCoupling()
    {
        int catNo = -1;
        float scale = 0;

        //新しいにゃんこが手に入ってる場合はそのにゃんこ、ない場合はランダム
        catNo = CheckNewCat();
        bool newCatFlag = (catNo != -1);
        if (newCatFlag)
        {
            scale = 1;
        }
        else
        {
            // A roll of 0–4 gives a scale of 0.5–0.9. For example, a roll of 1 gives 0.6, and if
            // the chosen parent is cat 38 this is raised to 0.8.
            scale = BabyCatScaleMin + UnityEngine.Random.Range(0, BabyCatScaleMaxNum) * BabyCatScaleDistance;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                catNo = couplingCatList[0].catManager.catNo;
            }
            else
            {
                catNo = couplingCatList[1].catManager.catNo;
            }

            for(int i = 0, iMax = smallCatNoList.Count; i < iMax;i++)
            {
                if (catNo == smallCatNoList[i])
                {
                    if (scale < SpecialBabyCatScaleMin)
                    {
                        scale = SpecialBabyCatScaleMin;
                    }
                    break;
                }
            }
        }
        int identityNo = MainManager.instance.GetIdentityNo(ORMAccess.CategoryType.Cat, catNo);
        //新ねこ作成処理
        couplingCheckWindow.StartBabyAnimation(catNo, identityNo, scale, couplingCatList[0], couplingCatList[1], newCatFlag);

        //選択状態を解除し、次の配合開始まで時間操作をしなくても選択できるようにreadyタイムをいれる
        for (int i = 0, iMax = couplingCatList.Length; i < iMax; i++)
        {
            if (couplingCatList[i] == null) { continue; }

            SaveData.instance.oRMAccess.UpdateRestTime(
                ORMAccess.CategoryType.Cat,
                couplingCatList[i].catManager.catNo,
                couplingCatList[i].catManager.identityNo,
                0,
                ORMAccess.UseFlagType.Get);

            couplingCatList[i].useFlag = (int)ORMAccess.UseFlagType.Get;
        }

        //アイテムを取得する処理
        BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, catNo, 1, (int)(scale * 100), false);
        SaveData.instance.LoadUserCat();
        SaveData.instance.LoadCouplingCat();
    }
   
    /// <summary>
    /// Restarts coupling with SaveData.CouplingTime after a successful purchase.
    /// </summary>
    void BuySuccessCoupling()
    {
        SaveData.instance.InitCouplingCat(SaveData.CouplingTime);
    }

    /// <summary>
    /// Counts one more showing of the long-press hint, then hides the label at once if that reached
    /// the limit.
    /// </summary>
    public void SetDesLabel()
    {
        CatSelectDesFlag = true;
        if (!CatSelectDesFlag)
        {
            desLabel.gameObject.SetActive(false);
        }
    }
}

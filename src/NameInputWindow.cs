/*
 * Shows a name-entry window, either for the player's name or, when catNameFlag is set, for a cat's
 * name. Start decides whether to open it by itself for first-time player naming. Open and
 * OpenCatName load the current name into nameWork and the input, set the prompt text through
 * InitText, then open the window. SaveUserName skips writing when the input still equals nameWork.
 * Player names go to save data and set a PlayerPrefs flag; cat names go through ORMAccess, keyed
 * by catNo and identityNo. When babyCatNameFlag is set, the current scene is reloaded afterward.
 */
using UnityEngine;

public class NameInputWindow : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key whose value 1 means the player name has been saved at least once.
    /// </summary>
    private const string AlreadyNameInputFlag_SaveKey = "AlreadyNameInputFlag";

    public UIInput inputName;
    public MessageWindow window;

    private string nameWork;
    /// <summary>
    /// Stay -1 until OpenCatName supplies them; SaveUserName passes them to UpdateName.
    /// </summary>
    private int catNo = -1;
    private int identityNo = -1;

    public UILabel titleText;

    /// <summary>
    /// Read from PlayerPrefs on every access with default 0, so it is false until SaveUserName
    /// writes 1.
    /// </summary>
    public static bool AlreadyNameInputFlag
    {
        get { return PlayerPrefs.GetInt(AlreadyNameInputFlag_SaveKey, 0) == 1; }
        private set { }
    }

    public bool catNameFlag = false;
    public bool babyCatNameFlag = false;
    public HelpManager catHelpManager = null;

	// Use this for initialization
    public void Start()
    {
        if (catNameFlag == false)
        {
            // No auto-open when a name was already entered, or in cat mode outside the Cage scene,
            // or in cat mode while the help manager's HelpFlag is false.
            if ((AlreadyNameInputFlag == true) ||
                ((MainManager.instance.catFlag == true) && (Application.loadedLevelName != "Cage")) ||
                ((MainManager.instance.catFlag == true) && (catHelpManager !=null) && (catHelpManager.HelpFlag==false)))
            {
                return;
            }

            nameWork = string.Empty;
            inputName.text = nameWork;

            inputName.defaultText = MainManager.instance.GetLanguageIsJapanese() ? "10文字以内で入力してください" : "in 10 characters or less.";

            window.openFlag = true;
        }
        else
        {
            nameWork = string.Empty;
            inputName.text = nameWork;
        }

        InitText();
    }

     

	// Update is called once per frame
    void Update()
    {

    }

    private void SaveUserName()
    {
        // An empty player name is refused with the window left open; an empty cat name passes on.
        if ((catNameFlag == false) && (inputName.text == string.Empty))
        {
            return;
        }

        window.Close();

        // An unchanged name writes nothing, but a baby cat still gets its scene reload.
        if (nameWork == inputName.text)
        {
            if (babyCatNameFlag == true)
            {
                SceneManager2.instance.Load(Application.loadedLevelName);
            }

            return;
        }

        if (catNameFlag == false)
        {
            // The name is stored before InitUserStatus runs, and the flag then stops Start from
            // opening the window again.
            SaveData.instance.data.userName = inputName.text;
            MainManager.instance.InitUserStatus();
            PlayerPrefs.SetInt(AlreadyNameInputFlag_SaveKey, 1);
        }
        else
        {
            SaveData.instance.oRMAccess.UpdateName(ORMAccess.CategoryType.Cat, catNo, identityNo, inputName.text);
        }

        SaveData.instance.Save();

        if (babyCatNameFlag == true)
        {
            SceneManager2.instance.Load(Application.loadedLevelName);
        }
    }

    private void InitText()
    {
        // Player names are prompted with a 10-character limit and cat names with 8; the title
        // depends on catFlag or babyCatNameFlag.
        if (catNameFlag == false)
        {
            inputName.defaultText = MainManager.instance.GetLanguageIsJapanese() ?
                    "10文字以内で入力してください" : "in 10 characters or less.";

            if (MainManager.instance.catFlag == true)
            {
                titleText.text = MainManager.instance.GetLanguageIsJapanese() ? "お家の名前を決めましょう！" : "Please enter house name";
            }
            else
            {
                titleText.text = MainManager.instance.GetLanguageIsJapanese() ? "名前を決めましょう！" : "Please enter name";
            }
        }
        else
        {
            inputName.defaultText = MainManager.instance.GetLanguageIsJapanese() ? 
            "8文字以内で入力してください" : "in 8 characters or less.";

            if (babyCatNameFlag == true)
            {
                titleText.text = MainManager.instance.GetLanguageIsJapanese() ? "さっそく名前を決めましょう！" : "Please enter cat name";
            }
            else
            {
                titleText.text = MainManager.instance.GetLanguageIsJapanese() ? "にゃんこの名前を決めましょう！" : "Please enter cat name";
            }
        }
    }

    public void Open()
    {
        // The saved name becomes the baseline, so submitting it unchanged skips saving.
        nameWork = SaveData.instance.data.userName;
        inputName.text = nameWork;
        InitText();
        window.Open();
    }

    public void OpenCatName(string name, int catNo, int identityNo)
    {
        this.catNo = catNo;
        this.identityNo = identityNo;

        nameWork = name;
        inputName.text = nameWork;

        InitText();
        window.Open();
    }
}

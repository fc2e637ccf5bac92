/*
 * Drives the mixing dialog in two modes chosen by Open. In confirm mode it shows the OK button for
 * StartCoupling. Otherwise it shows either the finish button, once SaveData.couplingFinish is
 * true, or the countdown and time-shortening button. Update redraws the buttons and text every
 * frame until a kitten is shown. StartBabyAnimation then takes over the same window and queues
 * OpenBabyName on its close callbacks, so the name input follows the closing.
 */
using UnityEngine;

/// <summary>
/// ミックスする2匹の確認(OK で StartCoupling)と、ミックス中の残り時間、時間短縮、
/// 終わったら誕生(FinishCoupling)と子猫の名前入力
/// </summary>
public class CouplingCheckWindow : MonoBehaviour
{
	public CatSelectWindow catSelectWindow;
	public MessageWindow window;
	public CatManager catLeftIcon;
	public CatManager catRightIcon;
	public UILabel textLabel;
	public GameObject okButton;
	public GameObject finishButton;
	public GameObject shorteningButton;
	public GameObject babyObject;
	public CatManager babyIcon;
	public NameInputWindow babyNameInputWindow;

	private bool confirmFlag;
	private int babyCatNo;
	private int babyIdentityNo;

	/// <summary>
	/// confirm が true なら開始の確認、false ならミックス中の様子を開きます
	/// </summary>
	public void Open(int catNo1, int identityNo1, float scale1, int catNo2, int identityNo2, float scale2, bool confirm)
	{
		confirmFlag = confirm;
		SetIcon(catLeftIcon, catNo1, identityNo1, scale1);
		SetIcon(catRightIcon, catNo2, identityNo2, scale2);
		babyObject.SetActive(false);
		// Callbacks left from an earlier birth are cleared, so closing this dialog does not reopen
		// a name input.
		window.closeFinishMethodList.Clear();
		window.Open();
	}

	void SetIcon(CatManager icon, int catNo, int identityNo, float scale)
	{
		icon.catNo = catNo;
		icon.identityNo = identityNo;
		icon.scale = scale;
		icon.InitOnEnable();
	}

	void Update()
	{
		// Stops refreshing once the kitten is shown, so StartBabyAnimation's text and hidden
		// buttons stay as they are.
		if (!window.openFlag || babyObject.activeSelf)
		{
			return;
		}
		bool jp = MainManager.instance.GetLanguageIsJapanese(false);
		bool finish = !confirmFlag && SaveData.instance.couplingFinish;
		okButton.SetActive(confirmFlag);
		finishButton.SetActive(finish);
		shorteningButton.SetActive(!confirmFlag && !finish);
		if (confirmFlag)
		{
			textLabel.text = jp ? "この2匹をミックスする？\n24時間で子猫が生まれるよ" : "Mix these two cats?\nA kitten is born in 24 hours.";
		}
		else if (finish)
		{
			textLabel.text = jp ? "子猫が生まれるよ！" : "A kitten is born!";
		}
		else
		{
			float restTime = 0f;
			for (int i = 0; i < SaveData.instance.couplingCatList.Count; i++)
			{
				// The longest remaining time among the mixing cats is shown.
				restTime = Mathf.Max(restTime, SaveData.instance.couplingCatList[i].restTime);
			}
			System.TimeSpan ts = System.TimeSpan.FromSeconds((int)restTime);
			// Hours come from TotalHours, so a value past a day is not wrapped. Example: 90061
			// seconds shows as "25:01:01".
			textLabel.text = (jp ? "あと " : "Rest ") + ((int)ts.TotalHours).ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
		}
	}

	void StartCoupling()
	{
		// The button actions are forwarded by name to CatSelectWindow, which holds the mixing
		// logic.
		catSelectWindow.SendMessage("StartCoupling");
	}

	void FinishCoupling()
	{
		catSelectWindow.SendMessage("FinishCoupling");
	}

	/// <summary>
	/// 生まれた子猫を見せ、閉じたら名前を聞きます
	/// </summary>
	public void StartBabyAnimation(int catNo, int identityNo, float scale, CatIcon parent1, CatIcon parent2, bool newCat)
	{
		babyCatNo = catNo;
		babyIdentityNo = identityNo;
		finishButton.SetActive(false);
		shorteningButton.SetActive(false);
		babyObject.SetActive(true);
		SetIcon(babyIcon, catNo, identityNo, scale);
		bool jp = MainManager.instance.GetLanguageIsJapanese(false);
		if (newCat)
		{
			textLabel.text = jp ? "新しいにゃんこが生まれたよ！" : "A new cat is born!";
		}
		else
		{
			textLabel.text = (jp ? "子猫が生まれたよ！\n大きさ " : "A kitten is born!\nSize ") + (int)(scale * 100) + "%";
		}
		// The close callbacks are replaced so that closing the window opens the kitten's name
		// input exactly once.
		window.closeFinishMethodList.Clear();
		window.closeFinishMethodList.Add(new Cross.CallMethod(gameObject, "OpenBabyName"));
	}

	void OpenBabyName()
	{
		babyNameInputWindow.OpenCatName(string.Empty, babyCatNo, babyIdentityNo);
	}
}

/*
 * Drives a settings screen. It writes Japanese or English text into its labels from two separate
 * language choices, one general and one for buttons, toggles saved sound, SE, notification and
 * name-display flags, and keeps check sprites matching those flags. Start translates sprites, sets
 * the text and the row layout, then marks the two language check pairs. The language buttons save
 * the choice to PlayerPrefs, retranslate sprites through MainManager and rerun InitSetting so the
 * labels follow. Every sprite refresh does nothing while settingLogoFade is set.
 */
using UnityEngine;
using System.Collections.Generic;


public class Setting : MonoBehaviour {

	//設定の表示タイプ
	const string SettingNameDispKey = "SettingNameDispKey";

	//ロゴのスプライト
	public UISprite settingLogo = null;
	//ロゴを動かすかどうか
	public bool settingLogoFade = false;

	//メッセージウィンドウ
	public MessageWindow window = null;
	
	public GameObject Filter = null;

	//通知
	public UILabel notificationLabel = null;
	//言語
	public UILabel languageLabel = null;
	//ボタンの言語
	public UILabel buttonLanguageLabel = null;
	//名前の設定
	public UILabel nameInputLabel = null;
	//名前の設定ボタン
	public UILabel nameInputButtonLabel = null;
	//ヘルプ
	public UILabel helpLabel = null;
	//ネコの名前
	public UILabel catNameLabel = null;
	//説明
	public UILabel descriprionLabel = null;


	//名前入力窓
	public NameInputWindow nameInputWindow = null;

	//引継ぎコードのタイトル
	public UILabel deviceChangeCodeTitleLabel = null;
	//引継ぎコードの説明文
	public UILabel deviceChangeCodeDesLabel = null;
	//引継ぎコードの取得
	public UILabel getChangeCodeLabel = null;
	//引継ぎ実行
	public UILabel executeDeviceChangeLabel = null;


	/// <summary>
	/// Set by the first InitSetting call so the row layout pass runs only once, while later calls
	/// from the language buttons only refresh text.
	/// </summary>
	private bool create = false;

    /// <summary>
    /// One row of the settings list: its root object, its visibility rules, and distance, its
    /// offset from the previous row, which InitSetting fills in.
    /// </summary>
    [System.Serializable]
    public class Contents
    {
        public GameObject col;
        
        public bool catOnly;

        public bool androidOnly;

        public Vector3 distance;
    }
    /// <summary>
    /// Rows are laid out in list order, each placed relative to the previous visible row.
    /// </summary>
    public List<Contents> contentsList = new List<Contents>();

	//フラグチェックのスプライト群
	public UISprite SoundCheckSprite = null;
	public UISprite SECheckSprite = null;
	public UISprite NotificationCheckSprite = null;
	public UISprite nameDispCheckSprite = null;
	public UISprite LanguageJpCheckSprite = null;
	public UISprite LanguageEnCheckSprite = null;
	public UISprite ButtonLanguageJpCheckSprite = null;
	public UISprite ButtonLanguageEnCheckSprite = null;

	private void Start () {
		// Sprites are translated first, then labels and layout are set, then the language check
		// pairs.
		MainManager.instance.AllSpriteTranslationInit();
		InitSetting();
		InitLanguage();
		InitButtonLanguage();
	}

	//セッティング画面を初期化
	private void InitSetting () {
		// GetLanguageIsJapanese(false) reads the general language setting and
		// GetLanguageIsJapanese(true) reads the button-language setting, so labels and button
		// captions can be in different languages.
		if( MainManager.instance.GetLanguageIsJapanese( false ) ) {
			notificationLabel.text = "・通知";
			languageLabel.text = "・言語";
			buttonLanguageLabel.text = "・ボタン";
			nameInputLabel.text = "・名前";
			catNameLabel.text = "・にゃんこ名";
			helpLabel.text = "・ヘルプ";
			descriprionLabel.text = "・説明";
		}
		else {
			notificationLabel.text = "・NOTIFICATION";
			languageLabel.text = "・LANGUAGE";
			buttonLanguageLabel.text = "・BUTTON";
			nameInputLabel.text = "・NAME";
			catNameLabel.text = "・CAT NAME";
			helpLabel.text = "・HELP";
			descriprionLabel.text = "・DESCRIPTION";
		}

		if( MainManager.instance.GetLanguageIsJapanese( true ) ) {
			nameInputButtonLabel.text = "確認・変更";
			getChangeCodeLabel.text = "発行";
			executeDeviceChangeLabel.text = "引継ぎ";
		}
		else  {
			nameInputButtonLabel.text = "Change";
			getChangeCodeLabel.text = "PUBLISH";
			executeDeviceChangeLabel.text = "TAKE OVER";
		}

		InitChangeDeviceCodeText();

		//create.
		if( create ) {
			return;
		}
		create = true;

		// With isAndroid false, the androidOnly test never hides a row and the outer condition
		// depends only on catFlag being false.
		bool isAndroid = false;
		
        if( MainManager.instance.catFlag == false || isAndroid ) {
            //位置の差分を取得します.
            for( int i = contentsList.Count - 1; i > 0; i-- ) {
                if( contentsList[ i ] == null ) {
                    continue;
                }

                if( contentsList[ i - 1 ] != null ) {
                    contentsList[ i ].distance = contentsList[ i ].col.transform.localPosition - contentsList[ i - 1 ].col.transform.localPosition;
                }
            }

            int prevNum = 0;

            bool isFirst = true;
            for( int i = 0, max = contentsList.Count; i < max; i++ ) {
                if( contentsList[ i ] == null ) {
                    continue;
                }

                // A row is hidden when it is cat-only and catFlag is false; a hidden row is
                // skipped and does not become the anchor.
                if( (     contentsList[ i ].catOnly && MainManager.instance.catFlag == false )
                ||  (     contentsList[ i ].androidOnly && isAndroid != false ) ) {
                    contentsList[ i ].col.SetActive(false);
                } else {
                    // prevNum is still 0 here, so the first visible entry takes entry 0's
                    // original position.
                    if( isFirst ) {
                        isFirst = false;
                        contentsList[ i ].col.transform.localPosition = contentsList[ prevNum ].col.transform.localPosition;
                    } else if( i != prevNum && contentsList[ prevNum ] != null ) {
                        // Each later visible row goes to the last visible row's new position plus
                        // its own stored offset, which closes the gap left by a hidden row.
                        // Example: with rows at 0, -80 and -160 and the middle one hidden, the
                        // third row goes to 0 + (-80) = -80.
                        contentsList[ i ].col.transform.localPosition = contentsList[ prevNum ].col.transform.localPosition + contentsList[ i ].distance;
                    }
                    // prevNum tracks the last visible entry placed, which is the anchor for the
                    // next one.
                    prevNum = i;
                }
            }
        }
	}

	/// <summary>
	/// Four check sprites and the contact ID are refreshed from saved state every frame; the
	/// language check pairs change only in Start and in the language buttons.
	/// </summary>
	private void Update () {
		MuteButtonSpriteUpdate();
		MuteSEButtonSpriteUpdate();
		NotificationSpriteUpdate();
		NameDispSpriteUpdate();

		UpdateContactID();
	}

	//フラグのトグル
	private void ToggleMute () {
		// Flips the saved flag, then plays the BGM when unmuted and stops it when muted.
		SaveData.instance.data.muteFlag = !SaveData.instance.data.muteFlag;
		MuteButtonSpriteUpdate();
		if( !SaveData.instance.data.muteFlag ) {
			MainManager.instance.bgm.Play();
		}
		else {
			MainManager.instance.bgm.Stop();
		}
	}
	//サウンドチェックのボタンの内容を更新
	private void MuteButtonSpriteUpdate () {
		if (settingLogoFade) {
			return;
		}
		if (!SaveData.instance.data.muteFlag) {
			if (!SoundCheckSprite.gameObject.activeSelf) {
				SoundCheckSprite.gameObject.SetActive(true);
			}
		} else {
			if (SoundCheckSprite.gameObject.activeSelf) {
				SoundCheckSprite.gameObject.SetActive(false);
			}
		}
	}

	//フラグのトグル
	private void ToggleMuteSE () {
		// Muting SE stops every sound through StopSoundAll; unmuting starts none.
		SaveData.instance.data.muteSEFlag = !SaveData.instance.data.muteSEFlag;
		MuteSEButtonSpriteUpdate();
		if( SaveData.instance.data.muteSEFlag ) {
			MainManager.instance.StopSoundAll();
		}
	}
	//SEチェックのボタンの内容を更新
	private void MuteSEButtonSpriteUpdate () {
		if (settingLogoFade) {
			return;
		}
		if (!SaveData.instance.data.muteSEFlag) {
			if (!SECheckSprite.gameObject.activeSelf) {
				SECheckSprite.gameObject.SetActive(true);
			}
		} else {
			if (SECheckSprite.gameObject.activeSelf) {
				SECheckSprite.gameObject.SetActive(false);
			}
		}
	}

	//フラグのトグル
	private void ToggleNotification () {
		SaveData.instance.data.notificationFlag = !SaveData.instance.data.notificationFlag;
		NotificationSpriteUpdate();
		// After the saved flag flips, GrowthPushComponent is told about the change.
		GrowthPushComponent.ChangeNotificationFlag();
		
	}

	//プッシュ通知の設定のスプライトを更新
	private void NotificationSpriteUpdate () {
		if (settingLogoFade) {
			return;
		}
		if (!SaveData.instance.data.notificationFlag) {
			if (!NotificationCheckSprite.gameObject.activeSelf) {
				NotificationCheckSprite.gameObject.SetActive(true);
			}
		} else {
			if (NotificationCheckSprite.gameObject.activeSelf) {
				NotificationCheckSprite.gameObject.SetActive(false);
			}
		}
	}

	//===============================================//
	//名前表示の設定
	//===============================================//

	//名前を表示する設定か
	public static bool SettingNameDispFlag{
		get{
			// Only a stored 1 reads as true; any other stored value reads as false.
			return PlayerPrefs.GetInt( SettingNameDispKey , 1 ) == 1 ? true : false;
		}
		set{
			PlayerPrefs.SetInt( SettingNameDispKey , value  == true ? 1 : 0 );
		}
	}

	//名前を表示するかを変更する
	private void ToggleNameDisp() {
		SettingNameDispFlag = !SettingNameDispFlag;
		NameDispSpriteUpdate();
	}

	//スプライトの更新
	private void NameDispSpriteUpdate() {
		if (settingLogoFade) {
			return;
		}
		
		// The flag is applied directly each frame, without first checking whether the sprite is
		// already in that state.
		nameDispCheckSprite.gameObject.SetActive( SettingNameDispFlag );
	}

	//===============================================//
	//言語設定ボタン
	//===============================================//
	//初期化.
	private void InitLanguage() {
		LanguageSpriteUpdate();
	}

	//ボタンを押したときの処理.
	private void SetJpLanguage() {
		// When the language is already Japanese nothing happens, so sprites are not retranslated
		// and the layout is left alone.
		if( MainManager.instance.GetLanguageIsJapanese(false) == true ) {
			return;
		}
		// Saves the general language, retranslates the non-button sprites, then reruns InitSetting
		// so the labels follow and refreshes the check pair.
		PlayerPrefs.SetInt( MainManager.settingLanguageKey, MainManager.languageJapanese );
		MainManager.instance.AllSpriteTranslationJapanese( false );

		InitSetting();
		LanguageSpriteUpdate();
	}

	//ボタンを押したときの処理.
	private void SetEnLanguage() {
		if( MainManager.instance.GetLanguageIsJapanese(false) == false ) {
			return;
		}
		// Mirrors SetJpLanguage for English.
		PlayerPrefs.SetInt( MainManager.settingLanguageKey, MainManager.languageEnglish );
		MainManager.instance.AllSpriteTranslationEnglish( false );

		InitSetting();
		LanguageSpriteUpdate();
	}

	//スプライトの更新
	private void LanguageSpriteUpdate() {
		if (settingLogoFade) {
			return;
		}
		// Exactly one of the two check sprites is left active, following the general language.
		if( MainManager.instance.GetLanguageIsJapanese(false) == true ) {
			if (!LanguageJpCheckSprite.gameObject.activeSelf) {
				LanguageJpCheckSprite.gameObject.SetActive(true);
			}

			if( LanguageEnCheckSprite.gameObject.activeSelf ) {
				LanguageEnCheckSprite.gameObject.SetActive(false);
			}
		}
		else {
			if (LanguageJpCheckSprite.gameObject.activeSelf) {
				LanguageJpCheckSprite.gameObject.SetActive(false);
			}
			
			if (!LanguageEnCheckSprite.gameObject.activeSelf) {
				LanguageEnCheckSprite.gameObject.SetActive(true);
			}
		}
	}

	//===============================================//
	//ボタンの名称設定ボタン
	//===============================================//
	//初期化.
	private void InitButtonLanguage() {
		ButtonLanguageSpriteUpdate();
	}

	//ボタンを押したときの処理.
	private void SetJpButtonLanguage() {
		if( MainManager.instance.GetLanguageIsJapanese(true) == true ) {
			return;
		}
		// Same steps as SetJpLanguage, but applied to the button-language key and the button
		// sprites.
		PlayerPrefs.SetInt( MainManager.settingButtonLanguageKey, MainManager.languageJapanese );
		MainManager.instance.AllSpriteTranslationJapanese( true );

		InitSetting();
		ButtonLanguageSpriteUpdate();
	}

	//ボタンを押したときの処理.
	private void SetEnButtonLanguage() {
		if( MainManager.instance.GetLanguageIsJapanese(true) == false ) {
			return;
		}
		PlayerPrefs.SetInt( MainManager.settingButtonLanguageKey, MainManager.languageEnglish );
		MainManager.instance.AllSpriteTranslationEnglish( true );

		InitSetting();
		ButtonLanguageSpriteUpdate();
	}

	//スプライトの更新
	private void ButtonLanguageSpriteUpdate() {
		if (settingLogoFade) {
			return;
		}
		// Same pattern as LanguageSpriteUpdate, driven by the button-language setting.
		if( MainManager.instance.GetLanguageIsJapanese(true) == true ) {
			if (!ButtonLanguageJpCheckSprite.gameObject.activeSelf) {
				ButtonLanguageJpCheckSprite.gameObject.SetActive(true);
			}
			
			if( ButtonLanguageEnCheckSprite.gameObject.activeSelf ) {
				ButtonLanguageEnCheckSprite.gameObject.SetActive(false);
			}
		}
		else {
			if (ButtonLanguageJpCheckSprite.gameObject.activeSelf) {
				ButtonLanguageJpCheckSprite.gameObject.SetActive(false);
			}
			
			if (!ButtonLanguageEnCheckSprite.gameObject.activeSelf) {
				ButtonLanguageEnCheckSprite.gameObject.SetActive(true);
			}
		}
	}

	//ウィンドウの開閉
	private void Open () {
		// Opening and closing only set the window's openFlag.
		window.openFlag = true;
	}
	private void Close () {
		window.openFlag = false;
	}
	
	//プライバシーポリシー
	private void OpenPlivacyPolicy() {
		Application.OpenURL( "http://studio.example/policy.html" );
	}


	//------引継ぎデバイスコードの説明文更新-------------//
	//テキストの更新
	private void InitChangeDeviceCodeText() {
		// The device-change text follows the general language, not the button language, and is
		// rewritten on every InitSetting call.
		if( MainManager.instance.GetLanguageIsJapanese( false ) ){
			deviceChangeCodeTitleLabel.text = "データ引き継ぎ";
			deviceChangeCodeDesLabel.text = "機種変更を行う際に、ゲームデータを引き継いでプレイすることができます。";
		}
		else {
			deviceChangeCodeTitleLabel.text = "Game data at device change";
			deviceChangeCodeDesLabel.text = "Game data is preserved. User can continue playing after changing device model!";
		}
	}

	//名前変更のボタンを押した時にウィンドウ開く
	private void OpenNameInputWindow () {
		nameInputWindow.Open ();
	}


	[SerializeField]
	private UILabel contactIDLabel;

	[SerializeField]
	private UILabel desLabel;
	
	private void UpdateContactID ()
	{
		// Each link of the chain is checked so the screen still runs before save data exists; a
		// missing or empty ID clears only contactIDLabel and leaves desLabel as it was.
		if (SaveData.instance != null &&
			SaveData.instance.data != null &&
		    !string.IsNullOrEmpty(SaveData.instance.data.resisteredId )) {
			contactIDLabel.text = SaveData.instance.data.resisteredId;
			
			// The caption is chosen again every frame, so it follows a language change without a
			// separate refresh.
			desLabel.text = (MainManager.instance.GetLanguageIsJapanese( false ) )
				? "・お問い合わせID"
				: "・Contact ID";
		} else {
			contactIDLabel.text = string.Empty;
		}


	}
}

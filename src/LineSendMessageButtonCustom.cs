/*
 * LINE share button that hides itself unless the language is Japanese. A click goes to the base
 * behaviour only when the LINE app is installed; otherwise an error window is flagged open.
 * LineResult reports the send to the server, and LineSuccess grants a reward when the reply count
 * is within limit.
 */
using UnityEngine;

public class LineSendMessageButtonCustom: Cross.Android.LineSendMessageButton {

    [SerializeField]
    private int limit;
    [SerializeField]
    private int type;

    public UILabel buttonLabel;
    public MessageWindow errorWindow;
    public UILabel errorLabel;

    private void Start() {
        // Returns when not playing, so editor-time calls do not touch MainManager.
        if ( !Application.isPlaying ) {
            return;
        }
        if ( !MainManager.instance.GetLanguageIsJapanese() ) {
            this.gameObject.SetActive( false );
        }
    }

    private void Update() {
        if ( !Application.isPlaying ) {
            return;
        }
        // Rewrites the label every frame, so a language change shows up without reopening the
        // screen.
        buttonLabel.text = !MainManager.instance.GetLanguageIsJapanese() ? "Talk" : "トーク";
    }

    private void OnClick() {
        if ( !Application.isPlaying ) {
            return;
        }
        // インストールされているなら
        if ( Cross.Android.LineManager.IsExistApplication ) {
            base.OnClick();
        }
        else {
            // 未インストールならエラー表示
            errorLabel.text = !MainManager.instance.GetLanguageIsJapanese() ? "Not installed!" : "インストールしてないよ！";
            errorWindow.openFlag = true;
        }

    }

    private void LineResult( string result ) {
        // The result string is not used; the report sends Global.deviceId and type, and only a
        // success handler is given.
        Cross.LineService.SendMessage( Global.deviceId , type , LineSuccess , null , null );
    }

    private void LineSuccess( ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo ) {
        if ( jo == null ) {
            return;
        }
        Cross.UtilityJsonObject reply = jo.GetJson<Cross.UtilityJsonObject>();

        if ( reply == null ) {
            return;
        }

        // Rewards a count from 1 to limit inclusive. With limit 3, counts 1 to 3 are rewarded but
        // 4 is not; with limit 0, no count is.
        if ( reply.count <= limit && reply.count >= 1 ) {
            PresentIncentive();
        }

    }

    /// <summary>
    /// LINEで送った時の報酬
    /// </summary>
    void PresentIncentive() {
        // Only type 0 has a reward (one chancePoint, then save); other types do nothing.
        switch ( type ) {
            case 0:
                SaveData.instance.data.chancePoint++;
                SaveData.instance.Save();
                break;
        }

    }
}

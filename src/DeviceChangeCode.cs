/*
 * Moves a player's data between devices in two flows, each guarded by its own flag. Issuing a
 * code: DeviceLoadChangeCode first saves the user status to the server. Only when that save
 * succeeds does it request a takeover code for Global.deviceId, then shows the code, the saved
 * registered ID and the expiry in codeWindow, or an error in errorWindow. Redeeming:
 * DeviceExecuteDeviceChange sends both typed codes, and on success forces a data reload; otherwise
 * errorCode picks the message. Start sets the texts to English or Japanese according to
 * MainManager's language setting.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// デバイスの引き継ぎ用コンポーネント
/// </summary>
public class DeviceChangeCode : MonoBehaviour {

    /// <summary>
    /// DeviceExecuteDeviceChange reads both fields and sends nothing unless both hold text.
    /// </summary>
    public UIInput uiInputChangeCode;
    public UIInput uiInputInvitationCode;

    public MessageWindow changeWindow;
    public MessageWindow codeWindow;
    public MessageWindow errorWindow;
    public UILabel changeCodeLabel;
    public UILabel invitationCodeLabel;
    public UILabel expirationDateLabel;
    public UILabel errorLabel;

    //英語対応
    public List<UILabel> changeDesLabelList;
    public List<UILabel> invitaionDesLabelList;
    public UILabel exampleChangeLabel;
    public UILabel exampleInvitationLabel;
    public UILabel expirationDateDesLabel;

    /// <summary>
    /// ロード中
    /// </summary>
    private bool load;
    /// <summary>
    /// 実行中
    /// </summary>
    private bool execute;

    void Start() {
        // Each text falls back to English when GetLanguageIsJapanese returns false.
        expirationDateDesLabel.text = !MainManager.instance.GetLanguageIsJapanese() ? "Expiration date" : "有効期限";
        for ( int i = 0, count = changeDesLabelList.Count; i < count; i++ ) {
            changeDesLabelList[i].text = !MainManager.instance.GetLanguageIsJapanese() ? "Takeover code" : "引き継ぎコード";
        }
        for ( int i = 0, count = invitaionDesLabelList.Count; i < count; i++ ) {
            invitaionDesLabelList[i].text = !MainManager.instance.GetLanguageIsJapanese() ? "Invitation Code" : "招待コード";
        }
        exampleChangeLabel.text = !MainManager.instance.GetLanguageIsJapanese() ? "e.g.：123456789" : "例：123456789";
        exampleInvitationLabel.text = !MainManager.instance.GetLanguageIsJapanese() ? "e.g.：987654321" : "例：987654321";
    }

    /// <summary>
    /// 引き継ぎウィンドウを開く
    /// </summary>
    private void OpenChangeWindow() {
        changeWindow.Open();
    }

    /// <summary>
    /// 引き継ぎコードウィンドウを開く
    /// </summary>
    private void OpenCodeWindow() {
        codeWindow.Open();
    }

    /// <summary>
    /// 引き継ぎコード取得
    /// </summary>
    public void DeviceLoadChangeCode() {
        // Blocks repeat taps while the save and code requests are in flight. The save failure and
        // the code-request success and failure handlers clear it.
        if ( load ) { return; }

        load = true;

        // The code request is chained inside SaveUserStatusSuccess rather than sent here, so a
        // failed save never issues a code.
        MainManager.instance.SaveUserStatus( SaveUserStatusSuccess , SaveUserStatusFailure );
    }

    private void SaveUserStatusSuccess( ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo ) {
        MainManager.instance.SaveUserStatusFinish( jo );

        // load stays true through this request and is cleared only by its success or failure
        // handler.
        Service.DeviceLoadChangeCode( DeviceLoadChangeCodeSuccess , DeviceLoadChangeCodeFailure , null , Global.deviceId );
    }

    private void SaveUserStatusFailure( ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo ) {
        MainManager.instance.SaveUserStatusFailure( jo );

        Debug.Log( "セーブ失敗" );
        load = false;
    }

    /// <summary>
    /// 引き継ぎコード取得成功
    /// </summary>
    private void DeviceLoadChangeCodeSuccess( ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo ) {
        ChangeCode json = jo.GetJson<ChangeCode>();
        // The code and the expiry must both be non-empty. A null parse or a missing field goes to
        // the failure handler, which shows the error window.
        if (
            json != null &&
            !String.IsNullOrEmpty( json.newDeviceChangeCode ) &&
            !String.IsNullOrEmpty( json.expirationDatetime )
        ) {
            Debug.Log( "引き継ぎコード取得成功 = " );
            Debug.Log( "引き継ぎコード = " + json.newDeviceChangeCode );
            Debug.Log( "有効期限 = " + json.expirationDatetime );
            changeCodeLabel.text = json.newDeviceChangeCode;
            // The invitation code comes from local save data, not from the response.
            invitationCodeLabel.text = SaveData.instance.data.resisteredId;
            expirationDateLabel.text = json.expirationDatetime;
            codeWindow.Open();
        }
        else {
            this.DeviceLoadChangeCodeFailure( jo );
        }
        // The failure branch has already cleared load; clearing it again here covers the success
        // branch.
        load = false;
    }

    /// <summary>
    /// 引き継ぎコード取得失敗
    /// </summary>
    private void DeviceLoadChangeCodeFailure( ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo ) {
        Debug.Log( "引き継ぎコード取得失敗" );

        errorLabel.text = !MainManager.instance.GetLanguageIsJapanese() ? "Code acquisition failure." : "引き継ぎコード取得に失敗しました。";

        errorWindow.Open();
        load = false;
    }

    /// <summary>
    /// 引き継ぎ実行
    /// </summary>
    public void DeviceExecuteDeviceChange() {
        // The inputs are checked before the flag is set, so an empty field returns without locking
        // out later taps.
        if ( execute ) { return; }
        if (
            uiInputInvitationCode == null || String.IsNullOrEmpty( uiInputInvitationCode.text ) ||
            uiInputChangeCode == null || String.IsNullOrEmpty( uiInputChangeCode.text )
        ) {
            return;
        }
        execute = true;

        // Sends the device ID, the invitation code and the takeover code, in that order.
        Service.DeviceExecuteDeviceChange( DeviceExecuteDeviceChangeSuccess , DeviceExecuteDeviceChangeFailure , null , Global.deviceId , uiInputInvitationCode.text , uiInputChangeCode.text );
    }


    /// <summary>
    /// 引き継ぎ実行成功
    /// </summary>
    private void DeviceExecuteDeviceChangeSuccess( ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo ) {
        IsComplete json = jo.GetJson<IsComplete>();
        // Success needs isComplete true and an errorCode of zero or less. For example, isComplete
        // true with errorCode 2 is still treated as a failure.
        if (
            json != null &&
            json.isComplete == true &&
            json.errorCode <= 0
        ) {
            Debug.Log( "き引継ぎ成功" );

            // execute is still cleared below after the forced reload is started.
            MainManager.instance.LoadDataForcing();

        }
        else {
            Debug.Log( "引き継ぎ失敗" );

            // A null response maps to 0 and falls to the default message. Only errorCode 2 gives
            // the expired-code text, and every other value gives "Invalid code."
            int error = json != null ? json.errorCode : 0;
            switch ( error ) {
                case 2:
                    errorLabel.text = !MainManager.instance.GetLanguageIsJapanese() ? "The code expired." : "期限の過ぎたコードです。";
                    break;
                default:
                    errorLabel.text = !MainManager.instance.GetLanguageIsJapanese() ? "Invalid code." : "無効なコードです。";
                    break;
            }
            errorWindow.Open();
        }
        execute = false;
    }

    /// <summary>
    /// 引き継ぎ実行失敗
    /// </summary>
    private void DeviceExecuteDeviceChangeFailure( ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo ) {
        // A request-level failure only logs and clears the flag; no error window is opened.
        Debug.Log( "引き継ぎ失敗" );

        execute = false;
    }

    /// <summary>
    /// 引き継ぎコード用クラス
    /// </summary>
    public class ChangeCode {
        public String newDeviceChangeCode = null;
        public String expirationDatetime = null;
        public Boolean eof = false;
    }

    /// <summary>
    /// 引き継ぎ成功フラグ
    /// </summary>
    public class IsComplete {
        public Boolean isComplete = false;
        public Int32 errorCode = 0;
        public Boolean eof = false;
    }
}

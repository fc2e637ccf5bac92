/*
 * On click, sends a Facebook app request through FacebookManager, with the inherited Callback as
 * the completion handler.
 */
using UnityEngine;

/// <summary>
/// Facebookのアプリリクエスト用ボタンコンポーネント
/// </summary>
public class FacebookAppRequestButtonCustom : Cross.FacebookAppRequestButton {

    public bool description;

    private void OnClick() {
        Cross.FacebookManager.AppRequest(Callback);
    }
}

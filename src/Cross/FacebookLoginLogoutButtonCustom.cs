/*
 * Shows the objects in loginActiveOffList only while the user is logged in, the reverse of the
 * plain login button, and refreshes them on init, login and logout events. Clicking toggles the
 * login state through FacebookManager. A result that leaves the user logged in is passed to the
 * listeners in callbackList, and no reward is given.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Cross {
    public class FacebookLoginLogoutButtonCustom : FacebookLoginLogoutButton {

        private void OnEnable() {
            FacebookManager.InitCompleteExecuteAndRegister( Switch );
            FacebookManager.LoginCompleteRegister( ( fbr ) => { Switch(); } );
            FacebookManager.LogoutCompleteRegister( Switch );
            Switch();
        }

        private void OnClick() {
            FacebookManager.SetActive( !FB.IsLoggedIn , Callback );
        }

        private void Switch() {
            // With a null or empty list there is nothing to toggle.
            if ( loginActiveOffList == null || loginActiveOffList.Count <= 0 ) {
                return;
            }

            for ( int i = 0, count = loginActiveOffList.Count; i < count; i++ ) {
                if ( loginActiveOffList[i] == null ) {
                    continue;
                }
                // Unlike the login button, these objects are active while logged in and hidden
                // while logged out.
                loginActiveOffList[i].SetActive( FB.IsLoggedIn );
            }
        }

        /// <summary>
        /// コールバック
        /// </summary>
        private void Callback( FBResult result ) {
			Switch();
            // フラグを見てログイン完了していたら
            if ( !FB.IsLoggedIn || loginActiveOffList == null || loginActiveOffList.Count <= 0 ) {
                return;
            }

            // コールバックリストが存在するなら
            if ( callbackList != null && callbackList.Count > 0 ) {
                // 全てのリスト内から登録を解除していたら削除
                for ( int i = callbackList.Count - 1; i >= 0; i-- ) {
                    if ( callbackList[i] == null ) {
                        callbackList.RemoveAt( i );
                    }
                }
                // 削除してまだ1つでも残っていたら
                if ( callbackList.Count > 0 ) {
                    // An exception from one listener is logged and the rest still run.
                    // １つずつ呼び出し
                    for ( int i = 0, count = callbackList.Count; i < count; i++ ) {
                        try {
                            callbackList[i]( result );
                        }
                        catch ( Exception e ) {
                            Debug.LogException( e );
                        }
                    }

                }
            }
        }
    }
}

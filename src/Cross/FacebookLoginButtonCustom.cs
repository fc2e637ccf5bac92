/*
 * Keeps a Facebook login button's view in step with the login state and handles what follows a
 * login. Switch runs when the component is enabled and again after each init, login and logout
 * event. It shows the objects in loginActiveOffList only while logged out, and it hides the
 * balloon once the first-login reward has been given. OnClick asks FacebookManager for the
 * opposite of the current state and routes the result to Callback. After a successful login,
 * Callback notifies the listeners, grants a one-time reward, and then calls the success methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Cross {
    public class FacebookLoginButtonCustom : FacebookLoginButton {
        public GameObject baloon;

        /// <summary>
        /// Runs Switch right away so the view matches the current state without waiting for the
        /// next Facebook event.
        /// </summary>
        private void OnEnable() {
            FacebookManager.InitCompleteExecuteAndRegister( Switch );
            FacebookManager.LoginCompleteRegister( ( fbr ) => { Switch(); } );
            FacebookManager.LogoutCompleteRegister( Switch );
            Switch();
        }

        private void OnClick() {
            // The argument is the inverse of the current state: when logged out it requests true
            // (log in), and when logged in it requests false.
            FacebookManager.SetActive( !FB.IsLoggedIn , Callback );
        }

        private void Switch() {

            // Null entries are skipped, so destroyed or unassigned objects in the list do not stop
            // the others from being toggled.
            if ( loginActiveOffList != null && loginActiveOffList.Count > 0 ) {
                for ( int i = 0, count = loginActiveOffList.Count; i < count; i++ ) {
                    if ( loginActiveOffList[i] == null ) {
                        continue;
                    }
                    loginActiveOffList[i].SetActive( !FB.IsLoggedIn );
                }
            }

            // Switch only ever hides the balloon and never shows it. It hides it once
            // facebookFirstLogin is nonzero or LoadUserStatusFirst is true.
            if ( baloon != null && baloon.activeSelf ) {
                if ( SaveData.instance.data.facebookFirstLogin != 0 || MainManager.instance.LoadUserStatusFirst ) {
                    baloon.SetActive( false );
                }
            }
        }

        /// <summary>
        /// コールバック
        /// </summary>
        private void Callback( FBResult result ) {
            Switch();
            // フラグを見てログイン完了していたら
            if ( !FB.IsLoggedIn ) {
                // A result that leaves the user logged out refreshes the view and stops here, so
                // no listener, reward or success method runs.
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
                    // An exception from one listener is logged and the listeners after it still
                    // run.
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
            // One-time reward: the first time this runs, the flag goes from 0 to 1, diamondPoint
            // goes up by 3, and the data is saved. Later logins see 1 and skip this block.
            if ( SaveData.instance.data.facebookFirstLogin == 0 && !MainManager.instance.LoadUserStatusFirst ) {
            if ( baloon != null ) {
                baloon.SetActive( false );
            }

                SaveData.instance.data.facebookFirstLogin = 1;
                SaveData.instance.data.diamondPoint += 3;
                SaveData.instance.Save();
            }

            // Success methods run on every successful login callback, after the reward step; null
            // entries are skipped.
            for ( int i = 0; i < successMethodList.Count; i++ ) {
                if ( successMethodList[i] == null ) {
                    continue;
                }
                successMethodList[i].Call();
            }
        }
    }
}

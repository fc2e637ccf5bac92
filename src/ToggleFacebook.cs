/*
 * Keeps a check sprite in step with FacebookAccess.isFBLoggedIn and sends doLogin or doLogout
 * messages to the FacebookEventIOS object. Awake shows the sprite only when logged in; the
 * checkbox handler flips the login state and the sprite together, while the button handler only
 * ever sends doLogin.
 */
using UnityEngine;

public class ToggleFacebook : MonoBehaviour {

	public UISprite FacebookCheckSprite;

	// Use this for initialization
	void Awake () {

		InitFacebookStatus();
	}
	
	void Start () {
	
	}

	void Update () {

	}

	private void InitFacebookStatus()
	{
		bool isFaceBookLogIn = FacebookAccess.isFBLoggedIn();
		
		if( FacebookCheckSprite != null )
		{
			if( isFaceBookLogIn )
			{
				FacebookCheckSprite.gameObject.SetActive( true );
			}
			else
			{
				FacebookCheckSprite.gameObject.SetActive( false );
			}
		}
	}
	
	private void ToggleFacebookLoginCheckBox()
	{
		bool isFaceBookLogIn = FacebookAccess.isFBLoggedIn();
		
		LocaleUtil.printNativeIOS( "#### ToggleFacebook - " + isFaceBookLogIn );
		
		if( isFaceBookLogIn == true )
		{
			GameObject.Find("FacebookEventIOS").SendMessage("doLogout");
			// The sprite changes right after the message is sent, without rechecking isFBLoggedIn.
			FacebookCheckSprite.gameObject.SetActive( false );
		}
		else
		{
			GameObject.Find("FacebookEventIOS").SendMessage("doLogin");
			FacebookCheckSprite.gameObject.SetActive( true );
		}
	}

	private void ToggleFacebookLoginButton()
	{
		bool isFaceBookLogIn = FacebookAccess.isFBLoggedIn();
		
		LocaleUtil.printNativeIOS( "#### ToggleFacebook - " + isFaceBookLogIn );
		
		if( isFaceBookLogIn == true )
		{
			// 기획에 의해 FACEBOOK 로그인 상태에서 FACEBOOK 로그인 버튼을 클릭해도 아무것도 반응하지 않도록.
		}
		else
		{
			GameObject.Find("FacebookEventIOS").SendMessage("doLogin");
		}
	}
}

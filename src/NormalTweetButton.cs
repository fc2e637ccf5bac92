/*
 * Posts a message to LINE or Twitter, chosen by DiamondShop.ResultSocialLineFlag, and then calls a
 * configured method on a target object once the post succeeds.
 */
using UnityEngine;

public class NormalTweetButton : MonoBehaviour
{
	public UILabel textLabel;
	public UIInput input;
	public string text;
	public bool InputFlag = true;

	public MessageWindow errorWindow;
	public UILabel errorLabel;

	public System.Collections.Generic.List<UISprite> socialIconList = new System.Collections.Generic.List<UISprite>();


	public GameObject target;
	public string methodName;

	void Start()
	{
		// With InputFlag set, the input and label start with the preset text, and the label's
		// current text is what gets posted.
		if(InputFlag)
		{
			input.value = text;
			textLabel.text = text;
		}
	}

	protected void OnClick()
	{
		if(!Application.isPlaying)
		{
			return;
		}

		// The app the share uses must be installed: LINE for a LINE post, Twitter otherwise.
		if(!(DiamondShop.ResultSocialLineFlag ? Cross.Android.LineManager.IsExistApplication : Cross.Android.TwitterManager.IsExistApplication))
		{
			// The error message is in Japanese when the game language is Japanese, and in English
			// otherwise.
			errorLabel.text = (MainManager.instance.GetLanguageIsJapanese(false))?"インストールしてないよ！":"Not installed!";
			errorWindow.openFlag = true;
			return;
		}

		if(DiamondShop.ResultSocialLineFlag == true)
		{
			// The method name "TweetSuccses" is passed as a string and must match the method
			// below.
			if(InputFlag)
				Cross.Android.LineManager.SendMessage(textLabel.text ,gameObject,"TweetSuccses");
			else
				Cross.Android.LineManager.SendMessage(text ,gameObject,"TweetSuccses");
		}
		else
		{
			if(InputFlag)
				Cross.Android.TwitterManager.Tweet(textLabel.text ,gameObject,"TweetSuccses");
			else
				Cross.Android.TwitterManager.Tweet(text ,gameObject,"TweetSuccses");
		}
	}


	void TweetSuccses()
	{
		// A null methodName also passes this check, because only the empty string is excluded.
		if(target != null && methodName != string.Empty)
		{
			target.SendMessage(methodName);
		}

	}

}

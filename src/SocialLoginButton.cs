/*
 * Each frame rewrites the label with a Japanese or English caption, chosen by MainManager's
 * language check.
 */
using UnityEngine;

public class SocialLoginButton : MonoBehaviour {

	public UILabel facebookLabel;

		void Update ()
		{
			if (MainManager.instance.GetLanguageIsJapanese (true))
				facebookLabel.text = "友達招待";
			else
				facebookLabel.text = "Invitation";
		}
}

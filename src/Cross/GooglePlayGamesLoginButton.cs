/*
 * Hides this button once Google Play Games reports a login, and starts at most one login request
 * at a time.
 */
using UnityEngine;

namespace Cross
{
	public class GooglePlayGamesLoginButton : MonoBehaviour
	{
		bool login = false;

		void Update()
		{
			if(GooglePlayGamesManager.IsLoggedIn)
			{
				this.gameObject.SetActive(false);
			}
		}
		void OnClick()
		{
			this.Login();
		}
		void Login()
		{
			if(login)
			{
				return;
			}

			// The flag blocks repeated clicks until Callback clears it, whether login succeeds or
			// fails.
			login = true;
			GooglePlayGamesManager.Login(Callback);
		}

		void Callback(bool result)
		{
			login = false;
			if(result)
			{
				this.gameObject.SetActive(false);
			}
		}
	}
}

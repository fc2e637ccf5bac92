/*
 * Keeps one persistent object that starts the Facebook SDK once. When that finishes, it hides the
 * assigned button if the user is already logged in, or shows it otherwise.
 */
using UnityEngine;

public sealed class FacebookAccess : MonoBehaviour {

	public GameObject FBButtonObj= null;

	static bool objCreated = false;

	public static bool isInit = false;

	void Awake() {
		// The static flag outlives scene loads, so only the first instance persists and later
		// copies destroy themselves.
		if (!objCreated) {
			DontDestroyOnLoad (this.gameObject);
			objCreated = true;
		}
		else {
			Destroy (this.gameObject);
		}
	}

	void Start() {
		if (!isInit) {
			FB.Init(OnInitComplete, OnHideUnity, null);
			Debug.Log("#### FB.Init() called with " + FB.AppId);
		}
	}

	// When the Facebook SDK has finished loading.
	private void OnInitComplete()
	{
		isInit = true;

		if (FBButtonObj != null) {
			if (FB.IsLoggedIn) {
				FBButtonObj.SetActive (false);
			} else {
				FBButtonObj.SetActive (true);
			}
		}
	}
	
	private void OnHideUnity(bool isGameShown)
	{
	}
	
	// Update is called once per frame
	private void Update () {
	}

	public static bool isFBLoggedIn() {
		return FB.IsLoggedIn;
	}
}

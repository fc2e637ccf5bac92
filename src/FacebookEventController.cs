/*
 * Drives Facebook actions from UI calls and reconciles sent invitations with a game server. Login
 * and logout go through Cross.FacebookManager, and doAPICall fetches the friend list, or starts a
 * login first. Callback reads the recipients of an invite reply and asks the server which ids this
 * device has already invited. LoadFBListSuccess then registers each new recipient with the server
 * and awards one diamond point for each. The two nested classes are the shapes LitJson maps those
 * replies onto.
 */
using System;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;

public sealed class FacebookEventController : MonoBehaviour {

	public int actionType;

	public GameObject FBButtonObj= null;
	public string FriendSelectorTitle= string.Empty;
	public string FriendSelectorMessage= "Derp";
	public List<object> FriendSelectorFilters= new List<object>();
	public string FriendSelectorData= "{}";
	public string[] FriendSelectorExcludeIds = new string[5];
	public string FriendSelectorMax= string.Empty;
	public string[] FriendSelectorToIds= new string[5];

	JsonOperation checkOperation;
	JsonOperation sendOperation;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	// Login / logout
	public void doLogin() {
		Cross.FacebookManager.SetActive( true, loginCallback );
	}

	private void loginCallback(FBResult result) {
		Debug.Log("##### Login callback: success Response:\n" + result.Text);
		LocaleUtil.printNativeIOS ("Login callback: success Response:\n" + result.Text);
		
		// The button is hidden only once a login is confirmed; otherwise its state is left
		// unchanged.
		if ((FBButtonObj != null)&&(FB.IsLoggedIn)) {
			FBButtonObj.SetActive (false);
		}
	}
	
	// Alternate way for API calls
	public void doAPICall() {
		// Without a session this starts a login instead, and nothing here repeats the API call
		// after that login succeeds.
		if (FB.IsLoggedIn) {
			FB.API ("/me/friends?fields=picture,id,name", Facebook.HttpMethod.GET, apiCallback);
		} else {
			doLogin();
		}
	}

	private void apiCallback(FBResult result) {
		Debug.Log("##### Logout called.");
		LocaleUtil.printNativeIOS ("FB.API output - " + result.Text);
	}
	
	public void doLogout() {
		Cross.FacebookManager.SetActive( false, null );

		Debug.Log("##### Logout called."); 
		LocaleUtil.printNativeIOS ("Logout called.");
	}

	// Friend select box	
	public void openFriendSelectWindow() {
		CallAppRequestAsFriendSelector ();
	}
	
	private void CallAppRequestAsFriendSelector() {
		int? maxRecipients = null;
		// An empty string leaves maxRecipients null; text that int.Parse rejects is logged and
		// also leaves it null.
		if (this.FriendSelectorMax != string.Empty) {
			try {
				maxRecipients = int.Parse(this.FriendSelectorMax);
			} catch (Exception e) {
				LocaleUtil.printNativeIOS ("###" + e.Message);
			}
		}
		
		this.FriendSelectorFilters.Add("app_users");
		this.FriendSelectorFilters.Add("app_non_users");
	}
	
	// ====================== Invite ==============================
	private void Callback(FBResult result) {
		LocaleUtil.printNativeIOS ("Send Invitation callback: success Response:\n" + result.Text);
		if(!string.IsNullOrEmpty(result.Error))
		{
			
		}
		else
		{
			// Each request keeps its own list, which LoadFBListSuccess compares against the
			// server's list; with no recipient nothing is checked.
			FBInvitationList sendingList = LitJson.JsonMapper.ToObject<FBInvitationList>(result.Text);
			if (sendingList.to == null || sendingList.to.Length == 0)
				return;
			LocaleUtil.printNativeIOS("Sending List Id[0]: \n" + sendingList.to[0]);

			// The lambda captures this reply's sendingList, and device_id is the only parameter
			// posted to the server.
			checkOperation = JsonManager.Create ("https://api.game-server.example/bubble4_2web/rest/user/getFBInvitedFriendIdList",
				jo => LoadFBListSuccess(jo, sendingList),
				LoadFBListFailure,
				null,
				new string[]{"device_id", Global.deviceId}
			);
			checkOperation.Start ();
		}
	}

	void LoadFBListSuccess(JsonOperation jo, FBInvitationList sendingList) {
		// Reads the reply through jo, so a later request replacing checkOperation does not matter.
		FBAlreadyInvitedList alreadyList = LitJson.JsonMapper.ToObject<FBAlreadyInvitedList>(jo.www.text);
		// When the server already lists three or more invited ids, nothing is sent or rewarded for
		// this reply.
		if (alreadyList.id_list.Length >= 3)
			return;

		foreach (string ssend in sendingList.to) {
			bool equalflag = false;
			foreach (string salready in alreadyList.id_list) {
				// The match ignores case, so with to = [a, B] and id_list = [b], only a is sent
				// and diamondPoint rises by 1.
				if(string.Compare(ssend, salready, true) == 0) {
					equalflag = true;
					break;
				}
			}

			if (equalflag == false) {
				// One request is made per unmatched recipient; sendOperation holds only the
				// latest, while earlier ones have already started.
				sendOperation = JsonManager.Create ("https://api.game-server.example/bubble4_2web/rest/user/insertUserFBInvitation",
					SendFBInvitationSuccess,
					SendFBInvitationFailure,
					null,
					new string[]{"device_id", Global.deviceId, "friend_identity", ssend}
				);
				sendOperation.Start ();

				// The point is granted as soon as the request starts, without waiting for
				// SendFBInvitationSuccess.
				SaveData.instance.data.diamondPoint++;
			}
		}

		checkOperation = null;
	}

	/// <summary>
	/// This handler and the two below only log; they change no state and retry nothing.
	/// </summary>
	void LoadFBListFailure(JsonOperation jo) {
		Debug.Log ("LoadFBListFailure");
	}

	void SendFBInvitationSuccess(JsonOperation jo) {
		Debug.Log ("SendFBInvitationSuccess");
	}
	
	void SendFBInvitationFailure(JsonOperation jo) {
		Debug.Log ("SendFBInvitationFailure");
	}

	//============================ DTO ========================
	class FBInvitationList {
		/// <summary>
		/// LitJson needs this parameterless constructor when mapping a reply onto the type.
		/// </summary>
		public FBInvitationList() {
		}
		
		public FBInvitationList(string[] _list, string _req) {
			to = _list;
			request = _req;
		}

		/// <summary>
		/// Recipient ids of the sent invite; Callback returns early when this is null or empty.
		/// </summary>
		public string[] to { get; set; }
		public string request { get; set; }
	}	

	class FBAlreadyInvitedList {
		public FBAlreadyInvitedList() {
		}
		
		public FBAlreadyInvitedList(string[] _list, bool _b) {
			id_list = _list;
			eof = _b;
		}
		
		/// <summary>
		/// Ids the server holds for this device; a length of 3 or more makes LoadFBListSuccess
		/// return early.
		/// </summary>
		public string[] id_list { get; set; }
		public bool eof { get; set; }
	}
}

/*
 * Drives an AdController on the same GameObject from a button, from enabling and from disabling.
 * Each trigger is gated by its own inspector flag. If the ad is already loaded it is shown;
 * otherwise it is played with the show flag. Both paths first set the dialog's neutral button from
 * the controller's Status. If AdManager is not loaded when the component is enabled, the work
 * waits for the AdManager.StartExecute event.
 */
using UnityEngine;
using System;
using Cross.Assets;

namespace Cross
{
	namespace Android
	{
		namespace Ad
		{
			public class AdControllerAction : AndroidButton
			{
				[SerializeField] private AdController	adController 			= null;
				[SerializeField] private bool  			show 					= false;
				[SerializeField] private bool   		onClick					= false;
				[SerializeField] private bool  			onEnable 				= false;
				[SerializeField] private bool  			onDisable 				= false;
				[SerializeField] private bool			dialogApplicationQuit	= false;
				[SerializeField] private bool 			dialogOpenUrl			= false;
				private Action<AdTable>					initialize				= null;
				
				/// <summary>
				/// Finds the AdController on this GameObject if none is assigned. For banner,
				/// interstitial and rectangle types it forces show to true, so the inspector value
				/// is kept only for other types.
				/// </summary>
				private void OnValidate()
				{
					if(adController == null) {
						adController = gameObject.GetComponent<AdController>();
					}
					
					if(adController != null) {					
						if(adController.adType == AdController.AdType.Banner
						 || adController.adType == AdController.AdType.Interstitial
						 || adController.adType == AdController.AdType.Rectangle) {
							show = true;
						}
					}
				}
				
				private void OnEnable()
				{ 
					if(onEnable) {
						if(adController != null) {
							// The callback checks adController again because it may run later from
							// StartExecute. It ignores its AdTable argument, which is why it can
							// be called directly with null.
							initialize = delegate(AdTable adTable) {
								if(adController != null) {
									if(adController.IsLoaded) {
										Show();
									} else {
										Play(show);
									}
								}
							};	
							if(AdManager.IsLoaded) {
								initialize(null);
							} else {								
								// Removing before adding keeps repeated enables from subscribing
								// the same callback twice; OnDisable removes it, so an action
								// disabled or destroyed before loading plays nothing.
								AdManager.StartExecute -= initialize;
								AdManager.StartExecute += initialize;
							}
						}
					}
				}
				
				private void OnClick()
				{ 
					if(onClick) {
						if(adController != null) {
							if(adController.IsLoaded) {
								Show();
							} else {
								Play(show);
							}
						}
					}
				}
				
				private void OnDisable()
				{ 
					// This runs even when onDisable is false, so a deferred enable callback cannot
					// fire after the component is disabled.
					AdManager.StartExecute -= initialize;
					if(onDisable) {
						Close();
					}
				}
				
				protected void Positive(string value)	
				{
					if(dialogApplicationQuit) {
						Application.Quit();						
					}
				}
				
				protected void Neutral(string value)	
				{
					// The URL comes from Status.string01, the same value CheckDialog requires
					// before it labels the neutral button.
					if(dialogOpenUrl) {
						if(adController == null 
							|| adController.Status == null 
							|| string.IsNullOrEmpty(adController.Status.string01)) {
							return;
						}
						
						Application.OpenURL(adController.Status.string01);
					}
				}
				
				protected override void Execute()
				{
					if(adController == null) {
						return;
					}
					
					if(adController.IsLoaded) {
						Show();
					} else {
						// Dialog ads always play with show set to true, whatever the show flag
						// says.
						if(adController.adType == AdController.AdType.Dialog) {							
							Play(true);
						} else {
							Play(show);
						}						
					}
				}
				
				private void Play(bool show)
				{
					if(adController == null) {
						return;
					}
					
					CheckDialog();
					adController.Play(show);
				}
				
				private void Show()
				{
					if(adController == null) {
						return;
					}
					
					CheckDialog();
					adController.Show();
				}
				
				private void Close()
				{
					if(adController == null) {
						return;
					}
					
					adController.Close();
				}
				
				private void CheckDialog()
				{
					if(adController == null 
						|| adController.Status == null 
						|| adController.adType != AdController.AdType.Dialog) {
						return;
					}
					
					// Uses the Japanese or English dialog according to Cross.Utility.Japanese. The
					// label is blanked unless both string01 and string02 are non-empty, so a
					// button with no URL shows no text.
					AdController.AlertDialog alertDialog = Cross.Utility.Japanese ? adController.alertDialogJapanese : adController.alertDialogEnglish;
					if(alertDialog == null || alertDialog.neutralButton == null) {
						return;
					}
					
					alertDialog.neutralButton.text = adController.Status.string02;
					if(string.IsNullOrEmpty(adController.Status.string01)
						|| string.IsNullOrEmpty(adController.Status.string02)) {
						alertDialog.neutralButton.text = string.Empty;
					}
				}
			}
		}
	}	
}

// The title: the start button to mode select and the title interstitial.
using UnityEngine;
using static SceneTable.SelectUI;

public static partial class SceneTable
{
	static void BuildTitle()
	{
		Transform ui = UI("Title");
		TitleAdOpner opener = Obj("TitleAdOpner", ui, typeof(TitleAdOpner)).GetComponent<TitleAdOpner>();
		opener.adController = Obj("titleInterstitial", opener, typeof(Cross.Android.Ad.AdController)).GetComponent<Cross.Android.Ad.AdController>();
		opener.adController.adType = Cross.Android.Ad.AdController.AdType.Interstitial;
		MakeSceneButton("StartButton", ui, "ModeSelect");
		AddParts("Title", ui);
	}
}

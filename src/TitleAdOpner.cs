/*
 * Plays the title ad at most once per process, once stageStars has at least 10 entries and
 * AdManager reports an ad loaded.
 */
using UnityEngine;
/// <summary>
/// 広告の情報を持ってる、出すかどうか判断する
/// </summary>
public class TitleAdOpner : MonoBehaviour {
	public Cross.Android.Ad.AdController adController;

	/// <summary>
	/// Static, so after one play no instance plays again, even after a scene reload.
	/// </summary>
	public static bool ad;

	void Update () {
		if (adController == null) {
			return;
		}
		if (SaveData.instance.data.stageStars.Count >= 10 && Cross.Android.Ad.AdManager.IsLoaded && !ad) {
			ad = true;
			adController.Play ();
		}
	}
}

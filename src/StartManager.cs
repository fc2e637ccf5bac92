/*
 * Activates the start interstitial once 10 or more stages have stars, then loads Title on the
 * second Update frame.
 */
using UnityEngine;

public class StartManager : MonoBehaviour
{

	public GameObject initIntersticial;
	int frame = 0;

	void Start()
	{

		if(SaveData.instance.data.stageStars.Count >= 10)
		{

			if(initIntersticial == null)
			{
				return;
			}
			initIntersticial.SetActive(true);
		}
	}

	void Update()
	{
		frame ++;
		if(frame == 2)
		{
			SceneManager2.instance.Load("Title");
		}
	}


}

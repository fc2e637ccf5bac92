/*
 * Lays out three earned stars, three new-star copies and three frames cloned from templates, then
 * reveals the earned stars one by one. InitStar must run first: it stores the totals, hides the
 * templates, clones and positions the copies, and through SetStarParticle starts the star bounces
 * and new-star moves, flagging the last earned star and tinting stars gained this time.
 * StartNewStarTween later activates those new stars. Update then shows one star from starList per
 * starDiray seconds with a sound, and the frame once wakuTimer passes the same delay.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarManager : MonoBehaviour
{
	public StarBase starBase;
	public StarBase newStarBase;
	public GameObject starFrame;
	public UISprite starFrameBase;
	[HideInInspector]
	public int starTotal;
	[HideInInspector]
	public int prevStarTotal;
	public bool newStarFlag;
	private Vector3 pos;
	private Vector3 rot;
	private List<StarBase> starList = new List<StarBase>();
	private List<UISprite> starFrameList = new List<UISprite>();
	private List<StarBase> newStarList = new List<StarBase>();
	private float starDiray;
	private float starTimer;
	private float wakuTimer;
	private int starCount;
	
	void Start()
	{
		
	}
	
	void Update()
	{
		UpdateStar();
	}
	
	public void InitStar(int starTotal, int prevStarTotal)
	{
		this.starTotal = starTotal;
		this.prevStarTotal = prevStarTotal;
		starTimer = 0;
		starCount = 0;
		starDiray = 1.0f;

		// Hiding the template first makes every star clone start inactive, so UpdateStar can
		// reveal them.
		starBase.gameObject.SetActive(false);
		starFrame.SetActive(false);
		
		for(int i = 0; i < 3; i++)
		{
			starList.Add(Instantiate(starBase) as StarBase);
			pos = starBase.transform.localPosition;
			// Template (-100, 20) gives (-100, 20), (0, 0) and (100, 20); rotation z is mirrored
			// the same way.
			pos.x *= 1 - i;
			pos.y *= i == 1 ? 0 : 1;
			rot = starBase.transform.localEulerAngles;
			rot.z *= 1 - i;
			// Parenting keeps the world transform, so the local values are set afterwards to copy
			// the template's.
			starList[i].transform.parent = starBase.transform.parent;
			starList[i].transform.localScale = starBase.transform.localScale;
			starList[i].transform.localEulerAngles = rot;
			starList[i].transform.localPosition = pos;
			starList[i].name = "Star_" + (i+1);
			
			newStarList.Add(Instantiate(newStarBase) as StarBase);
			newStarList[i].transform.parent = newStarBase.transform.parent;
			newStarList[i].transform.localScale = newStarBase.transform.localScale;
			newStarList[i].transform.localEulerAngles = rot;
			newStarList[i].transform.localPosition = pos;
			newStarList[i].name = "NewStar_" + (i+1);
			
			starFrameList.Add(Instantiate(starFrameBase) as UISprite);
			starFrameList[i].transform.parent = starFrameBase.transform.parent;
			starFrameList[i].transform.localScale = starFrameBase.transform.localScale;
			starFrameList[i].transform.localEulerAngles = rot;
			starFrameList[i].transform.localPosition = pos;
			starFrameList[i].name = "StarFrame_" + (i+1);
		}

		starFrameBase.gameObject.SetActive(false);
		
		SetStarParticle();
	}
	
	private void SetStarParticle()
	{
		for(int i = 0, n = starList.Count; i < n; i++)
		{
			if(i == starTotal-1)
				starList[i].last = true;
			
			starList[i].SetParticle();
		}
		
		for(int i = 0, n = newStarList.Count; i < n; i++)
		{
			if(i == starTotal-1)
				newStarList[i].last = true;
			
			// Earned now but not before: starTotal 3 with prevStarTotal 1 marks indices 1 and 2.
			if(i < starTotal && i+1 > prevStarTotal)
			{
				newStarList[i].newStar = true;
				newStarList[i].star.color = Color.cyan;
				newStarFlag = true;
			}
			
			newStarList[i].SetNewStartParticle();
		}
		
		SetStarWakuTween();
	}
	
	public void StartNewStarTween()
	{
		for(int i = 0, n = newStarList.Count; i < n; i++)
		{
			if(newStarList[i].newStar)
				newStarList[i].gameObject.SetActive(true);
		}
		
		MainManager.instance.PlaySound(MainManager.SoundType.GetExp);
	}
	
	private void SetStarWakuTween()
	{
		iTween.ScaleTo(starFrame, iTween.Hash(
			"x", 1, "y", 1,
			"islocal", true,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutBounce
		));
	}
	
	private void UpdateStar()
	{
		if(starCount < starTotal)
		{
			starTimer += Time.deltaTime;
			// starTimer resets after each reveal, so with starDiray 1 the stars appear about 1, 2
			// and 3 seconds in.
			if(starTimer > starDiray)
			{
				starList[starCount].gameObject.SetActive(true);
				MainManager.instance.PlaySound(MainManager.SoundType.Star);
				starCount++;
				
				starTimer = 0;
			}
		}
		
		if(!starFrame.activeSelf)
		{
			wakuTimer += Time.deltaTime;
			if(wakuTimer > starDiray)
			{
				starFrame.SetActive(true);
			}
		}
	}
}

/*
 * Animates one result star with iTween: SetParticle bounces the star sprite to a fixed scale,
 * while SetNewStartParticle moves the object toward moveTarget and, through the oncomplete
 * message, calls FinishNewStarTween to spin rotateObject, shrink scaleObject and hide the bonus
 * particle. StarManager sets last and newStar before calling them, and for the last star with a
 * target and method name the final tween forwards onComplete.
 */
using UnityEngine;

public class StarBase : MonoBehaviour
{
	private const float defaultScale = 0.32f;
	public UISprite star;
	public StarManager starManager; 
	public GameObject scaleObject;
	public GameObject rotateObject;
	public GameObject moveTarget;
	public GameObject onCompleteTarget;
	public string onComplete;
	public ParticleSystem bonusParticle;
	public ParticleSystem heartParticle;
	[HideInInspector]
	public bool last;
	[HideInInspector]
	public bool newStar;
	
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}
	
	public void SetParticle()
	{
		// Only the star flagged last, with a callback target and a non-empty method name, forwards
		// the completion message.
		if(last && onCompleteTarget != null && onComplete != null && onComplete != string.Empty)
		{
			iTween.ScaleTo(star.gameObject, iTween.Hash(
				"x", defaultScale, "y", defaultScale,
				"islocal", true,
				"time", 1.2f,
				"easetype", iTween.EaseType.easeOutBounce,
				"oncompletetarget", onCompleteTarget,
				"oncomplete", onComplete
				));
		}
		else
		{
			iTween.ScaleTo(star.gameObject, iTween.Hash(
				"x", defaultScale, "y", defaultScale,
				"islocal", true,
				"time", 1.2f,
				"easetype", iTween.EaseType.easeOutBounce
				));
		}
	}
	
	public void SetNewStartParticle()
	{
		if(moveTarget != null)
		{
			// This is a local move: e.g. moveTarget x 200 and StarManager x 50 send this object to
			// local x 150.
			iTween.MoveTo(gameObject, iTween.Hash(
				"x", moveTarget.transform.localPosition.x - starManager.transform.localPosition.x,
				"y", moveTarget.transform.localPosition.y - starManager.transform.localPosition.y,
				"time", 0.75f,
				"islocal", true,
				"easetype", iTween.EaseType.easeInOutCubic,
				"oncompletetarget", gameObject,
				"oncomplete", "FinishNewStarTween"
				));
		}
	}
	
	public void FinishNewStarTween()
	{
		// Reached by name from the move tween's oncomplete, so renaming it breaks the chain.
		bonusParticle.gameObject.SetActive(false);
		if(last && onCompleteTarget != null && onComplete != null && onComplete != string.Empty)
		{
			iTween.RotateTo(rotateObject, iTween.Hash(
				"z", 720,
				"time", 0.3f,
				"oncompletetarget", onCompleteTarget,
				"oncomplete", onComplete
				));
			
			heartParticle.gameObject.SetActive(true);
			heartParticle.Play();
		}
		else
		{
			iTween.RotateTo(rotateObject, iTween.Hash(
				"z", 720,
				"time", 0.3f
				));
		}
		
		iTween.ScaleTo(scaleObject, iTween.Hash(
			"x", 0, "y", 0, "z", 0,
			"time", 1.5f
		));
	}
}

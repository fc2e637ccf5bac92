using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cross;

/// <summary>
/// Bubble class
/// </summary>
public class Bubble : MonoBehaviour
{
	/*!
	 * @struct	Attribute
	 * @brief	Bubble attribute
	 * @date	2013.9.17
	 */
	[System.Serializable]
	public class Attribute
	{
		public int autoCreateProbability = 0;		// Probability
		public List<string> spriteNames = new List<string>();	// sprite name
		public bool releasePossible = true;	// Release flag
		public List<Material> particleMaterialList = new List<Material>();	// particle material
		public List<CallMethod> releaseTweenStartMethodList = new List<CallMethod>();	// method when releasing

		/*!
		 * @brief constructor
		 */
		public Attribute()
		{
		}
	}

	/*!
	 * @enum	enum Status
	 * @brief	Bubble state
	 * @date	2013.9.17
	 */
	public enum Status
	{
		Wait = 0,		// stop
        Swap,           // moving
		Shot,			// After being fired
		Fall			// dropping animation
	}

	/*!
	 * @enum	enum Release
	 * @brief	Bubble release type
	 * @date	2013.9.17
	 */
	public enum Release
	{
		Normal = 0,		// Normal
		Fall,			// slipping
		Stone,			// rock
		Colorful,		// color bomb
        ColorfulFall,   // color bomb (falling line)
    }

	/*!
	 * @brief	Bubbles Bubble management
	 */
	public BubbleManager bubbleManager;

	/*!
	 * @brief    Bubble line
	 */
	public int indexX { get; set; }		

	/*!
	 * @brief    Bubble column
	 */
	public int indexY { get; set; }		

    /*
     * @brief    Bubble color
     */
    public void ChangeBubbleColor(int color)
    {
        bubbleColor = color;
        // With no sprite names the piece stays in place but is invisible: Color.white * 0 has
        // alpha 0. A colour past the end of the list shows sprite 0, yet bubbleColor keeps the
        // out-of-range value.
        if (bubbleManager.bubbleAttributeList[type].spriteNames.Count == 0)
        {
            // Make it transparent and hold it in a sprite
            sprite.color = Color.white * 0;
        }
        else if (bubbleManager.bubbleAttributeList[type].spriteNames.Count > color)
        {
            sprite.spriteName = bubbleManager.bubbleAttributeList[type].spriteNames[color];
            sprite.color = Color.white * 1;
        }
        else
        {
            sprite.spriteName = bubbleManager.bubbleAttributeList[type].spriteNames[0];
            sprite.color = Color.white * 1;
        }
    }


    /*!
	 * @brief	Bubble travel speed (x)
	 */
    [HideInInspector]
	public float posMoveX = 0;

	/*!
	 * @brief	Bubble travel speed (y)
	 */
    [HideInInspector]
    public float posMoveY = 0;

	/*!
	 * @brief	Position
	 */
	private static Vector3 pos = new Vector3();

    public UISprite sprite;         // sprite

    [HideInInspector]
    public int type;		// type
    [HideInInspector]
    public int bubbleColor;        // Color

    public int stoneLife { get; set; }      // stone life

    [HideInInspector]
	public AudioSource fallSound;

    [HideInInspector]
	public Status status;

    [HideInInspector]
	public bool isRight;		// Is the collision surface right?

    [HideInInspector]
    public bool isSameLine;		// Is the collision surface in the same line?

    public bool checkFlag;		// Whether to check periodically
    public bool sameColorFlag;	// Flag to confirm the same color
    public bool breakCheckFlag;	// Flag whether to check to break
    public bool diamondFlag;		// diamond
    public bool randomFlag;		// random
    public bool randomBaseFlag; // base for random distribution
    public bool randomBotherFlag;  // just A little annoying
    public int timeLimit;       // Time when randomly dispersed

	private Hashtable tweenMovetable = new Hashtable();		// Values ​​related to moving tween
	private Hashtable tweenScaletable = new Hashtable();	// Tween related to scale change
	private Hashtable tweenRotatetable = new Hashtable();	// Tween related to rotational movement

	// Time constants related to time
	private static float bubbleReleaseTime = 0.2f;
	private static float bubbleFallTime = 3;
	private static float bubbleSwapTime = 0.5f;

	/// <summary>
	/// Static, so it is shared by every Bubble. OnCollisionEnter sets it, and the first LateUpdate
	/// that runs afterwards clears it and handles the hit on the shot kept in shotBubble.
	/// </summary>
	private static bool hitCollectFlag = false;		// Whether to hit
	private static Bubble collBubble;				// Bubbles hit
	private static Bubble shotBubble;				// The shot that hit

	[HideInInspector]
	public Release releaseType;			// For release
	[HideInInspector]
	public bool releaseFlag;			// For release
	[HideInInspector]
	public bool soundFlag;				// When the sound flag is hit

	public  UISprite diamondSprite;      // diamond
    private static int collNextBubbleColor;

 void Start()
	{
    }

	/*!
	 * @brief    update
	 * @date     2013.9.17
	 */
	void Update()
	{
        int indexXTemp, indexYTemp;
        float comparecorrectBubblePositionX;
        bool posLeftFlag;
        // Everything freezes while the information dialog is open.
        if (MainManager.instance.informationDialog.gameObject.activeSelf)
        {
            return;
        }
        // Movement is suspended during zero next or a drop.
        if (bubbleManager.stopFlag)
        {
            return;
        }
		switch (status)
		{

		case Status.Wait:
		case Status.Swap:
			break;
		case Status.Shot:
			{
				// Move by the smoothed frame time on both axes
				base.transform.localPosition += new Vector3(posMoveX * Time.smoothDeltaTime, posMoveY * Time.smoothDeltaTime, 0);

				// Bubble reflection on both sides
				if (base.transform.localPosition.x - bubbleManager.bubbleOffsetX / 2f < -240)
				{
					// Mirrors the overshoot back inside the wall. With bubbleOffsetX 40 and x
					// -225, the left edge is at -245, so x moves by (-240 + 245) * 2 = 10 to -215
					// and the edge ends 5 inside.
					base.transform.localPosition += new Vector3((-240f - (base.transform.localPosition.x - bubbleManager.bubbleOffsetX / 2f)) * 2, 0, 0);
					posMoveX = -posMoveX;
				}
				else if (base.transform.localPosition.x + bubbleManager.bubbleOffsetX / 2f > 240)
				{
					base.transform.localPosition += new Vector3((240f - (base.transform.localPosition.x + bubbleManager.bubbleOffsetX / 2f) ) * 2, 0, 0);
					posMoveX = -posMoveX;
				}

 
				// Stop moving in line with ceiling
				if (base.transform.localPosition.y + bubbleManager.bubbleOffsetY / 2f >= 290)
				{
					// Without a star the shot snaps into ceiling row -1. With a star it is
					// released instead and the next piece is readied.
					if (bubbleManager.starBubbleFlag == false)
					{
						indexYTemp = -1;
						// Row -1 is odd (Abs(-1) % 2 is 1), so the half-cell offset applies. With
						// base x -220, offset 40 and x 0, the column is (0 + 220 - 20) / 40 = 5.
						// The int cast truncates toward zero.
						indexXTemp = (int)((base.transform.localPosition.x - bubbleManager.bubbleBase.transform.localPosition.x - bubbleManager.bubbleOffsetX / 2f * (Mathf.Abs(indexYTemp) % 2)) / bubbleManager.bubbleOffsetX);
                        comparecorrectBubblePositionX = bubbleManager.bubbleBase.transform.localPosition.x
                            + bubbleManager.bubbleOffsetX * indexXTemp + bubbleManager.bubbleOffsetX / 2f * (Mathf.Abs(indexYTemp) % 2);
                        posLeftFlag = false;
                        // Set when the shot lies right of the centre of the slot computed above.
                        // With the example numbers that centre is -220 + 200 + 20 = 0, so x 0
                        // leaves it false.
                        if (base.transform.localPosition.x > comparecorrectBubblePositionX)
                        {
                            posLeftFlag = true;
                        }
                        bubbleManager.correctBubble(indexXTemp, indexYTemp, false, posLeftFlag);
                    }
					else
					{
						bubbleManager.starBubbleFlag = false;
						bubbleManager.releaseCheckFlag = true;
						bubbleManager.notExplosionTime = 2;
						bubbleManager.playParticleNextBubble();
					}
					if (SaveData.instance.data.muteFlag == false
					&& soundFlag == true)
					{
						fallSound.Play();
					}
					// The piece has settled, so its Rigidbody is removed. Destroy takes effect at
					// the end of the frame.
					Destroy(gameObject.GetComponent<Rigidbody>());
				}

				break;
			}
        case Status.Fall:
            if (SaveData.instance.data.muteFlag == false
            && soundFlag == true
            && fallSound.isPlaying == false)
            {
                // The sprite's board y is below -295, within the last 10 units of the fall to
                // -305. The random delay of 0 to 0.01 s staggers pieces that land together.
                if ((sprite.transform.localPosition.y <= -295f - base.transform.localPosition.y))
                {
                    fallSound.PlayDelayed(0.01f * Random.Range(0f, 1f));
                }
            }
            break;
		}
	}

	/*!
	 * @brief    Set the type
	 * @param    type		type
	 * @date     2013.9.17
	 */
	public void SetType(int type)
	{
		this.type = type;
        // Drops the colour to 0 when the new type has too few sprites. With no sprites at all
        // ChangeBubbleColor then hides the piece.
        if(bubbleManager.bubbleAttributeList[type].spriteNames.Count <= bubbleColor)
        {
            bubbleColor = 0;
        }
        ChangeBubbleColor(bubbleColor);
	}

	/*!
	 * @brief	Determine randomly the type
	 * @date	2013.12.23
	 */
	public void TypeRandom()
	{
		SetType(0);
		// Each type with probability p != 0 passes with chance 1 in p, because the integer
		// Random.Range excludes its max (p 4 gives 0..3). Later passes overwrite earlier ones, so
		// the highest passing index wins, and type 0 is used when none pass.
		for (int i = 0; i < bubbleManager.bubbleAttributeList.Count; i++)
		{
			if ((bubbleManager.bubbleAttributeList[i].autoCreateProbability != 0)
			&& (Random.Range(0, bubbleManager.bubbleAttributeList[i].autoCreateProbability) == 0))
			{
				SetType(i);
			}
		}
	}

	/*!
	 * @brief    Trigger collision action
	 * @date     2013.9.17
	 */
	void OnTriggerEnter(Collider collider)
	{
		// Only a moving shot reacts; pieces resting in the grid have zero speed.
		if (posMoveX != 0 || posMoveY != 0)
		{
            var hitBubble = collider.gameObject.GetComponent<Bubble>();
            if(hitBubble!=null &&
                hitBubble.gameObject.layer==LayerMask.NameToLayer("TransparentBubble"))
            {
                // Touching a piece on the TransparentBubble layer clears that cell, then the whole
                // ceiling is checked again.
                bubbleManager.releaseBubbleOne(hitBubble.indexX, hitBubble.indexY);
                bubbleManager.checkCeilingAll();
            }
        }
	}

	/*!
	 * @brief    Update late
	 * @date     2013.9.17
	 */
	void LateUpdate()
	{
		if (hitCollectFlag)
		{	// When hit
			hitCollectFlag = false;
			shotBubble.posMoveX = 0;
			shotBubble.posMoveY = 0;

			// If there is a star, release it and check it
			if (bubbleManager.starBubbleFlag)
			{
				bubbleManager.starBubbleFlag = false;
				collBubble.releaseFlag = true;
				collBubble.releaseType = Release.Normal;
                collBubble.gameObject.layer = LayerMask.NameToLayer("FallBubble");

                bubbleManager.CheckCeilingStart();
				bubbleManager.releaseCheckFlag = true;
				bubbleManager.notExplosionTime = 2;
				bubbleManager.playParticleNextBubble();
			}
			// Colorful
			else if (collBubble.bubbleColor == BubbleManager.ColorfulColor)
			{
				// Recolours to the shot colour saved in OnCollisionEnter. The entry at the same
				// cell in fallBubbles is recoloured too, so both grids agree.
				collBubble.ChangeBubbleColor(collNextBubbleColor);
				collBubble.transform.GetComponent<SphereCollider>().radius = 20;
                bubbleManager.fallBubbles[collBubble.indexY, collBubble.indexX].ChangeBubbleColor(collNextBubbleColor);

                bubbleManager.playParticle(collBubble.indexX, collBubble.indexY);
                if (bubbleManager.bubbles[collBubble.indexY, collBubble.indexX].randomBotherFlag == true)
                {
                    bubbleManager.randomBotherBubbles.Remove(bubbleManager.bubbles[collBubble.indexY, collBubble.indexX]);
                    bubbleManager.bubbles[collBubble.indexY, collBubble.indexX].randomBotherFlag = false;
                    if (bubbleManager.bubbles[collBubble.indexY, collBubble.indexX].diamondSprite.gameObject.activeSelf == true)
                    {
                        bubbleManager.bubbles[collBubble.indexY, collBubble.indexX].diamondSprite.gameObject.SetActive(false);
                    }
                }
                bubbleManager.checkBubbleStart(collBubble.indexX, collBubble.indexY);
			}
			else
			{
				// If there is no star, snap it!
				bubbleManager.correctBubble(collBubble.indexX, collBubble.indexY, collBubble.isSameLine, collBubble.isRight);
            }
			Destroy(shotBubble.GetComponent<Rigidbody>());
		}
	}

	/*!
	 * @brief    Collision action
	 * @date     2013.9.17
	 */
	void OnCollisionEnter(Collision collision)
	{
		if (posMoveX != 0 || posMoveY != 0)
		{
			collBubble = collision.gameObject.GetComponent<Bubble>();
			if (collBubble != null)
			{
				shotBubble = this;
                // Keeps the shot's colour so the colour bomb that was hit can take it on in
                // LateUpdate.
                collNextBubbleColor = bubbleColor;
				hitCollectFlag = true;
				if (SaveData.instance.data.muteFlag == false
				&& soundFlag == true)
				{
					fallSound.Play();
				}
			}
		}
	}

	/*!
	 * @brief    Initialize on release
	 * @date     2013.9.17
	 */
	void InitRelease()
	{

	}

	/*!
	 * @brief    Release tween process start
	 * @date     2013.9.17
	 */
	public void ReleaseTweenStart()
	{
		tweenScaletable.Clear();
		tweenRotatetable.Clear();

		tweenScaletable.Add("x", 0.5f);
		tweenScaletable.Add("y", 0.5f);
		tweenScaletable.Add("islocal", true);
		tweenScaletable.Add("easetype", iTween.EaseType.easeInOutCubic);
		// Hashtable.Add throws on an existing key, so the key is removed first. After Clear this
		// has no effect.
		tweenScaletable.Remove("time");
		tweenScaletable.Add("time", bubbleReleaseTime);
		// iTween calls this by name on the target. Renaming ReleaseTweenEnd stops the call without
		// any error.
		tweenScaletable.Add("oncomplete", "ReleaseTweenEnd");
		tweenScaletable.Add("oncompletetarget", gameObject);
		iTween.ScaleTo(sprite.gameObject, tweenScaletable);

		tweenRotatetable.Add("easetype", iTween.EaseType.easeInOutCubic);
		tweenRotatetable.Add("islocal", true);
		tweenRotatetable.Remove("z");
		tweenRotatetable.Remove("time");
		// The integer overload gives -180..179 degrees.
		tweenRotatetable.Add("z", Random.Range(-180, 180));
		// Ends 0.1 s before the scale tween, whose completion deactivates the piece.
		tweenRotatetable.Add("time", bubbleReleaseTime - 0.1f);
		iTween.RotateTo(sprite.gameObject, tweenRotatetable);

		if (SaveData.instance.data.muteFlag == false
		&& soundFlag == true)
		{
			MainManager.instance.PlaySound(MainManager.SoundType.BubbleBreak);
		}
	}

	/*!
	 * @brief    Release tween process end
	 * @date     2013.9.17
	 */
	void ReleaseTweenEnd()
	{
		status = Status.Wait;
		if (gameObject.activeSelf == true)
		{
			gameObject.SetActive(false);
		}
		if (sprite.GetComponent<iTween>() != null)
		{
			DestroyImmediate(sprite.GetComponent<iTween>());
		}
		sprite.transform.localPosition = Vector3.zero;
		sprite.transform.localEulerAngles = Vector3.zero;
		// Resets to the template's scale so the piece can be shown again at normal size.
		sprite.transform.localScale = bubbleManager.bubbleBase.sprite.transform.localScale;
	}

	/*!
	 * @brief    Tween process start at naturally falling
	 * @date     2013.9.17
	 */
	public void FallTweenStart()
	{
		status = Status.Fall;
		tweenMovetable.Clear();

		tweenMovetable.Add("easetype", iTween.EaseType.easeOutBounce);
		tweenMovetable.Add("islocal", true);
		tweenMovetable.Remove("y");
		tweenMovetable.Remove("time");
		// The target is relative to the parent, so the sprite ends at board y -305 (parent y 100
		// gives -405).
		tweenMovetable.Add("y", -305f - transform.localPosition.y);
		tweenMovetable.Add("speed", 150f);
		tweenMovetable.Add("time", bubbleFallTime);
		tweenMovetable.Add("oncomplete", "FallTweenEnd");
		tweenMovetable.Add("oncompletetarget", gameObject);
		iTween.MoveTo(sprite.gameObject, tweenMovetable);
		if (diamondSprite.gameObject.activeSelf == true)
		{
			iTween.MoveTo(diamondSprite.gameObject, tweenMovetable);
		}
	}

	/*!
	 * @brief    Tween process end at naturally falling
	 * @date     2013.9.17
	 */
	void FallTweenEnd()
	{
		if (SaveData.instance.data.muteFlag == false
		&& soundFlag == true)
		{
			MainManager.instance.PlaySound(MainManager.SoundType.BubbleBreak);
		}

		bubbleManager.playParticle(indexX, indexY);

		if (gameObject.activeSelf == true)
		{
			gameObject.SetActive(false);
		}
		if (sprite.GetComponent<iTween>() != null)
		{
			DestroyImmediate(sprite.GetComponent<iTween>());
		}
		if (diamondSprite.GetComponent<iTween>() != null)
		{
			DestroyImmediate(diamondSprite.GetComponent<iTween>());
		}
		sprite.transform.localPosition = Vector3.zero;
		sprite.transform.localEulerAngles = Vector3.zero;
		sprite.transform.localScale = Vector3.one;
		diamondSprite.transform.localPosition = Vector3.zero;
		diamondSprite.transform.localEulerAngles = Vector3.zero;
		// The diamond takes the template scale back, while the main sprite goes back to one.
		diamondSprite.transform.localScale = bubbleManager.bubbleBase.diamondSprite.transform.localScale;
	}

	/*!
	 * @brief    Swap tween process start
	 * @date     2013.9.17
	 */
	public void SwapTweenStart(float x, float y)
	{
		tweenMovetable.Clear();

		tweenMovetable.Add("easetype", iTween.EaseType.easeOutCubic);
		tweenMovetable.Add("islocal", true);
		tweenMovetable.Remove("x");
		tweenMovetable.Remove("y");
		tweenMovetable.Remove("time");
		tweenMovetable.Add("x", x);
		tweenMovetable.Add("y", y);
		tweenMovetable.Add("time", bubbleSwapTime);
		tweenMovetable.Add("oncomplete", "SwapTweenEnd");
		tweenMovetable.Add("oncompletetarget", gameObject);
		iTween.MoveTo(sprite.gameObject, tweenMovetable);
	}

	void SwapTweenEnd()
	{
	}
	/// <summary>
	/// Cancels a running swap and puts the sprite back on its cell centre.
	/// </summary>
	public void SwapTweenStop()
	{
		if (sprite.GetComponent<iTween>() != null)
		{
			DestroyImmediate(sprite.GetComponent<iTween>());
		}
		sprite.transform.localPosition = Vector3.zero;
	}
    public void deleteDiamond()
    {
        // Only the UISprite component is destroyed; its GameObject stays.
        Object.Destroy(diamondSprite);
    }
}

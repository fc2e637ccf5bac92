/*
 * Animates a fill meter of progress toward the next level, counted in stars earned since the
 * current level's threshold. Init sets the level label and the starting fill from SaveData, or
 * shows a full MAX meter at the level cap. AddHaveStar sets a new target and a per-call step so
 * that Update moves the meter there. A full bar wraps into the next level, and callMethod fires
 * when the target or the cap is reached.
 */
using UnityEngine;
using Cross;

public class LevelMeter : MonoBehaviour
{
    /// <summary>
    /// A star gain is spread over this many Update calls, which is 45.
    /// </summary>
    private const int RatioFrame = 3 * 15;

    public UILabel levelNumLabel;
    public UILabel levelMaxLabel;
    public UISprite levelMeter;
    public CallMethod callMethod;
    public ParticleSystem heartParticle;

    /// <summary>
    /// notStart skips Init in Start, so the owner can call Init later.
    /// </summary>
    public bool notStart = false;
    public bool maxStart = false;

    private float ratio = 0;
    private float ratioPlus = 0;
    private float ratioSpeed = 0;

    private int haveStar = -1;
    private int haveStarPlus = -1;
    private int needStar = -1;

    private void Start()
    {
        if( this.notStart )
        {
            return;
        }

        this.Init();
    }
    public void Init()
    {
        this.levelNumLabel.text = SaveData.instance.data.level.ToString();

        this.ratio = 0;

        this.maxStart = SaveData.instance.levelMax;
        if ( SaveData.instance.levelMax )
        {
            this.levelMeter.fillAmount = 1.0f;
            this.levelMaxLabel.gameObject.SetActive( true );
            this.levelMaxLabel.text = "MAX";
        }
        else
        {
            if( SaveData.instance.currentLevel != null && SaveData.instance.nextLevel != null )
            {
                // For example, thresholds of 10 and 30 with 25 stars give haveStar 15, needStar 20
                // and ratio 0.75.
                this.haveStar = WorldManager.getStageStarsNumAll() - SaveData.instance.currentLevel.star;
                this.needStar = SaveData.instance.nextLevel.star - SaveData.instance.currentLevel.star;
                this.haveStarPlus = this.haveStar;
                if ( this.needStar > 0 )
                {
                    this.ratio = this.haveStar / (float)this.needStar;
                }
			}

            this.levelMeter.fillAmount = this.ratio;
            this.levelMaxLabel.text = string.Empty;
        }

        this.ratioPlus = this.ratio;
    }

    private void Update()
    {
        // The meter is idle once ratio equals ratioPlus. The snap below assigns the target
        // exactly, so this equality is reached.
        if( this.ratio == this.ratioPlus )
        {
            return;
        }

        this.ratio += this.ratioSpeed;
        // Filling past a full bar lowers both values by 1, so a target of 1.25 becomes 0.25. The
        // label then shows the level stored in SaveData.
        if( this.ratio >= 1.0f )
        {
            this.ratio -= 1f;
            this.ratioPlus -= 1f;
            this.levelNumLabel.text = SaveData.instance.data.level.ToString();
            this.heartParticle.gameObject.SetActive( true );
            this.heartParticle.Play();
            if(this.LevelMaxCheck()) return;
        }

        if( this.ratio >= this.ratioPlus )
        {
            this.ratio = this.ratioPlus;
            if( this.callMethod != null )
            {
                this.callMethod.Call();
            }
        }

        this.levelMeter.fillAmount = this.ratio;
    }

    private bool LevelMaxCheck()
    {
        if( SaveData.instance.levelMax )
        {
            this.Init();

            if( this.callMethod != null )
            {
                this.callMethod.Call();
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    public void AddHaveStar( int add )
    {
        if( this.maxStart )
        {
            if( this.LevelMaxCheck() ) return;
        }
        else
        {
            this.haveStarPlus += add;
            // From 0.75, adding 10 stars with needStar 20 gives a target of 1.25 and a step of
            // 0.5/45 per call.
            this.ratioPlus = this.haveStarPlus / (float)this.needStar;
            this.ratioSpeed = (this.ratioPlus - this.ratio) / RatioFrame;
        }
    }
}

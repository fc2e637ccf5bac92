/*
 * Animates a group of UI parts that open out from, and fold back into, a gear sprite. Start
 * records each target's scene position and the gear's rotation as the fully open pose, then hides
 * everything at progress 0. Open toggles openFlag. Update then moves the shared alpha progress
 * toward 1 or 0 over gearTime seconds, turning the gear in proportion and placing, fading and
 * scaling each part through its curves.
 */
using UnityEngine;
using System.Collections.Generic;

public class GearSetting : MonoBehaviour
{
    [System.Serializable]
    public class GearComponent
    {
        public GameObject       target;
        public UISprite         sprite;
        public UILabel          label;
        public AnimationCurve   posCurve;
        public AnimationCurve   sclXCurve;
        public AnimationCurve   sclYCurve;
        /// <summary>
        /// The open position, captured once in InitSetting; the target moves along the line from
        /// zero toward it.
        /// </summary>
        public Vector3          pos;
        /// <summary>
        /// When false, the target stays active and is only faded and moved.
        /// </summary>
        public bool             activeChange = true;
    }

    [SerializeField]
    private UISprite    gearSprite;
    [SerializeField]
    private float       gearTime;

    [SerializeField]
    private List<GearComponent> gearComponentList = new List<GearComponent>();

    [SerializeField]
    private GameObject  fillter;

    private Vector3     gearSpriteRot;
    /// <summary>
    /// Shared progress from 0 (closed) to 1 (open); SetInitSprite sets it to 0 at Start.
    /// </summary>
    private float       alpha = 1.0f;
    private Vector3     pos;
    [SerializeField]
    private bool        openFlag = false;

	void Awake()
	{
	}

	// Use this for initialization
	void Start ()
	{
        InitSetting();
    }

    void InitSetting()
    {
        openFlag = false;
        for ( int i=0; i<gearComponentList.Count; i++ )
        {
            if ( gearComponentList[i] == null )
                continue;
            // This is read at Start, so each target must sit at its open position in the scene
            // when Start runs.
            gearComponentList[i].pos = gearComponentList[i].target.transform.localPosition;
        }
        if ( gearSprite != null )
        {
            gearSpriteRot = gearSprite.transform.localEulerAngles;
            gearSprite.transform.localEulerAngles = Vector3.zero;
        }
        SetInitSprite();
    }

	// Update is called once per frame
	void Update ()
	{
        if ( openFlag )
            UpdateSpriteOpen();
        else
            UpdateSpriteClose();
	}

    void UpdateSpriteOpen()
    {
        if ( alpha < 1.0f )
        {
            // With gearTime 0.5 and a 0.1 s frame, progress rises by 0.2 per frame and reaches
            // fully open in five frames.
            alpha += Time.deltaTime / gearTime;
            if ( alpha >= 1.0f )
                alpha = 1.0f;

            if ( gearSprite != null )
                gearSprite.transform.localEulerAngles = alpha * gearSpriteRot;
            SetAlphaAndPos();
        }
    }

    void UpdateSpriteClose()
    {
        if ( alpha > 0.0f )
        {
            alpha -= Time.deltaTime / gearTime;
            // When progress reaches 0, the parts are reset and hidden. SetAlphaAndPos still runs
            // once at progress 0, which leaves each target at posCurve(0) times its open position.
            if ( alpha <= 0.0f )
            {
                SetInitSprite();
            }
            if ( gearSprite != null )
                gearSprite.transform.localEulerAngles = alpha * gearSpriteRot;
            SetAlphaAndPos();
        }
    }

    void SetAlphaAndPos()
    {
        float   al = 0;
        Vector3 scl;
        for ( int i=0; i<gearComponentList.Count; i++ )
        {
            if ( gearComponentList[i] == null )
                continue;
            // posCurve drives both opacity and the position fraction, so a value of 0.5 puts a
            // part halfway out at half opacity.
            al = gearComponentList[i].posCurve.Evaluate(alpha);
            if ( gearComponentList[i].sprite != null )
                gearComponentList[i].sprite.alpha = al;
            if ( gearComponentList[i].label != null )
                gearComponentList[i].label.alpha = al;
            gearComponentList[i].target.transform.localPosition = al * gearComponentList[i].pos;
            // The scale curves are added to 1, so a curve value of 0 means normal size.
            scl.x = 1.0f + gearComponentList[i].sclXCurve.Evaluate(alpha);
            scl.y = 1.0f + gearComponentList[i].sclYCurve.Evaluate(alpha);
            scl.z = 1.0f;
            gearComponentList[i].target.transform.localScale = scl;
        }
    }

    /// <summary>
    /// Returns the new state. Closing only hides the filter; the parts are hidden later, when the
    /// close animation reaches 0.
    /// </summary>
    public bool Open()
    {
        if ( !openFlag )
        {
            openFlag = true;
            for ( int i=0; i<gearComponentList.Count; i++ )
            {
                if ( gearComponentList[i] == null )
                    continue;
                if ( gearComponentList[i].activeChange )
                    gearComponentList[i].target.gameObject.SetActive(true);
            }
            if ( fillter != null )
                fillter.SetActive(true);
        }
        else
        {
            openFlag = false;
            if ( fillter != null )
                fillter.SetActive(false);
        }
        return openFlag;
    }

    void Close()
    {
        openFlag = false;
    }

    void SetInitSprite()
    {
        alpha = 0.0f;
        for ( int i=0; i<gearComponentList.Count; i++ )
        {
            if ( gearComponentList[i] == null )
                continue;
            gearComponentList[i].target.transform.localPosition = Vector3.zero;
            if ( gearComponentList[i].activeChange )
                gearComponentList[i].target.gameObject.SetActive(false);
            if ( gearComponentList[i].sprite != null )
                gearComponentList[i].sprite.alpha = 0.0f;
            if ( gearComponentList[i].label != null )
                gearComponentList[i].label.alpha = 0.0f;
        }
    }
}

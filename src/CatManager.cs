/*
 * Runs one cat sprite in a cage as a timed state machine keyed by MotionType. ChangeMotion stores
 * the new type and switches the Animator views in AnimationChange. Init and SetMoveAction then
 * roll a duration and install a per-frame MoveAction; Update runs that action through UpdateMove,
 * and UpdateMotionTime picks the next motion once motionTimer reaches motionTime. Touch handlers
 * either stroke the cat or, after a held touch, catch it so it follows the finger. Random checks
 * send it to eat, sleep, play or jump onto shelves when it overlaps cage items, and positions are
 * clamped to wall bounds with depth derived from height.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatManager : MonoBehaviour
{
	/// <summary>
	/// Values run 0 to 7 in declaration order; None (-1) is the default for motions that set no
	/// animationNum.
	/// </summary>
	public enum AnimationId
	{
		None = -1,
		Eat,
		Walk,
		Sleep,
		Grooming,
		Stroke,
		Jump,
		Jumpoff,
		Run,
	}

	/// <summary>
	/// One row of the motion table. motionTime is the base duration, which motionTimeRandom
	/// stretches by up to half in SetMoveAction. nextMotionType is what UpdateMotionTime switches
	/// to when the time runs out. MoveAction is the per-frame callback that SetMoveAction assigns.
	/// </summary>
	[System.Serializable]
	public class Motion
	{
		public string motionName;
		public float changeTime;
		public float motionTime;
		public bool motionTimeRandom;
		public bool loop;
		public MotionType nextMotionType;

		public AnimationId animationNum = AnimationId.None;

		public System.Action MoveAction;
	};
	public const int CatMax = 1;
	public const string ImageName = "cat";

	public static int StrokeNum = -1;
	public static int EatNum = -1;

	/// <summary>
	/// Joins the prefix, cat number and image number, so catNo 2 and imageNo 5 give "cat2_5".
	/// </summary>
	public static string GetImageName(int catNo,int imageNo)
	{
		return ImageName + catNo + "_" + imageNo;
	}

	/// <summary>
	/// The order of the values before Max must match the entries of catMotion, because motions are
	/// looked up by (int)MotionType. Max (21) is the entry count, and RandomType is only used as a
	/// nextMotionType marker, never as an index.
	/// </summary>
	public enum MotionType
	{
		Stroke,
		Eat,
		WakeUp,
		Tail,
		UnderJump,
		TopJump,
		NailWall,
		Back,
		Down,
		Angry,
		NailBoard,
		TouchWalk,
		TouchRun,
		TouchJump,
		Catch,
		None,
		Look,
		Walk,
		Run,
		Sleep,
		Licking,
		Max,
		RandomType,
	};

	// 移動開始速度
	private const float RandomMotionTimeRatio = 0.5f;
	// 移動/走る速さ
	private const float MaxSpeedX = 25f;
	private const float MaxSpeedY = 25f;
	private const float MinSpeedX = 25f;
	private const float MinSpeedY = 25f;
	/// <summary>
	/// Touch targets farther than this from the cat make it run instead of walk.
	/// </summary>
	private const float DistanceRun = 300f;	// 最大値
	/// <summary>
	/// Look turns the cat this many times over its motionTime.
	/// </summary>
	private const float LookNum = 4;

	/// <summary>
	/// Scales the height-based depth offset in UpdateMove, and is also the value EndJump writes
	/// into motionTimer.
	/// </summary>
	private const float DepthMax = 100f;

	/// <summary>
	/// Seconds a touch must be held by TouchEventStationary before the cat is caught.
	/// </summary>
	private const float CatchLimit = 0.5f;

	/// <summary>
	/// The heart starts above full alpha and loses HeartAlphaMinus over HeartTime, so it reads 1.2
	/// at the start and 0.7 after 0.8 s.
	/// </summary>
	private const float HeartAlphaInit = 1.2f;
	private const float HeartAlphaMinus = 0.5f;
	private const float HeartTime = 0.8f;
	private const float HeartMoveY = 20f;

	// エサを食べる
	private const int EatPercentage = 50;
	// 棚に寝る
	private const int SleepPercentage = 50;
	/// <summary>
	/// Used with integer Random.Range, whose upper bound is exclusive, so offsets fall in 10 to 29.
	/// </summary>
	private const int SleepDisplacePosXMin = 10;
	private const int SleepDisplacePosYMin = 10;
	private const int SleepDisplacePosXMax = 30;
	private const int SleepDisplacePosYMax = 30;
	// おもちゃにじゃれる
	private const int DangleToyPercentage = 50;
	/// <summary>
	/// Offset from the toy where the cat is placed to play, before the scale gap is subtracted.
	/// </summary>
	private const float DangleToyDisplacePosX = 90f;
	private const float DangleToyDisplacePosY = -32f;
	// ねこ階段で落下
	private const int NailPercentage = 50;
	private const float NailCenterY = 55f;
	private const int NailDisplacePosXMin = 1;
	private const int NailDisplacePosYMin = 1;
	private const int NailDisplacePosXMax = 20;
	private const int NailDisplacePosYMax = 5;

	// 壁の大きさ
	public const float WallX = 240f;
	/// <summary>
	/// Half extents of the cage; CheckCollisionWall clamps against the negative and positive
	/// values.
	/// </summary>
	public const float WallY = 350f;
	public const float WallYTopGap = 300f;	// 棚がある高さはこれぐらい狭まる
	public const float WallYUnderGap = 50f;	// 下は狭い

	public CageManager cageManager;
	public UISprite catSprite;
	public UISprite heartSprite;
	public BoxCollider boxCollider;
	public Camera camera;

	public Animator catStand;
	public Animator catDiagonal;
	public Animator catFront;
	public Animator catSide;
	public Animator catStandUp;


	/// <summary>
	/// Icon mode only animates: no movement, walls or catching, and a held touch opens the status
	/// window instead.
	/// </summary>
	[HideInInspector] public bool iconFlag;
	[HideInInspector] public bool moveIconFlag;
	[HideInInspector] public bool posStopFlag;
	[HideInInspector] public bool nonColiderFlag;
	[HideInInspector] public int spriteIndex;
	[HideInInspector] public float motionTime;
	/// <summary>
	/// Advances only while the current motion has a MoveAction; it is reset by Init and compared
	/// against motionTime.
	/// </summary>
	[HideInInspector] public float motionTimer;
	[HideInInspector] public float motionDeltaTimer;
	[HideInInspector] public float prevMotionTimer;
	[HideInInspector] public float changeTimer;
	[HideInInspector] public Vector3 velocity;
	[HideInInspector] public bool catchFlag;
	[HideInInspector] public bool bedSleepFlag;
	[HideInInspector] public bool boardNailFlag;
	[HideInInspector] public bool dangleToyFlag;
	[HideInInspector] public float dangleJumpTimer;

	/// <summary>
	/// Base depth that UpdateMove adds the height offset to; taken from the cage's cat base when a
	/// cage is present.
	/// </summary>
	float catPosZ;
	float catScaleX;
	/// <summary>
	/// Zero means not yet read; SetDefaultScale fills it from the sprite width once.
	/// </summary>
	float catDefaultScaleX;
	/// <summary>
	/// Shared scratch vector written by many methods; do not rely on its value across calls.
	/// </summary>
	Vector3 pos;
	Vector3 scl;
	Vector3 beforePos;
	public JumpAnimationEnd animeflag;

	Vector3 touchPosJump;
	Touch touch;

	/// <summary>
	/// Filled with Animator hashes of the trigger names in Start.
	/// </summary>
	readonly List<int> catMotionId = new List<int>();
	/// <summary>
	/// One entry per MotionType from Stroke to Licking, in enum order. The list belongs to each
	/// instance, and SetMoveAction, SetTouchVelocity and CheckDangleToy write into its entries at
	/// run time.
	/// </summary>
	List<CatManager.Motion> catMotion = new List<CatManager.Motion>()
	{
		new Motion(){motionName="なでなで", changeTime=0.25f, motionTime=2.5f, loop=true, nextMotionType=MotionType.None, },
		new Motion(){motionName="食べる", changeTime=0.25f, motionTime=2.5f, motionTimeRandom=true, loop=true, nextMotionType=MotionType.None, },
		new Motion(){motionName="起きる", changeTime=0.5f, motionTime=0.5f, motionTimeRandom=true, nextMotionType=MotionType.None, },
		new Motion(){motionName="尻尾ふりふり", changeTime=0.5f, motionTime=2.0f, motionTimeRandom=true, loop=true, nextMotionType=MotionType.None, },
		new Motion(){motionName="下ジャンプ", changeTime=0.5f, motionTime=50.0f, motionTimeRandom=true, nextMotionType=MotionType.None, animationNum=AnimationId.Jumpoff,},
		new Motion(){motionName="上ジャンプ", changeTime=0.5f, motionTime=50.0f, motionTimeRandom=true, nextMotionType=MotionType.None, animationNum=AnimationId.Jump},
		new Motion(){motionName="壁に爪とぎ", changeTime=0.25f, motionTime=2.0f, loop=true, nextMotionType=MotionType.None, },
		new Motion(){motionName="後ろ向き", changeTime=1f, motionTime=2.0f, motionTimeRandom=true, nextMotionType=MotionType.None, },
		new Motion(){motionName="ばたんきゅー", changeTime=0.5f, motionTime=1.0f, motionTimeRandom=true, nextMotionType=MotionType.None, },
		new Motion(){motionName="怒る", changeTime=0.5f, motionTime=1.0f, motionTimeRandom=true, nextMotionType=MotionType.None, },
		new Motion(){motionName="ボードに爪とぎ", changeTime=0.4f, motionTime=2.0f, motionTimeRandom=true, loop=true, nextMotionType=MotionType.None, },
		new Motion(){motionName="タッチされた場所へ歩く", changeTime=0.5f, motionTime=1.5f, loop=true,  },
		new Motion(){motionName="タッチされた場所へ走る", changeTime=0.125f, motionTime=1.5f, loop=true, animationNum=AnimationId.Run},
		new Motion(){motionName="タッチされた場所へ降りていく", changeTime=0.125f, motionTime=99.0f, loop=true, animationNum=AnimationId.Run,},
		new Motion(){motionName="掴まれとる", changeTime=1f, nextMotionType=MotionType.None, },
		new Motion(){motionName="立ち姿", changeTime=1f, motionTime=2.0f, motionTimeRandom=true, nextMotionType=MotionType.RandomType, },
		new Motion(){motionName="きょろきょろ", changeTime=1f, motionTime=2.0f, motionTimeRandom=true, loop=true, nextMotionType=MotionType.None, },
		new Motion(){motionName="歩く", changeTime=0.5f, motionTime=1.0f, motionTimeRandom=true, loop=true, nextMotionType=MotionType.None, },
		new Motion(){motionName="走る", changeTime=0.125f, motionTime=1.0f, motionTimeRandom=true, loop=true, nextMotionType=MotionType.None, animationNum=AnimationId.Run},
		new Motion(){motionName="眠る", changeTime=0.75f, motionTime=9.0f, motionTimeRandom=true, loop=true, nextMotionType=MotionType.None, animationNum=AnimationId.Sleep},
		new Motion(){motionName="ぺろぺろ", changeTime=0.5f, motionTime=2.0f, motionTimeRandom=true, loop=true, nextMotionType=MotionType.None, animationNum=AnimationId.Grooming},
	};
	public List<Motion> CatMotion
	{
		get
		{
			return catMotion;
		}
	}

	float wallX;
	float wallY;
	float wallYTopGap;
	float wallYUnderGap;
	/// <summary>
	/// Half the scaled sprite width, used as the margin between the cat's centre and each wall.
	/// </summary>
	float catScaleHalf;

	public float Scale = 1f;

	/// <summary>
	/// When set, CheckCollisionWall leaves the position unclamped.
	/// </summary>
	[HideInInspector] public bool nonWall;

	/// <summary>
	/// Seconds the current touch has been held; reset whenever catching is blocked or performed.
	/// </summary>
	float count;
	bool heartFlag;
	float heartTimer;
	float percentage;
	public MotionType motionType = MotionType.None;

	Vector3 dangleJumpPos;
	public float dangleJumpPower = 50f;

	/// <summary>
	/// Chooses both the landing spot in UpdateMotionTime and the Jump or Getoff trigger in
	/// AnimationChange, so it must be set before ChangeMotion.
	/// </summary>
	int jumpNum;
	/// <summary>
	/// 0 on the floor, 1 and 2 for the shelf levels reached by jump landings; it decides which
	/// random choices UpdateMotionTime offers.
	/// </summary>
	[HideInInspector] public int towerHeight;

	public int catNo = 3;
	public int identityNo = 3;//それぞれのプレイヤーが持つ猫固有のID

	/// <summary>
	/// Setting the scale immediately reapplies transform scale, wall margin and icon collider size
	/// through SetDefaultScale.
	/// </summary>
	public float scale
	{
		set
		{
			this.Scale = value;
			SetDefaultScale();
		}
		get
		{
			return this.Scale;
		}
	}

	void Awake()
	{
	}

	// Use this for initialization
	void Start()
	{
		// ID割り当て初期化
		InitcatMotionId();

		// Unity calls OnEnable before Start, so a non-icon cat is first set to None by
		// InitStationary and then given a random motion here. Icons return before the walls are
		// set up.
		if (iconFlag) return;
		if (!moveIconFlag)
		{
			SetDefaultScale();
			motionType = MotionType.None;
			ChangeMotionRandom();
		}
		InitWall();
		CheckCollisionWall();
	}

	/// <summary>
	/// Runs on every enable, not just the first, so the reset also happens after the object is
	/// reactivated.
	/// </summary>
	void OnEnable()
	{
		InitOnEnable();
	}

	void InitcatMotionId()
	{
		catMotionId.Add(Animator.StringToHash("Eat"));
		catMotionId.Add(Animator.StringToHash("Sleep"));
		catMotionId.Add(Animator.StringToHash("Grooming"));
		catMotionId.Add(Animator.StringToHash("Stroke"));
		catMotionId.Add(Animator.StringToHash("Jump"));
		catMotionId.Add(Animator.StringToHash("Jumpoff"));
		catMotionId.Add(Animator.StringToHash("Run"));
	}

	/// <summary>
	/// Icons get a fresh scale and random motion on each enable, and other cats are released from
	/// any catch. Both cases skip this when moveIconFlag is set.
	/// </summary>
	public void InitOnEnable()
	{
		if (iconFlag)
		{
			if (!moveIconFlag)
			{
				SetDefaultScale();
				ChangeMotionRandom();
			}
		}
		else if (!moveIconFlag)
		{
			InitStationary();
		}
		SetDefaultPosZ();
	}

	void SetDefaultPosZ()
	{
		if (cageManager != null)
		{
			catPosZ = cageManager.catBase.transform.localPosition.z;
		}
		else
		{
			catPosZ = gameObject.transform.localPosition.z;
		}
	}

	/// <summary>
	/// The world width stays catDefaultScaleX * scale. For icons the collider size is divided by
	/// scale to cancel the transform scale: width 100 at scale 0.5 gives a collider of 200 local
	/// units, which is 100 in world units.
	/// </summary>
	public void SetDefaultScale()
	{
		if (catDefaultScaleX == 0f) catDefaultScaleX = catSprite.width;

		catScaleX = catDefaultScaleX;
		scl = Vector3.one * scale;
		gameObject.transform.localScale = scl;
		catScaleHalf = catDefaultScaleX * scale * 0.5f;

		if (boxCollider != null && iconFlag)
		{
			scl.Set(catDefaultScaleX / scale, catDefaultScaleX / scale, 0f);
			this.boxCollider.size = scl;
		}
	}

	/// <summary>
	/// differentMotion is false when the same motion restarts, so the sprite frame and change timer
	/// carry on while the duration is rerolled.
	/// </summary>
	void Init(bool differentMotion)
	{
		motionTimer = 0f;
		if (differentMotion)
		{
			spriteIndex = 0;
			changeTimer = 0f;
		}

		SetMoveAction();
	}

	void Update()
	{
		// Saved before any movement so posStopFlag can undo this frame's movement.
		beforePos = this.transform.localPosition;

		if (iconFlag)
		{
			UpdateMotion();
		}
		else
		{
			// While caught, only the finger-follow runs; MoveAction is skipped, so motionTimer is
			// frozen.
			if (catchFlag)
			{
				UpdateCatch();
			}
			else
			{
				UpdateMotion();
				UpdateMove();
				UpdateHeart();
				UpdateDangleJump();

				// Restores the start-of-frame position, cancelling movement, depth and dangle hops
				// made this frame.
				if (posStopFlag)
				{
					this.transform.localPosition = beforePos;
				}
			}
		}
	}

	void UpdateMotion()
	{
		int motionNum = (int)motionType;
	}

	/// <summary>
	/// Restarts the current motion with a new duration and MoveAction without resetting animation
	/// or frame state.
	/// </summary>
	public void ChangeMotion()
	{
		Init(false);
	}

	/// <summary>
	/// The type is stored before AnimationChange and Init, because both read this.motionType.
	/// animetionEnd is cleared for the new motion.
	/// </summary>
	public void ChangeMotion(MotionType motionType)
	{
		bool differentMotion = (this.motionType != motionType);	// 動きが異なる
		this.motionType = motionType;
		AnimationChange();
		Init(differentMotion);
		animeflag.animetionEnd = false;
	}

	/// <summary>
	/// Picks one random cat from the cage list. Without any, it keeps catNo 1 and identityNo 0. A
	/// positive state04 is a percentage scale, so 80 gives scale 0.8.
	/// </summary>
	public void ChangeCatCage()
	{
		catNo = 1;
		identityNo = 0;
		int collectType = 0;
		List<Tbl_User_Item> Cats =
				CageManager.GetCageCats(collectType);

		if (Cats.Count > 0)
		{
			int r = Random.Range(0, Cats.Count);
			catNo = Cats[r].item_id;
			identityNo = Cats[r].state03;//同じ種類の猫の中で重複していない番号ならOK

			if(Cats[r].state04 > 0)
				this.scale = Cats[r].state04 / 100f;
		}
	}

	/// <summary>
	/// Integer Random.Range excludes Max, so the result is one of None, Look, Walk, Run, Sleep or
	/// Licking.
	/// </summary>
	public void ChangeMotionRandom()
	{
		MotionType motionType = (MotionType)Random.Range((int)MotionType.None, (int)MotionType.Max);
		ChangeMotion(motionType);
	}


	/// <summary>
	/// Steps to the next enum value and wraps from Licking back to None, since Max is 21.
	/// </summary>
	public void ChangeMotionNext()
	{
		int motionType = ((int)this.motionType) + 1;
		if (motionType >= (int)MotionType.Max)
		{
			motionType = (int)MotionType.None;
		}
		ChangeMotion((MotionType)motionType);
	}

	/// <summary>
	/// MoveAction normally calls UpdateMotionTime, so the timer is advanced before it.
	/// prevMotionTimer keeps the previous value for the last-step correction in UpdateWalkRun.
	/// </summary>
	void UpdateMove()
	{
		int motionNum = (int)motionType;

		if (catMotion[motionNum].MoveAction != null)
		{
			prevMotionTimer = motionTimer;
			motionTimer += Time.deltaTime;

			catMotion[motionNum].MoveAction();
		}


		// お留守番
		if (!moveIconFlag)
		{
			pos = gameObject.transform.localPosition;
			pos.z = catPosZ;
			// Depth follows height: y = 350 gives catPosZ, and y = 0 gives catPosZ - 50, since (0
			// - 350) / 700 * 100 = -50.
			pos.z = pos.z + (pos.y - WallY) / 700f * DepthMax;

			gameObject.transform.localPosition = pos;
		}
	}


	/// <summary>
	/// Rolls the duration and assigns the per-frame callback for the current motion; it is reached
	/// through Init on every ChangeMotion.
	/// </summary>
	public void SetMoveAction()
	{
		int motionNum = (int)motionType;

		motionTime = catMotion[motionNum].motionTime;
		// Adds a random extra of up to half the base, so Sleep's 9 s becomes anything from 9 up to
		// 13.5 s.
		if (catMotion[motionNum].motionTimeRandom)
		{
			motionTime += Random.Range(0f, motionTime * RandomMotionTimeRatio);
		}


		boardNailFlag = (motionType == MotionType.NailBoard);
		dangleToyFlag = (motionType == MotionType.NailWall);
		// Sleeping on the bed survives only Sleep and its WakeUp; any other motion clears it.
		if (bedSleepFlag)
		{
			if(motionType != MotionType.Sleep
			&& motionType != MotionType.WakeUp)
			{
				bedSleepFlag = false;
			}
		}

		// Catch has no case and falls to default, so it gets no MoveAction and never times out by
		// itself.
		switch (motionType)
		{
		case MotionType.Stroke:
			HeartTweenStart();
			catMotion[motionNum].MoveAction = new System.Action(UpdateMotionTime);
			break;
		case MotionType.Eat:
			catMotion[motionNum].MoveAction = new System.Action(UpdateEat);
			break;
		case MotionType.WakeUp:
		case MotionType.Sleep:
			catMotion[motionNum].MoveAction = new System.Action(UpdateMotionTime);
			break;
		case MotionType.NailBoard:
			catMotion[motionNum].MoveAction = new System.Action(UpdateBoardNail);
			break;
		case MotionType.Licking:
		case MotionType.Tail:
		case MotionType.UnderJump:
		case MotionType.TopJump:
		case MotionType.NailWall:
		case MotionType.Back:
		case MotionType.Down:
		case MotionType.Angry:
		case MotionType.None:
			catMotion[motionNum].MoveAction = new System.Action(UpdateMotionTime);
			break;

		case MotionType.Look:
			catMotion[motionNum].MoveAction = new System.Action(UpdateLook);
			break;
		case MotionType.Walk:
			{
				catMotion[motionNum].MoveAction = new System.Action(UpdateWalkRun);
				SetRandomVelocity(1f);
			}
			break;
		case MotionType.Run:
			{
				catMotion[motionNum].MoveAction = new System.Action(UpdateWalkRun);
				SetRandomVelocity(4f);
			}
			break;
		case MotionType.TouchWalk:
		case MotionType.TouchRun:
			catMotion[motionNum].MoveAction = new System.Action(UpdateWalkRun);
			break;
		case MotionType.TouchJump:
			catMotion[motionNum].MoveAction = new System.Action(UpdateMotionTime);
			break;

		default:
			catMotion[motionNum].MoveAction = null;
			break;
		}
	}

	/// <summary>
	/// Each component is drawn in -25 to 25, then pushed 25 further from zero, so it ends up in
	/// (-50,-25) or (25,50); a draw of exactly 0 stays 0. For example, x = 10 becomes 35, and for
	/// Run (multiple 4) at scale 1 it becomes 140 units per second.
	/// </summary>
	void SetRandomVelocity(float multiple)
	{
		velocity = new Vector3(Random.Range(-MinSpeedX, MaxSpeedX), Random.Range(-MinSpeedY, MaxSpeedY), 0f);
		if (velocity.x > 0)
		{
			velocity.x += MinSpeedX;
		}
		else if (velocity.x < 0)
		{
			velocity.x -= MinSpeedX;
		}
		if (velocity.y > 0)
		{
			velocity.y += MinSpeedY;
		}
		else if (velocity.y < 0)
		{
			velocity.y -= MinSpeedY;
		}
		velocity *= multiple * scale;
		SetDirection(velocity.x);
	}
	/// <summary>
	/// Velocity is the displacement divided by the motion's duration, so the cat reaches the touch
	/// point just as the motion ends. For example, 450 units away exceeds DistanceRun and picks
	/// TouchRun, and 450 / 1.5 gives 300 units per second.
	/// </summary>
	public void SetTouchVelocity(Vector3 touchPos)
	{

		// z値 = 初期地点（ケージ背景）にもどす
		touchPos.z = gameObject.transform.localPosition.z;

		touchPosJump = touchPos;
		MotionType touchMotion;
		float distance = Vector3.Distance(touchPos, gameObject.transform.localPosition);
		pos = touchPos - gameObject.transform.localPosition;
		Debug.Log("タッチ位置 = " + touchPos);
		// ジャンプさせる
		if (towerHeight > 0)
		{
			touchMotion = MotionType.TouchJump;

			// Integer Random.Range(1, 2) returns 1, so from the lower shelf the jump uses landing
			// 1, and from the top shelf landing 4.
			if (towerHeight == 2)
			{
				jumpNum = 4;
			}
			else
			{
				jumpNum = Random.Range(1, 2);
			}


			if (distance > DistanceRun)
			{
				catMotion[(int)touchMotion].nextMotionType = MotionType.TouchRun;
			}
			else
			{
				catMotion[(int)touchMotion].nextMotionType = MotionType.TouchWalk;
			}
			// The jump stores which walk or run follows it. When TouchJump ends, UpdateMotionTime
			// calls this method again from the landing spot, with towerHeight 0, and that call
			// recomputes the velocity.
			velocity = pos / catMotion[(int)catMotion[(int)touchMotion].nextMotionType].motionTime;
		}
		else
		{
			if (distance > DistanceRun)
			{
				touchMotion = MotionType.TouchRun;
			}
			else
			{
				touchMotion = MotionType.TouchWalk;
			}
			velocity = pos / catMotion[(int)touchMotion].motionTime;
			SetDirection(velocity.x);
		}

		ChangeMotion(touchMotion);
	}

	/// <summary>
	/// Positive x velocity mirrors the sprite with x scale -1; zero or negative uses +1. Both write
	/// unit scale.
	/// </summary>
	public void SetDirection(float velX)
	{
		if (velX > 0)
		{
			gameObject.transform.localScale = new Vector3(-1, 1, 1);
		}
		else
		{
			gameObject.transform.localScale = new Vector3(1, 1, 1);
		}
	}

	/// <summary>
	/// When the duration has elapsed, chooses the next motion. The standing motion (nextMotionType
	/// RandomType) rolls a new behaviour, jump motions first move the cat to their landing spot,
	/// and all others go to their nextMotionType.
	/// </summary>
	void UpdateMotionTime()
	{
		int motionNum = (int)motionType;

		if (motionTimer >= motionTime)
		{
			if (catMotion[motionNum].nextMotionType == MotionType.RandomType)
			{
				// 棚にいるときはじっとしてる猫ちゃん
				if (towerHeight == 1)
				{
					// Integer Random.Range(1, 7) gives 1 to 6: sleep, lick, drop to one of two
					// floor spots, climb to the top shelf, or stand.
					switch (Random.Range(1, 7))
					{
						// 棚でぺろぺろ
						case 1:
							ChangeMotion(MotionType.Sleep);
							break;

						case 2:
							ChangeMotion(MotionType.Licking);
							break;

						// 下へ
						case 3:
							jumpNum = 1;
							ChangeMotion(MotionType.UnderJump);
							break;
						case 4:
							jumpNum = 2;
							ChangeMotion(MotionType.UnderJump);
							break;
						case 5:
							jumpNum = 3;
							ChangeMotion(MotionType.TopJump);
							break;
						case 6:
						case 7:
							ChangeMotion(MotionType.None);
							break;
					}
				}
				else if (towerHeight == 2)
				{
					// Integer Random.Range(1, 6) gives 1 to 5: sleep, lick, drop to the lower
					// shelf or to the floor, or stand.
					switch (Random.Range(1, 6))
					{
						// 棚の上でぺろぺろ
						case 1:
							ChangeMotion(MotionType.Sleep);
							break;

						case 2:
							ChangeMotion(MotionType.Licking);
							break;

						case 3:
							jumpNum = 3;
							ChangeMotion(MotionType.UnderJump);
							break;
						case 4:
							jumpNum = 4;
							ChangeMotion(MotionType.UnderJump);
							break;
						case 5:
						case 6:
							ChangeMotion(MotionType.None);
							break;
					}
				}
				else if (nonColiderFlag)
				{
					// Cats flagged nonColiderFlag skip the item checks and pick a purely random
					// motion.
					ChangeMotionRandom();
				}
				else
				{
					// エサを食べる
					if (CheckEat()) { }
					// 棚で寝る
					else if (CheckSleep()) { }
					// ねこ階段で落ちる
					else if (CheckNail()) { }
					// ランダム
					else
					{
						ChangeMotionRandom();
					}
				}
			}
			// 棚に着いた
			else if (motionType == MotionType.TopJump)
			{
				// Landings 1 and 2 put the cat on the lower shelf and landing 3 on the top shelf.
				// The z of 1 is replaced by UpdateMove's depth on the same frame.
				if (jumpNum == 1 || jumpNum == 2)
				{
					gameObject.transform.localPosition = new Vector3(40f, 171f, 1f);
					towerHeight = 1;
				}
				else if (jumpNum == 3)
				{
					gameObject.transform.localPosition = new Vector3(160f, 275f, 1f);
					towerHeight = 2;
				}
				ChangeMotion(catMotion[motionNum].nextMotionType);
			}
			// 下に着いた
			else if(motionType == MotionType.UnderJump)
			{
				// Landings 1, 2 and 4 reach the floor, while 3 goes from the top shelf to the
				// lower one.
				if (jumpNum == 1)
				{
					gameObject.transform.localPosition = new Vector3(160f, 38f, 1f);
					towerHeight = 0;
				}
				else if (jumpNum == 2)
				{
					gameObject.transform.localPosition = new Vector3(-80f, 38f, 1f);
					towerHeight = 0;
				}
				else if (jumpNum == 3)
				{
					gameObject.transform.localPosition = new Vector3(40f, 171f, 1f);
					towerHeight = 1;
				}
				else if (jumpNum == 4)
				{
					gameObject.transform.localPosition = new Vector3(20f, -11f, 1f);
					towerHeight = 0;
				}
				ChangeMotion(catMotion[motionNum].nextMotionType);
			}
			else if (motionType == MotionType.TouchJump)
			{
				if (jumpNum == 1)
				{
					gameObject.transform.localPosition = new Vector3(160f, 38f, 1f);
					towerHeight = 0;
				}
				else if(jumpNum == 2)
				{
					gameObject.transform.localPosition = new Vector3(-80f, 38f, 1f);
					towerHeight = 0;
				}
				else if (jumpNum == 4)
				{
					gameObject.transform.localPosition = new Vector3(20f, -11f, 1f);
					towerHeight = 0;
				}
				// Continues the touch move from the landing spot instead of following a fixed
				// nextMotionType.
				SetTouchVelocity(touchPosJump);
			}
			else
			{
				// Most table entries go to None (standing), which later rolls a new random motion.
				ChangeMotion(catMotion[motionNum].nextMotionType);
			}
		}
	}


	/// <summary>
	/// Flips facing every motionTime / LookNum seconds; a 2.4 s Look turns every 0.6 s. The flip
	/// compares against unit scale, which SetDirection writes.
	/// </summary>
	void UpdateLook()
	{
		motionDeltaTimer += Time.deltaTime;
		if (motionDeltaTimer >= motionTime / LookNum)
		{
			if (gameObject.transform.localScale == Vector3.one)
			{
				gameObject.transform.localScale = new Vector3(-1, 1, 1);
			}
			else
			{
				gameObject.transform.localScale = new Vector3(1, 1, 1);
			}
			motionDeltaTimer = 0;
		}
		UpdateMotionTime();
	}


	/// <summary>
	/// On the frame that crosses motionTime, only the time left before the limit is applied. With
	/// motionTime 1.5 and prevMotionTimer 1.49, the step is 0.01 s, so the total travel equals
	/// velocity * motionTime.
	/// </summary>
	void UpdateWalkRun()
	{
		pos = gameObject.transform.localPosition;

		float time = Time.deltaTime;
		if (motionTimer >= motionTime)
		{
			time = motionTime - prevMotionTimer;
		}

		pos += this.velocity * time;
		gameObject.transform.localPosition = pos;

		CheckCollisionWall();
		UpdateMotionTime();
	}

	/// <summary>
	/// The delta timer only cycles every 0.6 s; ending the meal is left to UpdateMotionTime.
	/// </summary>
	void UpdateEat()
	{
		motionDeltaTimer += Time.deltaTime;
		if (motionDeltaTimer >= 0.6f)
		{
			motionDeltaTimer = 0;
		}
		UpdateMotionTime();
	}

	void UpdateBoardNail()
	{
		motionDeltaTimer += Time.deltaTime;
		if (motionDeltaTimer >= 0.6f)
		{
			motionDeltaTimer = 0;
		}

		// ぶったたかれたら怒る
		if (cageManager != null && cageManager.board != null
		&& cageManager.board.stationaryMove != null)
		{
			// If the board is grabbed while the cat scratches it, the cat turns Angry, and the
			// return skips this frame's timeout check.
			if (cageManager.board.stationaryMove.catchFlag)
			{
				ChangeMotion(MotionType.Angry);
				return;
			}
		}
		
		UpdateMotionTime();
	}



	/// <summary>
	/// Follows the first touch: it converts the screen point to world space, then forces local
	/// depth to twice catPosZ. With no touch the cat stays put but is still clamped.
	/// </summary>
	void UpdateCatch()
	{
		pos = Vector3.zero;
		bool touchFlag = false;

		// タッチ最優先
		if (Input.touchCount > 0)
		{
			touch = Input.GetTouch(0);
			pos = touch.position;
			touchFlag = true;
		}

		if (touchFlag)
		{
			gameObject.transform.position = camera.ScreenToWorldPoint(pos);
			pos = gameObject.transform.localPosition;
			pos.z = catPosZ * 2f;
			gameObject.transform.localPosition = pos;
		}

		CheckCollisionWall();
	}

	/// <summary>
	/// Walls are set only in the scene named "Cage"; elsewhere the public overload must be called
	/// to set them.
	/// </summary>
	void InitWall()
	{
		if(Application.loadedLevelName == "Cage")
		{
			InitWall(WallX,WallY, WallYTopGap, WallYUnderGap);
		}
	}

	public void InitWall(float wallX,float wallY,float wallYTopGap,float wallYUnderGap)
	{
		this.wallX = wallX;
		this.wallY = wallY;
		this.wallYTopGap = wallYTopGap;
		this.wallYUnderGap = wallYUnderGap;

		catScaleHalf = catDefaultScaleX * scale * 0.5f;

		// 小さいと棚が煙突のように突き抜けるため
		if(wallYTopGap != 0 && scale < 1f)
		{
			// Adds 16 to the top gap when the cat is smaller than scale 1 and a gap is in use.
			this.wallYTopGap += 16;	// 50%
		}
	}

	/// <summary>
	/// Keeps the cat's centre at least catScaleHalf inside each wall. With wallX 240, width 100 and
	/// scale 1, x stays in -190 to 190, and y bottoms out at -350 + 50 + 50 = -250.
	/// </summary>
	public void CheckCollisionWall()
	{
		if (nonWall) return;

		pos = gameObject.transform.localPosition;

		// 壁左右
		if (pos.x <= -wallX + catScaleHalf)
		{
			pos.x = -wallX + catScaleHalf;
		}
		else if (pos.x >= wallX - catScaleHalf)
		{
			pos.x = wallX - catScaleHalf;
		}

		// 上下
		if (pos.y <= -wallY + catScaleHalf + wallYUnderGap)
		{
			pos.y = -wallY + catScaleHalf + wallYUnderGap;
		}
		else if (wallYTopGap != 0)
		{
			// With a top gap the margin uses the unscaled half width, so for width 100 and gap 300
			// the ceiling is 350 - 50 - 300 = 0 at any scale.
			if (pos.y >= wallY - (catDefaultScaleX / 2f) - wallYTopGap)
			{
				pos.y = wallY - (catDefaultScaleX / 2f) - wallYTopGap;
			}
		}
		else
		{
			if (pos.y >= wallY - catScaleHalf)
			{
				pos.y = wallY - catScaleHalf;
			}
		}

		gameObject.transform.localPosition = pos;
	}

	/// <summary>
	/// Counts how long a touch is held. Being caught already, having no cage, an empty catch, a
	/// held item or an open selection window all reset the count.
	/// </summary>
	void TouchEventStationary()
	{
		if (catchFlag || CheckCatchAll()
		|| cageManager == null || cageManager.CheckEmptyCollisionCatch()
		||cageManager.CheckItemCatch() || CheckCatSelectWindowOpen())
		{
			count = 0f;
			return;
		}

		count += Time.deltaTime;
		if (count >= CatchLimit)
		{
			SetStationary();
		}

	}

	bool CheckCatSelectWindowOpen()
	{
		return cageManager.CheckWindowOpen() && !iconFlag;
	}

	/// <summary>
	/// Icons open the status window with this cat's number, id and scale. Otherwise the cat is
	/// caught: half alpha and the Catch motion, and Update then routes it to UpdateCatch.
	/// </summary>
	void SetStationary()
	{
		count = 0f;
		if (iconFlag)
		{
			if (cageManager)
			{
				// とりあえずサイズを渡しといたwww //
				cageManager.OpenCatStatusWindow(catNo, identityNo, this.scale);
			}
		}
		else
		{
			catchFlag = true;
			catSprite.alpha = 0.5f;
			ChangeMotion(MotionType.Catch);
		}
	}

	/// <summary>
	/// Releases a caught cat to full alpha and standing; icons only reset the hold count.
	/// </summary>
	void InitStationary()
	{
		count = 0f;
		if (!iconFlag)
		{
			catchFlag = false;
			catSprite.alpha = 1f;
			ChangeMotion(MotionType.None);
		}
	}

	void CancelStationary()
	{
		count = 0f;
		if (!iconFlag)
		{
			SetStroke();
		}
	}

	void OnDisable()
	{
		InitStationary();
	}

	/// <summary>
	/// A tap is ignored while the cat is already being stroked, angry or waking, and otherwise
	/// strokes it.
	/// </summary>
	void TouchEventDown()
	{
		if (CheckStroke() || cageManager == null
		|| cageManager.CheckEmptyCollisionCatch() || CheckCatSelectWindowOpen())
		{
			return;
		}
		CancelStationary();
	}

	void TouchEventMove()
	{
		if (CheckCatchAll() || CheckStroke() || cageManager == null
		|| cageManager.CheckEmptyCollisionCatch()
		|| cageManager.CheckItemCatch() || CheckCatSelectWindowOpen())
		{
			return;
		}
		CancelStationary();
	}

	/// <summary>
	/// Releasing the touch drops a caught cat back to standing unless a stroke-type motion is
	/// playing or a window is open.
	/// </summary>
	void TouchEventUp()
	{
		if (CheckStroke() || cageManager == null
		 || cageManager.CheckEmptyCollisionCatch() || cageManager.CheckWindowOpen())
		{
			return;
		}
		InitStationary();
	}

	/// <summary>
	/// CatMax is 1, so the loop checks only this cat's catchFlag once; without a cage it returns
	/// false.
	/// </summary>
	public bool CheckCatchAll()
	{
		if (cageManager == null)
		{
			return false;
		}

		for (int i = 0; i < CatMax; i++)
		{
			// 他が捕まっています
			if (catchFlag)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A sleeping cat only wakes, an eating cat keeps eating, and any other motion starts a stroke.
	/// Only a new stroke increments the saved stroke count. The cage call here is reached only
	/// through touch handlers that have already ensured cageManager is set.
	/// </summary>
	private void SetStroke()
	{
		if (cageManager != null)
		{
			cageManager.InitStationaryNotCat();
		}
		catchFlag = false;
		catSprite.alpha = 1f;
		// 寝てたら起きるだけ
		if (motionType == MotionType.Sleep)
		{
			ChangeMotion(MotionType.WakeUp);
		}
		// 食事中なら食事を優先
		else if (motionType == MotionType.Eat)
		{
			// 食べるだけ
		}
		// なでなで中でないなら
		else if (motionType != MotionType.Stroke)
		{
			ChangeMotion(MotionType.Stroke);

			SaveData.instance.data.strokeNum++;
			cageManager.PlayStrokeNum();
		}
	}

	/// <summary>
	/// True for motions that block touch reactions and item checks: Stroke, Angry and WakeUp.
	/// </summary>
	bool CheckStroke()
	{
		if (motionType == MotionType.Stroke
			|| motionType == MotionType.Angry || motionType == MotionType.WakeUp)
		{
			return true;
		}
		return false;
	}

	
	/// <summary>
	/// False while the cat is busy (stroked, angry, waking, sleeping, scratching, playing or
	/// eating); the item checks use it to avoid interrupting those motions.
	/// </summary>
	public bool CheckDoubleTouchCome()
	{
		if (motionType == MotionType.Stroke
		 || motionType == MotionType.Angry || motionType == MotionType.WakeUp
		 || motionType == MotionType.Sleep || motionType == MotionType.NailBoard
		 || motionType == MotionType.NailWall || motionType == MotionType.Eat)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// heartFlag stops a second stroke from restarting a heart still in flight. The heart starts
	/// half the cat width above the cat's centre.
	/// </summary>
	void HeartTweenStart()
	{
		if (heartFlag) return;

		heartFlag = true;
		heartTimer = 0f;
		heartSprite.alpha = 1f;

		pos.x = 0f;
		pos.y = catScaleX / 2f;
		pos.z = heartSprite.gameObject.transform.localPosition.z;
		heartSprite.gameObject.transform.localPosition = pos;

		// Rises 20 units over 0.8 s in local space; HeartTweenEnd is called on this object when it
		// finishes and hides the heart.
		iTween.MoveTo(heartSprite.gameObject,
			iTween.Hash("y", heartSprite.gameObject.transform.localPosition.y + HeartMoveY, "time", HeartTime,
			"easeType", iTween.EaseType.easeOutBack, "oncomplete", "HeartTweenEnd", "oncompletetarget", gameObject, "islocal", true));
	}

	void HeartTweenEnd()
	{
		heartFlag = false;
		heartSprite.alpha = 0f;
	}

	void UpdateHeart()
	{
		if (heartFlag)
		{
			heartTimer += Time.deltaTime;
			// Fades linearly from 1.2 toward 0.7 over HeartTime, while the tween moves the heart.
			percentage = (HeartAlphaInit - (heartTimer / HeartTime) * HeartAlphaMinus);
			heartSprite.alpha = percentage;
		}
	}

	/// <summary>
	/// Needs a free cat, a cage and an edible bowl. If the cat overlaps the visible bowl, it has a
	/// 50% chance to face the bowl, eat, consume the food, bump the static meal count and add one
	/// to this cat's stored food intake.
	/// </summary>
	bool CheckEat()
	{
		// ゴハンあったら
		if (!CheckDoubleTouchCome() || cageManager == null
		|| cageManager.bowl.CanEat() == false)
		{
			return false;
		}

		if (cageManager.bowl.bowlSprite.gameObject.activeSelf
		&& CheckCollisionRect(gameObject.transform.localPosition, catSprite.localSize,
							 cageManager.bowl.gameObject.transform.localPosition, cageManager.bowl.bowlSprite.localSize))
		{
			if (Random.Range(0, 100) < EatPercentage)
			{
				SetDirection(cageManager.bowl.gameObject.transform.localPosition.x - gameObject.transform.localPosition.x);
				ChangeMotion(MotionType.Eat);

				cageManager.bowl.EatFood();

				// エサを
				EatNum += 1;

				// Checks the eat achievement against the static counter, which is shared by every
				// CatManager.
				AchieveManager.Achieve eatAchieve = AchieveManager.CheckAchieve(AchieveManager.AchieveType.Eat, EatNum);
				SaveData.instance.oRMAccess.AddDataState(ORMAccess.CategoryType.Cat, catNo,identityNo,(int)ORMAccess.CatStateId.ColumnFoodIntake, 1);

				Debug.Log("猫ちゃんの食事総数" + EatNum);

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Axis-aligned overlap of two centre-sized rectangles; touching edges count as overlap, so
	/// centres 100 apart with widths 100 each collide.
	/// </summary>
	bool CheckCollisionRect(Vector3 pos1, Vector2 scl1, Vector3 pos2, Vector2 scl2)
	{
		if (pos1.x + scl1.x / 2f < pos2.x - scl2.x / 2f
		 || pos1.x - scl1.x / 2f > pos2.x + scl2.x / 2f
		 || pos1.y + scl1.y / 2f < pos2.y - scl2.y / 2f
		 || pos1.y - scl1.y / 2f > pos2.y + scl2.y / 2f)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// On overlapping the visible bed, with a 50% chance, moves the cat to the bed's centre and
	/// starts Sleep.
	/// </summary>
	bool CheckSleep()
	{
		if (!CheckDoubleTouchCome() || cageManager == null || CheckStroke() )
		{
			return false;
		}
		if (cageManager.bed.itemSprite.gameObject.activeSelf
		 && CheckCollisionRect(gameObject.transform.localPosition, catSprite.localSize,
							 cageManager.bed.gameObject.transform.localPosition, cageManager.bed.itemSprite.localSize))
		{
			if (Random.Range(0, 100) < SleepPercentage)
			{
				pos = gameObject.transform.localPosition;
				pos.x = cageManager.bed.gameObject.transform.localPosition.x;
				pos.y = cageManager.bed.gameObject.transform.localPosition.y;

				// With CatMax 1 this reflects only this cat's own bedSleepFlag, which offsets it
				// by 10 to 29 units on each axis.
				if (CheckBedSleepCat())
				{
					pos.x += Random.Range(SleepDisplacePosXMin, SleepDisplacePosXMax);
					pos.y += Random.Range(SleepDisplacePosYMin, SleepDisplacePosYMax);

				}
				gameObject.transform.localPosition = pos;
				ChangeMotion(MotionType.Sleep);
				// Set after ChangeMotion; SetMoveAction keeps it through Sleep and WakeUp and
				// clears it on any other motion.
				bedSleepFlag = true;

				return true;
			}
		}

		return false;
	}

	bool CheckBedSleepCat()
	{
		if (cageManager == null)
		{
			return false;
		}

		// 他が一匹でも近くに寝ている？
		for (int i = 0; i < CatMax; i++)
		{
			// 近づいたらOUT
			if (this.bedSleepFlag)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// On overlapping the visible toy, with a 50% chance, places the cat beside the toy and starts
	/// NailWall with the toy's shake time as its duration. Hop height comes from scale: at scale 1
	/// the gap is 0, so dangleJumpPower is (0 + 32) * 2 = 64.
	/// </summary>
	bool CheckDangleToy()
	{
		if (!CheckDoubleTouchCome() || cageManager == null ||
			 CheckStroke() || CheckDangleToyCat() || cageManager.dangleToy.shakeFlag)
		{
			return false;
		}
		if (cageManager.dangleToy.dangleToyObject.activeSelf
		&& cageManager.dangleToy.toySprite.gameObject.activeSelf
		 && CheckCollisionRect(gameObject.transform.localPosition, catSprite.localSize,
							 cageManager.dangleToy.gameObject.transform.localPosition, cageManager.dangleToy.dangleSprite.localSize))
		{
			// 50%の確率でじゃれる
			if (Random.Range(0, 100) < DangleToyPercentage)
			{
				pos = gameObject.transform.localPosition;
				float scaleGap = GetScaleGap();

				// ニャンにとってじゃれやすい位置に移動
				pos.x = cageManager.dangleToy.gameObject.transform.localPosition.x + DangleToyDisplacePosX - scaleGap;
				pos.y = cageManager.dangleToy.gameObject.transform.localPosition.y + DangleToyDisplacePosY - scaleGap;
				dangleJumpPower = ((scaleGap - DangleToyDisplacePosY) * 2);
				gameObject.transform.localPosition = pos;
				dangleJumpPos = pos;

				dangleJumpTimer = 0f;
				// Writes into this cat's motion table, so NailWall keeps this duration until
				// changed again.
				catMotion[(int)MotionType.NailWall].motionTime = cageManager.dangleToy.shakeTime;
				cageManager.dangleToy.Shake(dangleJumpPower > 0f);
				ChangeMotion(MotionType.NailWall);
				SetDirection(-1f);

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Half the width lost to the x scale: width 100 and localScale.x 0.8 give (100 - 80) * 0.5 =
	/// 10. A mirrored cat (x = -1) gives 100, so the facing affects the result.
	/// </summary>
	public float GetScaleGap()
	{
		// よくわからないけど計算上これで安全だった
		// 例えば 1-0.5f をしたらおかしくなることがあったから
		float multiple = 0.5f;
		return ((catDefaultScaleX - (catDefaultScaleX * transform.localScale.x)) * multiple);
	}

	bool CheckDangleToyCat()
	{
		if (cageManager == null)
		{
			return false;
		}

		// 他が一匹でもじゃれてる
		for (int i = 0; i < CatMax; i++)
		{
			// 近づいたらOUT
			if (this.dangleToyFlag)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Runs only while NailWall is active and reads the cage's toy every frame, so it needs
	/// cageManager set during that motion.
	/// </summary>
	void UpdateDangleJump()
	{
		// 一定数以上姿勢が育つとじゃれない
		if (!dangleToyFlag || scale >= 100f) return;

		dangleJumpTimer += Time.deltaTime;
		if (dangleJumpTimer >= cageManager.dangleToy.shakeTime)
		{
			dangleJumpTimer = cageManager.dangleToy.shakeTime;
		}

		pos = gameObject.transform.localPosition;
		float scaleGap = catDefaultScaleX - (catDefaultScaleX * transform.localScale.x);

		float YScaleDiff = 0.435f;
		// Rectified sine: the cat makes shakeNum hops over shakeTime, each peaking at power *
		// 0.435 above the base, so power 64 gives about 27.8 units.
		pos.y = (dangleJumpPos.y + dangleJumpPower * YScaleDiff
								 * Mathf.Abs(Mathf.Sin(dangleJumpTimer / cageManager.dangleToy.shakeTime
													 * cageManager.dangleToy.shakeNum * Mathf.PI)));
		gameObject.transform.localPosition = pos;
	}


	// 棚から飛び降りる
	bool CheckNail()
	{
		// Only from the floor. On overlapping the visible board, with a 50% chance, the cat is set
		// to the floor spot matching the board side and starts TopJump. When it ends,
		// UpdateMotionTime puts it on the lower shelf.
		if (!CheckDoubleTouchCome() || CheckBoardNailCat() || cageManager == null
		 || CheckStroke() || towerHeight > 0)
		{
			return false;
		}
		if (cageManager.board.itemSprite.gameObject.activeSelf
		 && CheckCollisionRect(gameObject.transform.localPosition, catSprite.localSize,
							 cageManager.board.gameObject.transform.localPosition, cageManager.board.itemSprite.localSize))
		{
			if (Random.Range(0, 100) < NailPercentage)
			{
				pos = gameObject.transform.localPosition;

				// よくわからないけど猫には合う
				float scaleGap = catDefaultScaleX - (catDefaultScaleX * transform.localScale.x);
				float YScaleDiff = 0.435f;
				
				Vector3 boardPos = cageManager.board.transform.localPosition;

				// A cat right of a point 60 units left of the board starts from x 160 (jump 1),
				// otherwise from x -80 (jump 2), matching the UnderJump floor landings.
				if (boardPos.x - 60f < transform.localPosition.x)
				{
					pos.x = 160;
					jumpNum = 1;
				}
				else
				{
					pos.x = -80f;
					jumpNum = 2;
				}
				pos.y = 38;

				// Negative only when localScale.x exceeds 1; the start is then pushed right by
				// part of that gap.
				if (scaleGap < 0)
				{
					pos.x -= scaleGap * YScaleDiff;
				}
				gameObject.transform.localScale = Vector3.one;
				gameObject.transform.localPosition = pos;
				SetDirection(-1f);


				ChangeMotion(MotionType.TopJump);
				return true;
			}
		}

		return false;
	}

	bool CheckBoardNailCat()
	{
		if (cageManager == null)
		{
			return false;
		}

		// 他が一匹でもじゃれてる
		for (int i = 0; i < CatMax; i++)
		{
			// 近づいたらOUT
			if (this.boardNailFlag)
			{
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// Moves the cat by an offset, so it can be carried along with another object.
	/// </summary>
	public void SetItemPos(Vector3 movePos)
	{
		this.gameObject.transform.localPosition += movePos;
	}

	/// <summary>
	/// Shows the Animator view for the motion: diagonal for eating, sleeping, walking and waking,
	/// front for licking and stroking, side for jumps and runs, and stand for None and Look. Others
	/// show none of these. The matching trigger is fired, and every other parameter on that view is
	/// set false.
	/// </summary>
	public void AnimationChange()
	{
		if (motionType == MotionType.Eat ||
		motionType == MotionType.Sleep ||
		motionType == MotionType.Walk ||
		motionType == MotionType.TouchWalk ||
		motionType == MotionType.WakeUp)
		{
			catDiagonal.gameObject.SetActive(true);
		}
		else
		{
			catDiagonal.gameObject.SetActive(false);
		}

		if (motionType == MotionType.Licking ||
		motionType == MotionType.Stroke)
		{
			catFront.gameObject.SetActive(true);
		}
		else
		{
			catFront.gameObject.SetActive(false);
		}

		if (motionType == MotionType.TouchJump ||
		motionType == MotionType.TopJump ||
		motionType == MotionType.UnderJump ||
		motionType == MotionType.Run ||
		motionType == MotionType.TouchRun)
		{
			catSide.gameObject.SetActive(true);
		}
		else
		{
			catSide.gameObject.SetActive(false);
		}
		if (motionType == MotionType.None ||
		motionType == MotionType.Look)
		{
			catStand.gameObject.SetActive(true);
		}
		else
		{
			catStand.gameObject.SetActive(false);
		}

		if (motionType == MotionType.Eat)
		{
			catDiagonal.SetTrigger("Eat");
		}
		else
		{
			catDiagonal.SetBool("Eat", false);
		}

		if (motionType == MotionType.Sleep)
		{
			catDiagonal.SetTrigger("Sleep");
		}
		else
		{
			catDiagonal.SetBool("Sleep", false);
		}


		if (motionType == MotionType.WakeUp)
		{
			catDiagonal.SetTrigger("Getup");
		}
		else
		{
			catDiagonal.SetBool("Getup", false);
		}

		if (motionType == MotionType.Walk ||
		motionType == MotionType.TouchWalk)
		{
			catDiagonal.SetTrigger("Walk");
		}
		else
		{
			catDiagonal.SetBool("Walk", false);
		}

		if (motionType == MotionType.Licking)
		{
			catFront.SetTrigger("Grooming");
		}
		else
		{
			catFront.SetBool("Grooming", false);
		}

		if (motionType == MotionType.Stroke)
		{
			catFront.SetTrigger("Stroke");
		}
		else
		{
			catFront.SetBool("Stroke", false);
		}

		if (motionType == MotionType.TopJump &&
		jumpNum == 1)
		{
			gameObject.transform.localScale = Vector3.one;
			catSide.SetTrigger("Jump");
		}
		else
		{
			catSide.SetBool("Jump", false);
		}

		if (motionType == MotionType.TopJump &&
		jumpNum == 2)
		{
			gameObject.transform.localScale = Vector3.one;
			catSide.SetTrigger("Jump2");
		}
		else
		{
			catSide.SetBool("Jump2", false);
		}
		if (motionType == MotionType.TopJump &&
		jumpNum == 3)
		{
			gameObject.transform.localScale = Vector3.one;
			catSide.SetTrigger("Jump3");
		}
		else
		{
			catSide.SetBool("Jump3", false);
		}

		if (motionType == MotionType.TopJump &&
		jumpNum == 4)
		{
			gameObject.transform.localScale = Vector3.one;
			catSide.SetTrigger("Jump4");
		}
		else
		{
			catSide.SetBool("Jump4", false);
		}

		// TouchJump shares the Getoff triggers with UnderJump, so the same landing animation plays
		// for both.
		bool underJump = (motionType == MotionType.UnderJump || motionType == MotionType.TouchJump);
		if (underJump && jumpNum == 1)
		{
			gameObject.transform.localScale = Vector3.one;
			catSide.SetTrigger("Getoff");
		}
		else
		{
			catSide.SetBool("Getoff", false);
		}
		if (underJump && jumpNum == 2)
		{
			gameObject.transform.localScale = Vector3.one;
			catSide.SetTrigger("Getoff2");
		}
		else
		{
			catSide.SetBool("Getoff2", false);
		}
		if (underJump && jumpNum == 3)
		{
			gameObject.transform.localScale = Vector3.one;
			catSide.SetTrigger("Getoff3");
		}
		else
		{
			catSide.SetBool("Getoff3", false);
		}
		if (underJump && jumpNum == 4)
		{
			gameObject.transform.localScale = Vector3.one;
			catSide.SetTrigger("Getoff4");
		}
		else
		{
			catSide.SetBool("Getoff4", false);
		}
		if (motionType == MotionType.Run ||
		motionType == MotionType.TouchRun)
		{
			catSide.SetTrigger("Run");
		}
		else
		{
			catSide.SetBool("Run", false);
		}

	}

	/// <summary>
	/// Writing 100 exceeds any jump duration (50 up to 75 after the random extra), so the next
	/// UpdateMotionTime finishes the jump and applies its landing.
	/// </summary>
	public void EndJump()
	{
		if (motionType == MotionType.TopJump ||
		motionType == MotionType.UnderJump ||
		motionType == MotionType.TouchJump)
		{
			motionTimer = DepthMax;
		}
	}

}

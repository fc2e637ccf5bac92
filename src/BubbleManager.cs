/*
 * Runs a hexagonal board. CreateBubble fills a bubbles grid and a parallel fallBubbles grid from
 * the stage board string. Each Update tracks which side of every bubble the flying shot is on,
 * processes pending removals, and reads touch. A touch aims and draws a dotted guide, and
 * releasing it fires nextBubble. correctBubble snaps the shot into a cell, then marks matched or
 * item-hit bubbles with releaseFlag, and CheckCeilingStart marks unsupported ones to fall.
 * UpdateRelease removes them after notExplosionTime frames, and ShotEnd rotates the next bubbles
 * and sends CheckClear and CheckGameOver.
 */
using UnityEngine;
using System.Collections.Generic;
using Cross;

/// <summary>
/// 盤面のバブル。ステージ表の盤面からグリッドを作り、タッチで狙って離すと撃ち、同じ色が3つ以上
/// つながると消し、天井につながっていないバブルを落とします。撃つとゲームマネージャーに
/// RestTouchDecrement、止まると CheckClear と CheckGameOver を送ります
/// </summary>
public partial class BubbleManager : MonoBehaviour
{
	/// <summary>
	/// レディ画面で選ぶアイテム
	/// </summary>
	public enum Item
	{
		/// <summary>
		/// The first three values line up with BubbleType.Bomb onward, so BubbleType.Bomb +
		/// (int)item gives the bubble type of an item.
		/// </summary>
		Bomb,
		AllColor,
		SameColor,
		Reflection,
		Max,
	}

	/// <summary>
	/// bubbleAttributeList の並び(Bubble.type)
	/// </summary>
	public enum BubbleType
	{
		Normal,
		Stone,
		Transparent,
		Star,
		Bomb,
		AllColor,
		SameColor,
	}

	/// <summary>虹色の爆弾の色</summary>
	public const int ColorfulColor = 13;

	/// <summary>次のステージで使うアイテム</summary>
	public static bool[] itemUseFlag = new bool[(int)Item.Max];

	/// <summary>
	/// The flags are static, so they carry over to the next stage load; CreateBubble reads them and
	/// clears each one it finds set.
	/// </summary>
	public static void SetItemUseFlag(int key, bool flag)
	{
		itemUseFlag[key] = flag;
	}

	public GameManager gameManager;
	public Camera touchCamera;

	// グリッドの原点(0行0列)でテンプレート
	public Bubble bubbleBase;
	public List<Bubble.Attribute> bubbleAttributeList = new List<Bubble.Attribute>();
	public float bubbleOffsetX = 40;
	public float bubbleOffsetY = 35;
	public int bubbleTotalX = 12;
	public int bubbleTotalY = 13;

	// 撃つ位置と、次の次のバブルの置き場(タップで交換)
	public Vector3 shotPosition = new Vector3(0, -260, 0);
	public GameObject stock;
	public float shotSpeed = 600;

	// 狙いのガイド
	public int rayBubbleTotal = 20;
	public float rayInterval = 30;

	public ParticleSystem particleBase;
	public GameObject bubble5Left;
	public BuyDiamondButton starBubbleBuyButton;
	public int releaseScore = 100;
	public int fallScore = 200;

	/// <summary>
	/// Indexed [y, x]. Each fallBubbles cell holds a second object that copies the cell's look and
	/// plays the fall animation while the grid bubble is hidden.
	/// </summary>
	[System.NonSerialized] public Bubble[,] bubbles;
	[System.NonSerialized] public Bubble[,] fallBubbles;
	/// <summary>
	/// The guide dots; ShowRay activates a prefix of this array and hides the rest.
	/// </summary>
	[HideInInspector] public Bubble[] rayBubbles;
	[HideInInspector] public Bubble nextBubble;
	[HideInInspector] public Bubble nextNextBubble;
	[HideInInspector] public List<Bubble> randomBotherBubbles = new List<Bubble>();
	[HideInInspector] public List<CallMethod> initTutorialCallMethodList = new List<CallMethod>();
	[HideInInspector] public List<CallMethod> collectFinishCallMethodList = new List<CallMethod>();

	[HideInInspector] public int diamondNum;
	[HideInInspector] public bool stopFlag;
	[HideInInspector] public bool continueFlag;
	[HideInInspector] public bool stopGearFlag;
	[HideInInspector] public bool ballUnderMaxFlag;
	[HideInInspector] public bool bShoot;
	[HideInInspector] public bool starBubbleFlag;
	[HideInInspector] public bool releaseCheckFlag;
	/// <summary>
	/// The number of Update frames UpdateRelease waits before removing marked bubbles.
	/// </summary>
	[HideInInspector] public int notExplosionTime;
	[HideInInspector] public bool createSuccess;
	[HideInInspector] public bool swapFlag;

	private int colorTotal;
	private bool aimFlag;
	private bool swapTouch;
	private Vector3 aimDirection;
	private bool reflectionFlag;
	private bool reflectionUse;
	private List<Item> itemList = new List<Item>();
	private bool starShot;
	private int starSaveType;
	private int starSaveColor;

	void Start()
	{
		CreateBubble();
	}

	void Update()
	{
		// Nothing runs until CreateBubble has finished or while stopFlag is set.
		if (!createSuccess || stopFlag)
		{
			return;
		}
		if (bShoot)
		{
			UpdateHitSide();
		}
		UpdateRelease();
		UpdateTouch();
	}

	private string GetStageData(StageData.DataOffset offset)
	{
		// The stage number is passed minus one as the table index.
		return WorldManager.GetStageData(WorldManager.GetStageNumber() - 1, offset);
	}

	//================================================
	// 盤面の作成
	//================================================
	private void CreateBubble()
	{
		// Rows are separated by '/', one character per cell. Rows or columns that are missing are
		// treated as '.', and on odd rows the last character is ignored because x must be below
		// CellTotal(y).
		string[] rows = GetStageData(StageData.DataOffset.Board).Split('/');
		colorTotal = int.Parse(GetStageData(StageData.DataOffset.Color));

		bubbles = new Bubble[bubbleTotalY, bubbleTotalX];
		fallBubbles = new Bubble[bubbleTotalY, bubbleTotalX];
		for (int y = 0; y < bubbleTotalY; y++)
		{
			for (int x = 0; x < bubbleTotalX; x++)
			{
				bubbles[y, x] = NewBubble("bubble_" + y + "_" + x, GetPosition(x, y), x, y);
				fallBubbles[y, x] = NewBubble("fall_" + y + "_" + x, GetPosition(x, y), x, y);
				char c = (y < rows.Length && x < rows[y].Length && x < CellTotal(y)) ? rows[y][x] : '.';
				SetCell(bubbles[y, x], c);
			}
		}

		// The guide dots are shrunk to 30% of the template scale.
		rayBubbles = new Bubble[rayBubbleTotal];
		for (int i = 0; i < rayBubbleTotal; i++)
		{
			rayBubbles[i] = NewBubble("ray_" + i, shotPosition, -1, -1);
			rayBubbles[i].transform.localScale = bubbleBase.transform.localScale * 0.3f;
		}

		// レディ画面で選んだアイテム(反射はステージ中ずっと、ほかは次に撃つバブル)。撃ったときに1つ使います
		for (int i = 0; i < (int)Item.Max; i++)
		{
			if (itemUseFlag[i])
			{
				itemUseFlag[i] = false;
				if ((Item)i == Item.Reflection)
				{
					reflectionFlag = true;
					reflectionUse = true;
				}
				else
				{
					itemList.Add((Item)i);
				}
			}
		}

		// ReadyBubble takes items from itemList first, so nextBubble gets the first item and
		// nextNextBubble the second.
		nextBubble = NewBubble("nextBubble", shotPosition, -1, -1);
		nextNextBubble = NewBubble("nextNextBubble", stock.transform.localPosition, -1, -1);
		ReadyBubble(nextBubble, shotPosition);
		ReadyBubble(nextNextBubble, stock.transform.localPosition);

		createSuccess = true;
		CallAll(initTutorialCallMethodList);
	}

	private Bubble NewBubble(string name, Vector3 position, int x, int y)
	{
		Bubble bubble = Instantiate(bubbleBase);
		bubble.name = name;
		bubble.transform.parent = bubbleBase.transform.parent;
		bubble.transform.localPosition = position;
		bubble.transform.localScale = bubbleBase.transform.localScale;
		bubble.bubbleManager = this;
		bubble.indexX = x;
		bubble.indexY = y;
		bubble.soundFlag = true;
		bubble.diamondSprite.gameObject.SetActive(false);
		// 当たるのはグリッドに置いたバブルと撃ったバブルだけ
		bubble.GetComponent<SphereCollider>().enabled = false;
		bubble.gameObject.SetActive(false);
		return bubble;
	}

	/// <summary>
	/// 盤面の1文字: . 空き、0 色をランダム、1～9 その色、a～i その色の魔導書、S 石、C 虹色の爆弾、T 透明
	/// </summary>
	private void SetCell(Bubble bubble, char c)
	{
		if (c == '.')
		{
			return;
		}
		int type = (int)BubbleType.Normal;
		int color = 0;
		// A '0' takes a random type from TypeRandom and a color in [0, colorTotal). Any character
		// not listed here places a Normal bubble of color 0.
		if (c == '0')
		{
			bubble.TypeRandom();
			type = bubble.type;
			color = Random.Range(0, colorTotal);
			// エンドレスイベントの盤面は、すべてのバブルが落とすもの(魔導書)です
			if (StageData.EndlessEventFlag)
			{
				bubble.diamondFlag = true;
				diamondNum++;
			}
		}
		else if (c >= '1' && c <= '9')
		{
			// Digits '1' to '9' map to colors 0 to 8, and 'a' to 'i' to the same colors with a
			// diamond, which also counts up diamondNum.
			color = c - '1';
		}
		else if (c >= 'a' && c <= 'i')
		{
			color = c - 'a';
			bubble.diamondFlag = true;
			diamondNum++;
		}
		else if (c == 'S')
		{
			type = (int)BubbleType.Stone;
		}
		else if (c == 'C')
		{
			color = ColorfulColor;
		}
		else if (c == 'T')
		{
			type = (int)BubbleType.Transparent;
		}
		PutBubble(bubble, type, color);
	}

	/// <summary>
	/// グリッドのマスにバブルを置き、落下用のバブルにも同じ見た目をつけます
	/// </summary>
	private void PutBubble(Bubble bubble, int type, int color)
	{
		bubble.releaseFlag = false;
		bubble.status = Bubble.Status.Wait;
		bubble.SetType(type);
		bubble.ChangeBubbleColor(color);
		// A type whose attribute has no sprite names is treated as transparent and gets a trigger
		// collider on the TransparentBubble layer. The colorful bomb gets a collider radius 1.25
		// times larger.
		bool transparent = bubbleAttributeList[type].spriteNames.Count == 0;
		bubble.gameObject.layer = transparent ? LayerMask.NameToLayer("TransparentBubble") : bubbleBase.gameObject.layer;
		SphereCollider sphere = bubble.GetComponent<SphereCollider>();
		sphere.isTrigger = transparent;
		sphere.radius = (color == ColorfulColor) ? bubbleBase.GetComponent<SphereCollider>().radius * 1.25f : bubbleBase.GetComponent<SphereCollider>().radius;
		sphere.enabled = true;
		bubble.diamondSprite.gameObject.SetActive(bubble.diamondFlag);
		bubble.gameObject.SetActive(true);

		// The cell's fall object gets the same type, color and diamond so that a later fall looks
		// the same.
		Bubble fall = fallBubbles[bubble.indexY, bubble.indexX];
		fall.SetType(type);
		fall.ChangeBubbleColor(color);
		fall.diamondSprite.gameObject.SetActive(bubble.diamondFlag);
	}

	private Vector3 GetPosition(int x, int y)
	{
		Vector3 position = bubbleBase.transform.localPosition;
		// Odd rows shift right by half a cell. With offsets 40 and 35, cell (2, 1) is 80 + 20 =
		// 100 right of the origin and 35 down.
		position.x += bubbleOffsetX * x + bubbleOffsetX / 2f * (Mathf.Abs(y) % 2);
		position.y -= bubbleOffsetY * y;
		return position;
	}

	// 奇数行は半マスずれるので1つ少ない
	private int CellTotal(int y)
	{
		// With 12 columns, even rows have 12 cells and odd rows 11.
		return bubbleTotalX - Mathf.Abs(y) % 2;
	}

	private bool IsCell(int x, int y)
	{
		return y >= 0 && y < bubbleTotalY && x >= 0 && x < CellTotal(y);
	}

	private bool IsBubble(int x, int y)
	{
		// Bubbles already marked for release count as empty, so matching, support checks and
		// neighbor lookups ignore them.
		return IsCell(x, y) && bubbles[y, x].gameObject.activeSelf && !bubbles[y, x].releaseFlag;
	}

	private List<Bubble> GetNeighbors(int x, int y)
	{
		// On an even row the neighbors above and below are at x−1 and x; on an odd row they are at
		// x and x+1. For example, (3, 1) touches (3, 0) and (4, 0) above.
		int shift = Mathf.Abs(y) % 2;
		int[] dx = { -1, 1, -1 + shift, shift, -1 + shift, shift };
		int[] dy = { 0, 0, -1, -1, 1, 1 };
		List<Bubble> list = new List<Bubble>();
		for (int i = 0; i < 6; i++)
		{
			if (IsBubble(x + dx[i], y + dy[i]))
			{
				list.Add(bubbles[y + dy[i], x + dx[i]]);
			}
		}
		return list;
	}

	//================================================
	// 次のバブル
	//================================================
	private void ReadyBubble(Bubble bubble, Vector3 position)
	{
		bubble.transform.localPosition = position;
		bubble.SwapTweenStop();
		bubble.status = Bubble.Status.Wait;
		bubble.posMoveX = 0;
		bubble.posMoveY = 0;
		bubble.GetComponent<SphereCollider>().enabled = false;
		bubble.gameObject.SetActive(true);
		// An item bubble keeps whatever color it had before, and only Normal bubbles get a fresh
		// color.
		if (itemList.Count > 0)
		{
			bubble.SetType((int)BubbleType.Bomb + (int)itemList[0]);
			itemList.RemoveAt(0);
		}
		else
		{
			bubble.SetType((int)BubbleType.Normal);
			bubble.ChangeBubbleColor(GetRandomColor());
		}
	}

	// 盤面に残っている色から選びます
	private int GetRandomColor()
	{
		List<int> colors = GetColors();
		// Only Normal, non-colorful colors still on the board are offered. If the board has none,
		// any color below colorTotal is used.
		return colors.Count > 0 ? colors[Random.Range(0, colors.Count)] : Random.Range(0, colorTotal);
	}

	private List<int> GetColors()
	{
		List<int> colors = new List<int>();
		for (int y = 0; y < bubbleTotalY; y++)
		{
			for (int x = 0; x < bubbleTotalX; x++)
			{
				Bubble bubble = bubbles[y, x];
				if (IsBubble(x, y) && bubble.type == (int)BubbleType.Normal && bubble.bubbleColor != ColorfulColor && !colors.Contains(bubble.bubbleColor))
				{
					colors.Add(bubble.bubbleColor);
				}
			}
		}
		return colors;
	}

	private void UseItem(Item item)
	{
		switch (item)
		{
		case Item.Bomb:
			// Each item use takes one point off the saved stock and saves right away.
			SaveData.instance.data.bombBubblePoint--;
			break;
		case Item.AllColor:
			SaveData.instance.data.allColorBubblePoint--;
			break;
		case Item.SameColor:
			SaveData.instance.data.sameColorBubblePoint--;
			break;
		case Item.Reflection:
			SaveData.instance.data.reflectionPoint--;
			break;
		}
		SaveData.instance.Save();
	}

	// 次のバブルと次の次のバブルを入れ替えます
	private void Swap()
	{
		// Swapping is blocked while the next bubble is a star bubble.
		if (starBubbleFlag)
		{
			return;
		}
		Bubble bubble = nextBubble;
		nextBubble = nextNextBubble;
		nextNextBubble = bubble;
		SetNextName();
		SwapMove(nextBubble, shotPosition);
		SwapMove(nextNextBubble, stock.transform.localPosition);
		swapFlag = true;
		CallAll(initTutorialCallMethodList);
	}

	private void SwapMove(Bubble bubble, Vector3 position)
	{
		bubble.SwapTweenStop();
		// The object jumps to its new place while its sprite is offset by the old position minus
		// the new one, so it appears to start where it was before SwapTweenStart runs.
		bubble.sprite.transform.localPosition = bubble.transform.localPosition - position;
		bubble.transform.localPosition = position;
		bubble.status = Bubble.Status.Swap;
		bubble.SwapTweenStart(0, 0);
	}

	private void SetNextName()
	{
		nextBubble.name = "nextBubble";
		nextNextBubble.name = "nextNextBubble";
	}

	public void SetStarBubble()
	{
		starBubbleFlag = true;
		// The replaced type and color are kept so that UnSetStarBubble can restore them.
		starSaveType = nextBubble.type;
		starSaveColor = nextBubble.bubbleColor;
		nextBubble.SetType((int)BubbleType.Star);
	}

	public void UnSetStarBubble()
	{
		starBubbleFlag = false;
		// Only restores if the next bubble is still a star, which it no longer is once a shot has
		// rotated the bubbles.
		if (nextBubble.type == (int)BubbleType.Star)
		{
			nextBubble.SetType(starSaveType);
			nextBubble.ChangeBubbleColor(starSaveColor);
		}
	}

	// 残り5手の知らせ
	public void SetBubble5Left()
	{
		bubble5Left.SetActive(true);
		Invoke("HideBubble5Left", 2.0f);
	}

	private void HideBubble5Left()
	{
		bubble5Left.SetActive(false);
	}

	//================================================
	// 狙いと発射
	//================================================
	private void UpdateTouch()
	{
		// While a shot, a removal or the result screen is pending, the game is paused, or there is
		// no touch, the guide is hidden. continueFlag is cleared only here, so a touch held across
		// a resume is ignored until it ends.
		if (stopGearFlag || bShoot || releaseCheckFlag || gameManager.resultFlag || Time.timeScale == 0.0f || Input.touchCount == 0)
		{
			aimFlag = false;
			HideRay();
			continueFlag = false;
			return;
		}
		// 再開したときのタッチは離すまで使いません
		if (continueFlag)
		{
			return;
		}
		Touch touch = Input.GetTouch(0);
		// The first touch is converted into the local space of the bubbles' parent, so it compares
		// directly with shotPosition and the stock position.
		Vector3 position = bubbleBase.transform.parent.InverseTransformPoint(touchCamera.ScreenToWorldPoint(touch.position));
		position.z = 0;
		switch (touch.phase)
		{
		case TouchPhase.Began:
			// A touch that begins within bubbleOffsetX of the stock is a swap gesture. It swaps
			// only if it also ends there, and it never aims.
			swapTouch = Vector2.Distance(position, stock.transform.localPosition) < bubbleOffsetX;
			if (!swapTouch)
			{
				Aim(position);
			}
			break;
		case TouchPhase.Moved:
		case TouchPhase.Stationary:
			if (!swapTouch)
			{
				Aim(position);
			}
			break;
		case TouchPhase.Ended:
			if (swapTouch)
			{
				if (Vector2.Distance(position, stock.transform.localPosition) < bubbleOffsetX)
				{
					Swap();
				}
			}
			else
			{
				Aim(position);
				if (aimFlag)
				{
					Shoot();
				}
			}
			aimFlag = false;
			HideRay();
			break;
		default:
			aimFlag = false;
			HideRay();
			break;
		}
	}

	// 上向きのときだけ狙えます
	private void Aim(Vector3 position)
	{
		Vector3 direction = position - shotPosition;
		// The target must be more than half a row height above the shot point; with bubbleOffsetY
		// 35 that is 17.5, so level or downward aims cannot fire.
		aimFlag = direction.y > bubbleOffsetY / 2f;
		if (!aimFlag)
		{
			HideRay();
			return;
		}
		aimDirection = direction.normalized;
		ShowRay();
	}

	// 反射のアイテムがあるときだけガイドが壁で跳ね返ります
	private void ShowRay()
	{
		Vector3 position = shotPosition;
		Vector3 direction = aimDirection;
		int count = 0;
		// Steps of rayInterval from the shot point. The side walls are at ±240 minus the bubble
		// radius. With reflection, a step past a wall is mirrored: at x = 235 with the wall at
		// 220, it becomes 235 + (220 − 235) × 2 = 205 and the x direction flips.
		for (; count < rayBubbleTotal; count++)
		{
			position += direction * rayInterval;
			if (position.x - bubbleOffsetX / 2f < -240 || position.x + bubbleOffsetX / 2f > 240)
			{
				if (!reflectionFlag)
				{
					break;
				}
				float wall = position.x < 0 ? -240 + bubbleOffsetX / 2f : 240 - bubbleOffsetX / 2f;
				position.x += (wall - position.x) * 2;
				direction.x = -direction.x;
			}
			// The guide stops at the ceiling line of 290 or at the first step that comes within
			// one cell width of a board bubble.
			if (position.y + bubbleOffsetY / 2f >= 290 || GetHitBubble(position) != null)
			{
				break;
			}
			rayBubbles[count].transform.localPosition = position;
			rayBubbles[count].SetType(nextBubble.type);
			rayBubbles[count].ChangeBubbleColor(nextBubble.bubbleColor);
			rayBubbles[count].gameObject.SetActive(true);
		}
		for (; count < rayBubbleTotal; count++)
		{
			rayBubbles[count].gameObject.SetActive(false);
		}
	}

	private void HideRay()
	{
		for (int i = 0; i < rayBubbleTotal; i++)
		{
			rayBubbles[i].gameObject.SetActive(false);
		}
	}

	private Bubble GetHitBubble(Vector3 position)
	{
		for (int y = 0; y < bubbleTotalY; y++)
		{
			for (int x = 0; x < bubbleTotalX; x++)
			{
				// Returns the first bubble in scan order within range, not necessarily the
				// nearest.
				if (IsBubble(x, y) && Vector3.Distance(position, bubbles[y, x].transform.localPosition) < bubbleOffsetX)
				{
					return bubbles[y, x];
				}
			}
		}
		return null;
	}

	private void Shoot()
	{
		Bubble shot = nextBubble;
		nextNextBubble.SwapTweenStop();
		shot.SwapTweenStop();
		shot.transform.localPosition = shotPosition;
		shot.status = Bubble.Status.Shot;
		shot.posMoveX = aimDirection.x * shotSpeed;
		shot.posMoveY = aimDirection.y * shotSpeed;
		// A Rigidbody is added for the flight so the collider reports hits; HideShot destroys it
		// again.
		shot.gameObject.AddComponent<Rigidbody>();
		shot.GetComponent<SphereCollider>().enabled = true;
		bShoot = true;

		// An item bubble uses one point of its item when fired. Reflection uses one point on the
		// first shot only, while its guide bounce stays on for the stage.
		if (shot.type >= (int)BubbleType.Bomb)
		{
			UseItem((Item)(shot.type - (int)BubbleType.Bomb));
		}
		if (reflectionUse)
		{
			reflectionUse = false;
			UseItem(Item.Reflection);
		}
		// ブレイクバブルは撃ったときに1つ使います(無いときはダイヤで買います)
		if (starBubbleFlag)
		{
			starShot = true;
			// With no star points left, one is bought with diamonds at the button's price before a
			// point is taken off.
			if (SaveData.instance.data.starBubblePoint <= 0)
			{
				SaveData.instance.data.diamondPoint -= BuyDiamondButton.GetPriceButton(starBubbleBuyButton.itemType);
				starBubbleBuyButton.BuySccessItem();
			}
			SaveData.instance.data.starBubblePoint--;
			SaveData.instance.Save();
		}
		gameManager.SendMessage("RestTouchDecrement");
	}

	// 飛んでいるバブルが、各バブルのどちら側に当たるか
	private void UpdateHitSide()
	{
		Vector3 position = nextBubble.transform.localPosition;
		for (int y = 0; y < bubbleTotalY; y++)
		{
			for (int x = 0; x < bubbleTotalX; x++)
			{
				Vector3 bubblePosition = bubbles[y, x].transform.localPosition;
				// Records on every cell whether the shot is within half a row of it vertically and
				// whether it is to its right; correctBubble receives these as sameLine and
				// isRight.
				bubbles[y, x].isSameLine = Mathf.Abs(position.y - bubblePosition.y) < bubbleOffsetY / 2f;
				bubbles[y, x].isRight = position.x > bubblePosition.x;
			}
		}
	}

	//================================================
	// 当たったバブルをグリッドに置く
	//================================================
	public void correctBubble(int x, int y, bool sameLine, bool isRight)
	{
		Bubble shot = nextBubble;
		// The status check makes any later call for the same shot do nothing once it has been
		// placed.
		if (shot.status != Bubble.Status.Shot)
		{
			return;
		}
		int targetX;
		int targetY;
		if (sameLine)
		{
			targetY = y;
			targetX = isRight ? x + 1 : x - 1;
		}
		else
		{
			// 下の行の左右: 奇数行は右に半マスずれています
			targetY = y + 1;
			// Going down to the row below, an odd row's lower neighbors are x and x+1, and an even
			// row's are x−1 and x. So a hit on the right of (4, 2) targets (4, 3).
			targetX = (Mathf.Abs(y) % 2 == 1) ? (isRight ? x + 1 : x) : (isRight ? x : x - 1);
		}
		// If the computed cell is off the board or taken, the nearest free cell that can hold a
		// bubble is used instead.
		if (!IsCell(targetX, targetY) || IsBubble(targetX, targetY))
		{
			GetNearestCell(shot.transform.localPosition, out targetX, out targetY);
		}
		// The color of the bubble that was hit is what SameColor clears. When (x, y) is not a
		// cell, the shot's own color is used.
		int hitColor = IsCell(x, y) ? bubbles[y, x].bubbleColor : shot.bubbleColor;

		Bubble bubble = bubbles[targetY, targetX];
		// The diamond flag is cleared so that a flag left on this cell from an earlier bubble does
		// not carry over to the shot.
		bubble.diamondFlag = false;
		PutBubble(bubble, shot.type, shot.bubbleColor);
		HideShot();
		if (targetY >= bubbleTotalY - 1)
		{
			ballUnderMaxFlag = true;
		}

		List<Bubble> list = new List<Bubble>();
		switch ((BubbleType)bubble.type)
		{
		case BubbleType.Bomb:
			// 周りのバブルを壊します
			list.AddRange(GetNeighbors(targetX, targetY));
			break;
		case BubbleType.SameColor:
			// 当たったバブルと同じ色を全て壊します
			for (int i = 0; i < bubbleTotalY; i++)
			{
				for (int j = 0; j < bubbleTotalX; j++)
				{
					if (IsBubble(j, i) && bubbles[i, j].type == (int)BubbleType.Normal && bubbles[i, j].bubbleColor == hitColor)
					{
						list.Add(bubbles[i, j]);
					}
				}
			}
			break;
		case BubbleType.AllColor:
			// 周りの色ごとに、つながりが3つ以上なら消します
			foreach (Bubble neighbor in GetNeighbors(targetX, targetY))
			{
				if (list.Contains(neighbor))
				{
					continue;
				}
				// Each group starts with the placed bubble, so any neighbor color with two or more
				// connected bubbles reaches 3 and is cleared. The placed bubble is then taken out
				// of the group and added once at the end.
				List<Bubble> group = new List<Bubble> { bubble };
				CollectColor(neighbor, neighbor.bubbleColor, group);
				if (group.Count >= 3)
				{
					group.Remove(bubble);
					list.AddRange(group);
				}
			}
			break;
		default:
			checkBubbleStart(targetX, targetY);
			return;
		}
		list.Add(bubble);
		ReleaseStart(list);
	}

	// 付けられる空きマスのうち一番近いマス
	private void GetNearestCell(Vector3 position, out int cellX, out int cellY)
	{
		cellX = 0;
		cellY = 0;
		float distance = float.MaxValue;
		for (int y = 0; y < bubbleTotalY; y++)
		{
			for (int x = 0; x < CellTotal(y); x++)
			{
				// Candidates are empty cells in the top row or with at least one neighbor. If
				// there are none, the result stays (0, 0).
				if (IsBubble(x, y) || (y > 0 && GetNeighbors(x, y).Count == 0))
				{
					continue;
				}
				float d = Vector3.Distance(position, GetPosition(x, y));
				if (d < distance)
				{
					distance = d;
					cellX = x;
					cellY = y;
				}
			}
		}
	}

	private void HideShot()
	{
		nextBubble.status = Bubble.Status.Wait;
		nextBubble.posMoveX = 0;
		nextBubble.posMoveY = 0;
		// The shot object is hidden but kept; ShotEnd makes it the new next-next bubble and
		// readies it again.
		Destroy(nextBubble.GetComponent<Rigidbody>());
		nextBubble.gameObject.SetActive(false);
	}

	//================================================
	// 消す・落とす
	//================================================
	public void checkBubbleStart(int x, int y)
	{
		HideShot();
		Bubble bubble = bubbles[y, x];
		List<Bubble> group = new List<Bubble>();
		if (bubbleAttributeList[bubble.type].releasePossible)
		{
			CollectColor(bubble, bubble.bubbleColor, group);
		}
		// Fewer than 3 connected bubbles removes nothing, but releaseCheckFlag still lets
		// UpdateRelease run ShotEnd.
		if (group.Count >= 3)
		{
			ReleaseStart(group);
		}
		else
		{
			releaseCheckFlag = true;
		}
	}

	// 同じ色のつながり
	private void CollectColor(Bubble bubble, int color, List<Bubble> group)
	{
		// A recursive flood fill through neighbors that stops at already collected bubbles, other
		// colors, and types that cannot be released.
		if (group.Contains(bubble) || bubble.bubbleColor != color || !bubbleAttributeList[bubble.type].releasePossible)
		{
			return;
		}
		group.Add(bubble);
		foreach (Bubble neighbor in GetNeighbors(bubble.indexX, bubble.indexY))
		{
			CollectColor(neighbor, color, group);
		}
	}

	private void ReleaseStart(List<Bubble> list)
	{
		foreach (Bubble bubble in list)
		{
			bubble.releaseFlag = true;
			bubble.releaseType = Bubble.Release.Normal;
		}
		// Matched bubbles are marked first, so IsBubble no longer counts them and anything they
		// alone held up is marked to fall.
		CheckCeilingStart();
		releaseCheckFlag = true;
		CallAll(collectFinishCallMethodList);
	}

	/// <summary>
	/// 天井からつながっていないバブルに落下の印をつけます
	/// </summary>
	public void CheckCeilingStart()
	{
		// A depth-first search from every top-row bubble marks what is hanging, and every
		// unreached bubble gets the Fall release type.
		bool[,] hang = new bool[bubbleTotalY, bubbleTotalX];
		Stack<Bubble> stack = new Stack<Bubble>();
		for (int x = 0; x < bubbleTotalX; x++)
		{
			if (IsBubble(x, 0))
			{
				hang[0, x] = true;
				stack.Push(bubbles[0, x]);
			}
		}
		while (stack.Count > 0)
		{
			Bubble bubble = stack.Pop();
			foreach (Bubble neighbor in GetNeighbors(bubble.indexX, bubble.indexY))
			{
				if (!hang[neighbor.indexY, neighbor.indexX])
				{
					hang[neighbor.indexY, neighbor.indexX] = true;
					stack.Push(neighbor);
				}
			}
		}
		for (int y = 0; y < bubbleTotalY; y++)
		{
			for (int x = 0; x < bubbleTotalX; x++)
			{
				if (IsBubble(x, y) && !hang[y, x])
				{
					bubbles[y, x].releaseFlag = true;
					bubbles[y, x].releaseType = Bubble.Release.Fall;
				}
			}
		}
	}

	public void checkCeilingAll()
	{
		// Marks and removes at once, without the frame delay or ShotEnd.
		CheckCeilingStart();
		ReleaseBubbles();
	}

	public void releaseBubbleOne(int x, int y)
	{
		bubbles[y, x].releaseFlag = true;
		bubbles[y, x].releaseType = Bubble.Release.Normal;
		ReleaseBubble(bubbles[y, x]);
	}

	// 印のついたバブルを消し(落とし)、撃ったバブルの後始末をします
	private void UpdateRelease()
	{
		if (!releaseCheckFlag)
		{
			return;
		}
		// Waits one Update per unit of notExplosionTime before removing and ending the shot.
		if (notExplosionTime > 0)
		{
			notExplosionTime--;
			return;
		}
		releaseCheckFlag = false;
		ReleaseBubbles();
		ShotEnd();
	}

	private void ReleaseBubbles()
	{
		for (int y = 0; y < bubbleTotalY; y++)
		{
			for (int x = 0; x < bubbleTotalX; x++)
			{
				Bubble bubble = bubbles[y, x];
				// Requiring an enabled collider skips bubbles already removed, since ReleaseBubble
				// turns it off first.
				if (bubble.gameObject.activeSelf && bubble.releaseFlag && bubble.GetComponent<SphereCollider>().enabled)
				{
					ReleaseBubble(bubble);
				}
			}
		}
	}

	private void ReleaseBubble(Bubble bubble)
	{
		// 消える間も当たらないように
		bubble.GetComponent<SphereCollider>().enabled = false;
		if (bubble.diamondFlag)
		{
			bubble.diamondFlag = false;
			diamondNum--;
		}
		for (int i = 0; i < bubbleAttributeList[bubble.type].releaseTweenStartMethodList.Count; i++)
		{
			bubbleAttributeList[bubble.type].releaseTweenStartMethodList[i].Send();
		}
		// A falling bubble adds fallScore, hides the grid object and plays the fall animation on
		// its fall object; any other bubble adds releaseScore and plays its own release tween.
		if (bubble.releaseType == Bubble.Release.Fall)
		{
			gameManager.score.currentValue += fallScore;
			Bubble fall = fallBubbles[bubble.indexY, bubble.indexX];
			fall.gameObject.SetActive(true);
			fall.FallTweenStart();
			bubble.gameObject.SetActive(false);
		}
		else
		{
			gameManager.score.currentValue += releaseScore;
			bubble.ReleaseTweenStart();
		}
	}

	// 撃ったバブルが止まったら、次のバブルを用意して結果を知らせます
	private void ShotEnd()
	{
		bShoot = false;
		// The next-next bubble becomes the next one, and the spent shot is readied at the stock,
		// where it may take a queued item.
		Bubble used = nextBubble;
		nextBubble = nextNextBubble;
		nextNextBubble = used;
		SetNextName();
		nextBubble.SwapTweenStop();
		nextBubble.transform.localPosition = shotPosition;
		// 次のバブルの色が盤面から無くなっていたら選び直します
		if (nextBubble.type == (int)BubbleType.Normal && !GetColors().Contains(nextBubble.bubbleColor))
		{
			nextBubble.ChangeBubbleColor(GetRandomColor());
		}
		ReadyBubble(nextNextBubble, stock.transform.localPosition);
		if (starShot)
		{
			starShot = false;
			gameManager.SendMessage("ChancelStarBubble");
		}
		CallAll(initTutorialCallMethodList);
		// CheckClear is sent before CheckGameOver.
		gameManager.SendMessage("CheckClear");
		gameManager.SendMessage("CheckGameOver");
	}

	//================================================
	// パーティクル
	//================================================
	public void playParticle(int x, int y)
	{
		// Uses the fall object's sprite position so the effect follows a falling bubble.
		Bubble bubble = fallBubbles[y, x];
		PlayParticle(bubble.sprite.transform.position, bubble);
	}

	public void playParticleNextBubble()
	{
		PlayParticle(nextBubble.transform.position, nextBubble);
		HideShot();
	}

	private void PlayParticle(Vector3 position, Bubble bubble)
	{
		ParticleSystem particle = Instantiate(particleBase);
		particle.transform.parent = particleBase.transform.parent;
		particle.transform.position = position;
		List<Material> materials = bubbleAttributeList[bubble.type].particleMaterialList;
		// The material is picked by color index only when the type's list is long enough; each
		// particle object is destroyed after one second.
		if (materials.Count > bubble.bubbleColor && particle.GetComponent<Renderer>() != null)
		{
			particle.GetComponent<Renderer>().material = materials[bubble.bubbleColor];
		}
		particle.gameObject.SetActive(true);
		particle.Play();
		Destroy(particle.gameObject, 1.0f);
	}

	private void CallAll(List<CallMethod> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			list[i].Send();
		}
	}
}

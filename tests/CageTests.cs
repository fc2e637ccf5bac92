/*
 * Drives the cage scene through Play: cats, food, stroking, mixing two cats into a kitten,
 * accessories, naming and achievements. ToCage grants cats, sets the help and naming flags unless
 * a first visit is wanted, and loads the cage. Cat reads a saved cat row back so tests can check
 * what was stored. Several tests pause and call Restart partway through to show that timers, mixes
 * and rewards survive through SaveData.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CageTests
{
	/// <summary>
	/// A new player owns no cat; cats come as stage treasures (BuyDiamondWindow.GetItem of a cat, confirmed
	/// by the server). The cat help read and the name given, unless the test is about them.
	/// </summary>
	static CageManager ToCage(Play play, int cats, bool firstVisit = false)
	{
		play.Run("wait 1");
		// Each call grants one cat; with n cats they get identity numbers 0 to n-1, which Cat and
		// the CatIcon_1_0 and CatIcon_1_1 names rely on.
		for (int i = 0; i < cats; i++) BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, 1, 1, 0, true);
		if (!firstVisit)
		{
			// Setting both flags skips the cat help pages and the name prompt, which would
			// otherwise open over the cage and take the clicks.
			PlayerPrefs.SetInt("CatHelpFlagKey", 1);
			PlayerPrefs.SetInt("AlreadyNameInputFlag", 1);
		}
		SceneManager2.instance.Load("Cage");
		play.Run("wait 1");
		return Object.FindObjectOfType<CageManager>();
	}

	static Tbl_User_Item Cat(int identityNo)
	{
		return SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 1, identityNo);
	}

	[Fact]
	public void CatLivesInTheCageAndEatsFromTheBowl()
	{
		using (Play play = new Play())
		{
			// A bed is stored in Cage1 before the scene loads, so the room shows bed_2 and no
			// board_ sprite.
			SaveData.instance.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Bed, 2, 0, 0, 0, 0, 0, ORMAccess.UseFlagType.Cage1);
			CageManager cage = ToCage(play, 1);
			string room = string.Join("\n", play.Run("show Room"));
			Assert.Contains("Cat_1_0", room);
			Assert.Contains("[bed_2]", room);
			Assert.DoesNotContain("[board_", room);
			Assert.Contains("[bowl_1]", room);
			Assert.Contains("[food_1]", room);
			Assert.Contains("[wall_1]", room);
			CatManager cat = cage.catList[0];
			HashSet<CatManager.MotionType> motions = new HashSet<CatManager.MotionType>();
			// With EatFood called three times first, the cat must not have eaten in the first 600
			// frames (state02 still 0) and must have shown at least two motions. Only then is food
			// put out, and up to 9000 frames are allowed for state02 to become nonzero.
			for (int i = 0; i < 3; i++) cage.bowl.EatFood();
			// The bowl stays where the cat is; an idle cat at a bowl with food eats half the time.
			for (int i = 0; i < 9000 && (i < 600 || Cat(0).state02 == 0); i++)
			{
				if (i == 600)
				{
					Assert.Equal(0, Cat(0).state02);
					Assert.True(motions.Count >= 2);
					play.Run("click foodButton");
				}
				cage.bowl.transform.localPosition = cat.transform.localPosition;
				motions.Add(cat.motionType);
				play.Run("frames 1");
			}
			// Eating sets the Eat motion, stores state02 as 1 and shows the diagonal view.
			Assert.Equal(CatManager.MotionType.Eat, cat.motionType);
			Assert.Equal(1, Cat(0).state02);
			Assert.True(cat.catDiagonal.gameObject.activeSelf);
		}
	}

	[Fact]
	public void TouchOnTheCatStrokesIt()
	{
		using (Play play = new Play())
		{
			CageManager cage = ToCage(play, 1);
			CatManager cat = cage.catList[0];
			while (cat.motionType == CatManager.MotionType.Sleep || cat.motionType == CatManager.MotionType.Eat) play.Run("frames 1");
			Vector3 p = cat.camera.WorldToScreenPoint(cat.transform.position);
			// The invariant culture keeps a decimal point in the coordinates, whatever the
			// machine's locale.
			play.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
			Assert.Equal(CatManager.MotionType.Stroke, cat.motionType);
			Assert.Equal("Stroke", cat.catFront.state);
			Assert.True(cat.heartSprite.alpha > 0.5f);
			Assert.Equal(1, SaveData.instance.data.strokeNum);
			Assert.Contains("strokeNum \"1\"", play.Run("show strokeNum"));
			Assert.True(CageManager.CatTutorialFlag);
		}
	}

	/// <summary>Two cats picked in the mix view of the cat select window and the mix confirmed.</summary>
	static void StartMix(Play play)
	{
		// Opens the mix (baby) view, picks cats 0 and 1 by their icon names, then confirms with
		// couplingButton and okButton.
		play.Run("click menuButton", "wait 0.5", "click catSelectButton", "wait 0.5", "click babyButton", "wait 0.5",
			"click CatIcon_1_0", "click CatIcon_1_1", "click couplingButton", "wait 0.5", "click okButton", "wait 1");
	}

	[Fact]
	public void TwoCatsMixFor24HoursAcrossARestartAndAKittenIsBorn()
	{
		using (Play play = new Play())
		{
			SaveData.instance.data.strokeNum = 1;
			CageManager cage = ToCage(play, 2);
			play.Run("click menuButton", "wait 0.5", "click catSelectButton", "wait 0.5");
			Assert.Equal(2, Object.FindObjectOfType<CatSelectWindow>().catIconList.Count);
			play.Run("click closeButton", "wait 0.5");
			StartMix(play);
			Assert.Equal(ORMAccess.UseFlagType.Coupling, (ORMAccess.UseFlagType)Cat(0).use_flag);
			// Starting the mix marks both cats as Coupling, sets state05 to 86400 seconds (24
			// hours) and takes them out of catList.
			Assert.Equal(86400, Cat(1).state05);
			Assert.Empty(cage.catList);
			play.Run("pause");
			// After the restart, both mixing cats are loaded again into couplingCatList. The
			// countdown text shows ":59:", and finishButton is absent until the 24 hours have
			// passed.
			play.Restart();
			Assert.Equal(2, SaveData.instance.couplingCatList.Count);
			ToCage(play, 0);
			play.Run("click menuButton", "wait 0.5", "click catSelectButton", "wait 0.5", "click babyButton", "wait 0.5");
			Assert.Contains(play.Run("show CouplingCheck/window/text"), l => l.Contains(":59:"));
			Assert.Contains("not found: finishButton", play.Run("click finishButton"));
			play.Run("wait 86400 60");
			play.Run("click finishButton", "wait 0.5");
			Tbl_User_Item kitten = Cat(2);
			// The kitten is identity 2, and its state04 of 50 to 90 becomes its cage scale; for
			// example, 70 gives 0.7.
			Assert.InRange(kitten.state04, 50, 90);
			Assert.Equal(ORMAccess.UseFlagType.Get, (ORMAccess.UseFlagType)Cat(0).use_flag);
			Assert.Equal(1, SaveData.instance.GetBabyCatNum());
			// The kitten is named through babyNameInputWindow, which must happen before it appears
			// as the third cat in the cage.
			play.Run("click CouplingCheck/window/closeButton", "wait 0.5", "type babyNameInputWindow/window/input Chibi", "click babyNameInputWindow/window/okButton", "wait 1");
			Assert.Equal("Chibi", Cat(2).name);
			cage = Object.FindObjectOfType<CageManager>();
			Assert.Equal(3, cage.catList.Count);
			Assert.Equal(kitten.state04 / 100f, cage.catList.First(c => c.identityNo == 2).scale);
			play.Run("click menuButton", "wait 0.5");
			Assert.Contains("babyCatNum \"1/5\"", play.Run("show menuWindow/babyCatNum"));
		}
	}

	[Fact]
	public void ThePaidSkipEndsTheMixAtOnce()
	{
		using (Play play = new Play())
		{
			SaveData.instance.data.strokeNum = 1;
			ToCage(play, 2);
			SaveData.instance.data.diamondPoint = 7;
			StartMix(play);
			play.Run("click shorteningButton", "wait 0.5");
			BuyDiamondWindow buy = Object.FindObjectOfType<CouplingCheckWindow>().shorteningButton.GetComponent<BuyDiamondButton>().buyDiamondWindow;
			Assert.True(buy.window.openFlag);
			buy.BuyStart();
			play.Run("wait 0.5");
			// The skip takes the diamonds from 7 to 2, so it costs 5; the cats go straight to
			// CouplingEnd and finishButton gives the kitten.
			Assert.Equal(2, SaveData.instance.data.diamondPoint);
			Assert.Equal(ORMAccess.UseFlagType.CouplingEnd, (ORMAccess.UseFlagType)Cat(0).use_flag);
			play.Run("click finishButton", "wait 0.5");
			Assert.Equal(1, SaveData.instance.GetBabyCatNum());
		}
	}

	[Fact]
	public void AtTheKittenCapacityTheMixOffersMoreCapacity()
	{
		using (Play play = new Play())
		{
			SaveData.instance.data.strokeNum = 1;
			SaveData.instance.data.babyCatCapacityCurrent = 1;
			play.Run("wait 1");
			// With kitten capacity set to 1 and an extra cat granted with 60 as its last number,
			// opening the mix view does not set couplingFlag. Instead, it opens the BabyCapacity
			// purchase window.
			BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, 1, 1, 60, true);
			ToCage(play, 2);
			play.Run("click menuButton", "wait 0.5", "click catSelectButton", "wait 0.5", "click babyButton", "wait 0.5");
			Assert.False(Object.FindObjectOfType<CatSelectWindow>().couplingFlag);
			Assert.Equal(BuyDiamondButton.ItemType.BabyCapacity, Object.FindObjectOfType<CatSelectWindow>().button.itemType);
			Assert.True(Object.FindObjectOfType<CatSelectWindow>().button.buyDiamondWindow.window.openFlag);
		}
	}

	[Fact]
	public void AnAccessoryOfTheLevelIsWornAndOnePastTheCapacityOffersMore()
	{
		using (Play play = new Play())
		{
			CageManager cage = ToCage(play, 1);
			// Choosing body accessory 2 and then 1 leaves a_body at 1, and the count shows 1/1.
			// After level 3, choosing a face accessory leaves a_face at 0 and opens the
			// CatCapacity2 purchase at 5 diamonds.
			play.Run("click menuButton", "wait 0.5", "click accessoryButton", "wait 0.5", "click tabBody", "click accessory2", "click accessory1");
			Assert.Equal(1, SaveData.instance.data.a_body);
			Assert.Contains("    a_body [a_body_1_5]", play.Run("show Room"));
			Assert.Contains("  capasity \"1/1\"", play.Run("show accessoryWindow"));
			SaveData.instance.data.level = 3;
			play.Run("click tabFace", "click accessory1", "wait 0.5");
			Assert.Equal(0, SaveData.instance.data.a_face);
			Assert.True(cage.catCapacityButton.buyDiamondWindow.window.openFlag);
			Assert.Equal(BuyDiamondButton.ItemType.CatCapacity2, cage.catCapacityButton.itemType);
			Assert.Equal(5, cage.catCapacityButton.buyDiamondWindow.itemPrise);
		}
	}

	[Fact]
	public void TheFirstVisitAsksThePlayersNameAndACatCanBeNamed()
	{
		using (Play play = new Play())
		{
			ToCage(play, 1, true);
			// On a first visit the name window is closed while the help pages run; it opens after
			// endButton.
			Assert.False(Object.FindObjectOfType<CageManager>().nameInputWindow.window.openFlag);
			play.Run("click nextButton", "click nextButton", "click endButton", "wait 0.5");
			// An empty name leaves the window open; "Tama" is then saved and sets
			// AlreadyNameInputFlag.
			play.Run("type nameInputWindow/window/input", "click nameInputWindow/window/okButton", "wait 0.5");
			Assert.Contains("  window (open)", play.Run("show nameInputWindow"));
			play.Run("type nameInputWindow/window/input Tama", "click nameInputWindow/window/okButton", "wait 0.5");
			Assert.Equal("Tama", SaveData.instance.data.userName);
			Assert.True(NameInputWindow.AlreadyNameInputFlag);
			play.Run("click menuButton", "wait 0.5", "click catSelectButton", "wait 0.5");
			CatIcon icon = Object.FindObjectOfType<CatSelectWindow>().catIconList[0];
			Vector3 p = icon.catManager.camera.WorldToScreenPoint(icon.catManager.transform.position);
			// A drag that starts and ends on the cat's icon and lasts 0.8 s acts as a long press,
			// which opens catNameInputWindow.
			play.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {0} {1} 0.8", p.x, p.y), "wait 0.5");
			play.Run("type catNameInputWindow/window/input Mike", "click catNameInputWindow/window/okButton", "wait 0.5");
			Assert.Equal("Mike", Cat(0).name);
		}
	}

	[Fact]
	public void AReachedAchievementGrantsItsRewardOnce()
	{
		using (Play play = new Play())
		{
			ToCage(play, 1);
			// Ten strokes meet the first stroke goal (10/10) and count toward the next (10/100).
			SaveData.instance.data.strokeNum = 10;
			int tickets = SaveData.instance.data.continuePoint;
			play.Run("click menuButton", "wait 0.5", "click achieveButton", "wait 0.5");
			List<string> list = play.Run("show achieveWindow");
			Assert.Contains("    conditionNum \"10/10\"", list);
			Assert.Contains("    conditionNum \"10/100\"", list);
			play.Run("click Achieve_1/getButton", "wait 0.5");
			// The reward adds one continuePoint. A second click adds nothing, and after a restart
			// the getButton is gone.
			Assert.Equal(tickets + 1, SaveData.instance.data.continuePoint);
			Assert.True(Object.FindObjectOfType<AchieveManager>().getItemWindow.openFlag);
			play.Run("click Achieve_1/getButton", "pause");
			Assert.Equal(tickets + 1, SaveData.instance.data.continuePoint);
			play.Restart();
			ToCage(play, 0);
			play.Run("click menuButton", "wait 0.5", "click achieveButton", "wait 0.5");
			Assert.Contains("not found: Achieve_1/getButton", play.Run("click Achieve_1/getButton"));
			Assert.Equal(tickets + 1, SaveData.instance.data.continuePoint);
		}
	}
}

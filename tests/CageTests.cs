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
		for (int i = 0; i < cats; i++) BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, 1, 1, 0, true);
		if (!firstVisit)
		{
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
			CageManager cage = ToCage(play, 1);
			string room = string.Join("\n", play.Run("show Room"));
			Assert.Contains("Cat_1_0", room);
			Assert.Contains("[bowl_1]", room);
			Assert.Contains("[food_1]", room);
			Assert.Contains("[wall_1]", room);
			CatManager cat = cage.catList[0];
			HashSet<CatManager.MotionType> motions = new HashSet<CatManager.MotionType>();
			// The bowl stays where the cat is; an idle cat at a full bowl eats half the time.
			for (int i = 0; i < 3000 && Cat(0).state02 == 0; i++)
			{
				cage.bowl.transform.localPosition = cat.transform.localPosition;
				motions.Add(cat.motionType);
				play.Run("frames 1");
			}
			Assert.True(motions.Count >= 2);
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
			play.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
			Assert.Equal(CatManager.MotionType.Stroke, cat.motionType);
			Assert.Equal("Stroke", cat.catFront.state);
			Assert.True(cat.heartSprite.alpha > 0.5f);
			Assert.Equal(1, SaveData.instance.data.strokeNum);
			Assert.Contains("strokeNum \"1\"", play.Run("show strokeNum"));
			Assert.True(CageManager.CatTutorialFlag);
		}
	}
}

// The Cage scene: the room (its floor collider takes the camera's touch events for CageManager), the
// furniture of the save, the cats made from the catBase template, the room camera with
// TouchEventCamera and TouchMove, and the windows: menu, cat select with breeding, accessories,
// names, achievements and the cat help.
using System;
using System.Collections.Generic;
using UnityEngine;
using ObveZa.MonoBehaviour.Touch;
using Cross;

public static partial class SceneTable
{
	/// <summary>
	/// Each type here gets an object named by its lower-cased name; for example, Curtain becomes
	/// "curtain".
	/// </summary>
	static readonly ORMAccess.CategoryType[] RoomFurniture =
	{
		ORMAccess.CategoryType.Wall, ORMAccess.CategoryType.Floor, ORMAccess.CategoryType.Window, ORMAccess.CategoryType.Curtain,
		ORMAccess.CategoryType.Mat, ORMAccess.CategoryType.Bed, ORMAccess.CategoryType.Board,
	};

	/// <summary>
	/// Set early in BuildCage. Furniture and CageCat read it, so they must run only after the
	/// camera exists.
	/// </summary>
	static Camera roomCamera;

	/// <summary>
	/// Builds the Cage under a UIRoot and links each widget into CageManager. The order matters:
	/// the camera first, then the furniture and cats that need it, then the UI, the header and the
	/// windows the buttons open. AddParts and HeaderWindows come last so they can wire up
	/// everything made before them.
	/// </summary>
	static void BuildCage()
	{
		Transform room = Obj("Cage", null, typeof(UIRoot)).transform;
		roomCamera = Obj("Camera", room, typeof(Camera), typeof(TouchEventCamera), typeof(TouchMove)).GetComponent<Camera>();
		TouchMove move = roomCamera.GetComponent<TouchMove>();
		move.camera = roomCamera;
		// The background is a room child scaled to 480 by 800, the same extent as the room
		// collider below.
		move.background = Obj("background", room, typeof(UISprite));
		move.background.transform.localScale = new Vector3(480, 800, 1);

		CageManager cage = Obj("Room", room, typeof(CageManager), typeof(BoxCollider)).GetComponent<CageManager>();
		cage.transform.localPosition = new Vector3(0, 0, 10);
		cage.GetComponent<BoxCollider>().size = new Vector3(480, 800, 1);
		Dictionary<ORMAccess.CategoryType, FurnitureManager> furniture = new Dictionary<ORMAccess.CategoryType, FurnitureManager>();
		foreach (ORMAccess.CategoryType type in RoomFurniture) furniture[type] = Furniture(type.ToString().ToLower(), cage, type);
		// These are local positions in the room. The curtain's z is -1 and the wall and floor are
		// at 1, so along z the curtain is nearest and the wall and floor furthest.
		Place(furniture[ORMAccess.CategoryType.Wall], 0, 200, 1);
		Place(furniture[ORMAccess.CategoryType.Floor], 0, -150, 1);
		Place(furniture[ORMAccess.CategoryType.Window], -120, 220, 0);
		Place(furniture[ORMAccess.CategoryType.Curtain], -120, 230, -1);
		Place(furniture[ORMAccess.CategoryType.Mat], -120, -200, 0);
		// Bed and board are kept on CageManager and are the only furniture here given their own
		// colliders, sized 120×80 and 120×240.
		cage.bed = furniture[ORMAccess.CategoryType.Bed];
		cage.board = furniture[ORMAccess.CategoryType.Board];
		Place(cage.bed, 150, -170, 0).gameObject.AddComponent<BoxCollider>().size = new Vector3(120, 80, 1);
		Place(cage.board, 100, 60, 0).gameObject.AddComponent<BoxCollider>().size = new Vector3(120, 240, 1);

		cage.bowl = Obj("bowl", cage, typeof(FoodBowl)).GetComponent<FoodBowl>();
		cage.bowl.transform.localPosition = new Vector3(-120, -180, 0);
		// The bowl and food use the furniture builder only for their sprites; the FurnitureManager
		// objects stay as children of the bowl.
		cage.bowl.bowlSprite = Furniture("bowlSprite", cage.bowl, ORMAccess.CategoryType.Bowl).itemSprite;
		cage.bowl.bowlSprite.SetDimensions(80, 60);
		cage.bowl.foodSprite = Furniture("food", cage.bowl, ORMAccess.CategoryType.Food).itemSprite;

		cage.dangleToy = Obj("dangleToy", cage, typeof(DangleToy)).GetComponent<DangleToy>();
		cage.dangleToy.transform.localPosition = new Vector3(-20, 40, 0);
		cage.dangleToy.dangleSprite = Furniture("dangle", cage.dangleToy, ORMAccess.CategoryType.Dangle).itemSprite;
		// The toy sprite hangs under toyObject, a separate child of the dangle toy, not on the toy
		// itself.
		cage.dangleToy.dangleToyObject = Obj("toyObject", cage.dangleToy);
		cage.dangleToy.toySprite = Furniture("toy", cage.dangleToy.dangleToyObject.transform, ORMAccess.CategoryType.Toy).itemSprite;

		// Only this cat gets accessory sprites. AfterCage deactivates it once the scene is built.
		cage.catBase = CageCat("catBase", cage, true);
		cage.catBase.transform.localPosition = new Vector3(0, -120, 0);

		Transform ui = UI("UI");
		ui.position = new Vector3(0, 0, -1);
		cage.strokeNumLabel = Label("strokeNum", ui);
		// The food button sends Refill to the bowl.
		CageUI.Button("foodButton", ui, cage.bowl, "Refill");
		cage.catOverWindow = Window("catOverWindow", ui);
		// The Cage header has no no-life window and no ranking manager. CatHelp fills in its cat
		// help manager.
		Header header = BuildHeader(ui, null, null);
		cage.catHelpManager = CatHelp(header.catHelpManager);

		// false makes the player's name window and true a cat's; both share the cat help manager.
		cage.nameInputWindow = NameInput("nameInputWindow", ui, false);
		cage.nameInputWindow.catHelpManager = cage.catHelpManager;
		cage.catNameInputWindow = NameInput("catNameInputWindow", ui, true);
		cage.catNameInputWindow.catHelpManager = cage.catHelpManager;

		cage.menuWindow = Window("menuWindow", ui);
		CageUI.Button("menuButton", ui, cage.menuWindow, "Open");
		cage.catSelectWindow = CatSelect(ui, cage);
		// Each menu button also closes the menu, through a second call added after its open call.
		CageUI.Button("catSelectButton", cage.menuWindow, cage.catSelectWindow, "Open").callMethodList.Add(new CallMethod(cage.menuWindow.gameObject, "Close"));
		CageUI.Button("accessoryButton", cage.menuWindow, Accessories(ui, cage), "Open").callMethodList.Add(new CallMethod(cage.menuWindow.gameObject, "Close"));
		CageUI.Button("achieveButton", cage.menuWindow, Achievements(ui), "Open").callMethodList.Add(new CallMethod(cage.menuWindow.gameObject, "Close"));
		cage.catCapacityButton = Obj("catCapacityButton", cage, typeof(BuyDiamondButton)).GetComponent<BuyDiamondButton>();
		cage.catCapacityButton.onClickFlag = false;

		// AddParts runs before HeaderWindows so the shop windows and buy buttons it adds are found
		// and wired there.
		AddParts("Cage", ui);
		HeaderWindows(ui, header);
	}

	/// <summary>
	/// Runs after the build. It hides the cat template and every message window and makes every
	/// strokeHeart sprite transparent. FindObjectsOfTypeAll also returns inactive objects, so
	/// windows built inactive are covered too.
	/// </summary>
	static void AfterCage()
	{
		Of<CageManager>().catBase.gameObject.SetActive(false);
		foreach (MessageWindow w in Resources.FindObjectsOfTypeAll<MessageWindow>()) w.gameObject.SetActive(false);
		// This also hides the hearts of the icon cats in windows, since every CageCat names its
		// heart sprite strokeHeart.
		foreach (UISprite heart in Resources.FindObjectsOfTypeAll<UISprite>()) if (heart.name == "strokeHeart") heart.alpha = 0;
	}

	/// <summary>
	/// Returns the same component, so the call can be chained, as on the bed and board lines.
	/// </summary>
	static T Place<T>(T c, float x, float y, float z) where T : Component
	{
		c.transform.localPosition = new Vector3(x, y, z);
		return c;
	}

	/// <summary>A piece of furniture of the save: its sprite, and the hold-to-move handler.</summary>
	static FurnitureManager Furniture(string name, Component parent, ORMAccess.CategoryType type)
	{
		// StationaryMove sits on the same object and gets roomCamera, so the camera must already
		// be set.
		FurnitureManager f = Obj(name, parent, typeof(FurnitureManager), typeof(StationaryMove)).GetComponent<FurnitureManager>();
		f.itemType = type;
		f.itemSprite = Obj("sprite", f, typeof(UISprite)).GetComponent<UISprite>();
		f.stationaryMove = f.GetComponent<StationaryMove>();
		f.stationaryMove.camera = roomCamera;
		return f;
	}

	/// <summary>A cat: its sprite, the stroke heart, the pose animators, the jump end flag and, on the room's cat, the accessories.</summary>
	static CatManager CageCat(string name, Component parent, bool accessories)
	{
		CatManager cat = Obj(name, parent, typeof(CatManager), typeof(BoxCollider)).GetComponent<CatManager>();
		// Every cat starts with sprite cat1_1, a heart sprite and a 100 by 100 collider.
		cat.catSprite = Sprite("sprite", cat, "cat1_1");
		cat.heartSprite = Sprite("strokeHeart", cat, "heart");
		cat.boxCollider = cat.GetComponent<BoxCollider>();
		cat.boxCollider.size = new Vector3(100, 100, 1);
		cat.camera = roomCamera;
		cat.animeflag = Obj("animeflag", cat, typeof(JumpAnimationEnd)).GetComponent<JumpAnimationEnd>();
		// animeflag is given the cat's GameObject, not its CatManager.
		cat.animeflag.catManager = cat.gameObject;
		// All eight accessory parts start with sprite a_all.
		if (accessories)
			foreach (string part in new[] { "a_body", "a_face", "a_face2", "a_foot0", "a_foot1", "a_foot2", "a_foot3", "a_tail" })
				Sprite(part, cat, "a_all");
		return cat;
	}

	/// <summary>A cat shown in a window, not in the room.</summary>
	static CatManager IconCat(string name, Component parent)
	{
		CatManager cat = CageCat(name, parent, false);
		cat.iconFlag = true;
		return cat;
	}

	static HelpManager CatHelp(HelpManager help)
	{
		// Sets the two page-name prefixes and a maximum of three pages.
		help.tutorialSpriteNameJp = "cat_help_jp_";
		help.tutorialSpriteNameEn = "cat_help_en_";
		help.PaperMax = 3;
		help.helpPaper = Obj("helpPaper", help);
		help.resourcesBytesLoader = Obj("page", help.helpPaper.transform, typeof(MeshRenderer), typeof(ResourcesBytesLoader)).GetComponent<ResourcesBytesLoader>();
		// Each help page renderer gets its own new material.
		help.resourcesBytesLoader.material = new Material();
		help.endPanel = Obj("endPanel", help.helpPaper.transform, typeof(UIPanel)).GetComponent<UIPanel>();
		// The previous and next buttons are stored through the sprite added to each, not through
		// their TouchMessage.
		help.prevPaperButton = CageUI.Button("prevButton", help.helpPaper.transform, help, "PrevPaper").gameObject.AddComponent<UISprite>();
		help.nextPaperButton = CageUI.Button("nextButton", help.helpPaper.transform, help, "NextPaper").gameObject.AddComponent<UISprite>();
		help.pageIndexLabel = Label("pageIndex", help.helpPaper.transform);
		help.endObject = CageUI.Button("endButton", help.helpPaper.transform, help, "EndPaper").gameObject;
		help.endLabel = Label("endLabel", help.endObject.transform);
		// Both the end button and the close button send EndPaper.
		help.flagEndObject = CageUI.Button("closeButton", help.helpPaper.transform, help, "EndPaper").gameObject;
		// The paper starts hidden.
		help.helpPaper.SetActive(false);
		return help;
	}

	/// <summary>A name input: the player's (the house's) name, or a cat's; typed text mirrored to the shown label.</summary>
	static NameInputWindow NameInput(string name, Transform ui, bool cat)
	{
		NameInputWindow input = Obj(name, ui, typeof(NameInputWindow)).GetComponent<NameInputWindow>();
		input.catNameFlag = cat;
		input.window = Window("window", input);
		input.titleText = Label("title", input.window);
		input.inputName = Obj("input", input.window, typeof(UIInput), typeof(InputName)).GetComponent<UIInput>();
		input.inputName.label = Label("label", input.inputName);
		// InputName gets two labels: the input's own label and a separate name label in the
		// window.
		InputName mirror = input.inputName.GetComponent<InputName>();
		mirror.uiLabel = input.inputName.label;
		mirror.textMesh = Label("name", input.window);
		// OK sends SaveUserName for both kinds of name window.
		CageUI.Button("okButton", input.window, input, "SaveUserName");
		return input;
	}

	/// <summary>The cat select window with the icon template, the mix view and its check window.</summary>
	static CatSelectWindow CatSelect(Transform ui, CageManager cage)
	{
		CatSelectWindow select = Obj("CatSelect", ui, typeof(CatSelectWindow)).GetComponent<CatSelectWindow>();
		MessageWindow window = Window("window", select);
		select.catSelectWindow = window;
		select.titleLabel = Label("title", window);
		select.desLabel = Label("des", window);
		select.catDraggablePanel = Obj("panel", window, typeof(UIPanel)).GetComponent<UIPanel>();
		// Clips to 400 by 500 around the centre; the drag filter below is scaled to the same size.
		select.catDraggablePanel.baseClipRegion = new Vector4(0, 0, 400, 500);
		select.dragFillter = Obj("dragFillter", window);
		select.dragFillter.transform.localScale = new Vector3(400, 500, 1);

		CatIcon icon = Obj("catIconBase", select.catDraggablePanel, typeof(CatIcon)).GetComponent<CatIcon>();
		icon.transform.localPosition = new Vector3(0, 150, 0);
		icon.catSelectWindow = select;
		icon.catManager = IconCat("cat", icon);
		// The icon cat's sprite is widened to 200 and also serves as the icon sprite.
		icon.catManager.catSprite.width = 200;
		icon.iconSprite = icon.catManager.catSprite;
		icon.checkSprite = Sprite("check", icon, "check");
		icon.lockSprite = Sprite("lock", icon, "lock");
		icon.heartSprite = Sprite("heart", icon, "heart");
		icon.babySprite = Sprite("baby", icon, "baby");
		icon.nameLabel = Label("name", icon);
		select.catIconBase = icon;

		// These buttons switch between the normal and coupling views.
		select.babyButton = CageUI.Button("babyButton", window, select, "CloseNormalAndOpenCoupling").gameObject;
		select.babyBackButton = CageUI.Button("babyBackButton", window, select, "CloseCouplingAndOpenNormal").gameObject;
		select.couplingButton = CageUI.Button("couplingButton", window, select, "OpenCouplingDes").gameObject;
		select.couplingLabel = Label("label", select.couplingButton.transform);
		select.coupleInfo = Obj("coupleInfo", window);
		select.catLeftObject = Obj("catLeft", select.coupleInfo.transform);
		select.catLeftIcon = IconCat("cat", select.catLeftObject.transform);
		select.catLeftName = Label("name", select.catLeftObject.transform);
		select.catRightObject = Obj("catRight", select.coupleInfo.transform);
		select.catRightIcon = IconCat("cat", select.catRightObject.transform);
		select.catRightName = Label("name", select.catRightObject.transform);
		select.catOverBackButton = Obj("catOverBackButton", window);
		select.button = Obj("babyCapacityButton", select, typeof(BuyDiamondButton)).GetComponent<BuyDiamondButton>();
		select.button.onClickFlag = false;

		// These coupling texts go into the Cage menu window, so cage.menuWindow must exist before
		// CatSelect is called.
		select.menuCouplingTitle = Label("couplingTitle", cage.menuWindow);
		select.menuCouplingDes = Label("couplingDes", cage.menuWindow);
		select.menuCouplingUpperLimit = Label("babyCatNum", cage.menuWindow);

		CouplingCheckWindow check = Obj("CouplingCheck", ui, typeof(CouplingCheckWindow)).GetComponent<CouplingCheckWindow>();
		check.catSelectWindow = select;
		check.window = Window("window", check);
		check.textLabel = check.window.textLabel;
		check.catLeftIcon = IconCat("catLeft", check.window);
		check.catRightIcon = IconCat("catRight", check.window);
		check.okButton = CageUI.Button("okButton", check.window, check, "StartCoupling").gameObject;
		check.finishButton = CageUI.Button("finishButton", check.window, check, "FinishCoupling").gameObject;
		// Buying the shortening calls BuySuccessCoupling on the select window.
		BuyDiamondButton shortening = Obj("shorteningButton", check.window, typeof(BuyDiamondButton)).GetComponent<BuyDiamondButton>();
		shortening.itemType = BuyDiamondButton.ItemType.CouplingShortening;
		shortening.buySccessMethodList.Add(new CallMethod(select.gameObject, "BuySuccessCoupling"));
		check.shorteningButton = shortening.gameObject;
		check.babyObject = Obj("baby", check.window);
		check.babyIcon = IconCat("cat", check.babyObject.transform);
		// A third name window, for the baby: a cat name window with babyCatNameFlag also set.
		check.babyNameInputWindow = NameInput("babyNameInputWindow", ui, true);
		check.babyNameInputWindow.babyCatNameFlag = true;
		check.babyNameInputWindow.catHelpManager = cage.catHelpManager;
		select.couplingCheckWindow = check;
		return select;
	}

	/// <summary>
	/// Each entry must match an AccessoryCategory member, since it is parsed into one. It is also
	/// the argument sent with TabChange.
	/// </summary>
	static readonly string[] AccessoryTabs = { "Body", "Face", "Foot", "Tail" };

	/// <summary>The accessory window: a tab per part and ten slots.</summary>
	static MessageWindow Accessories(Transform ui, CageManager cage)
	{
		MessageWindow window = Window("accessoryWindow", ui);
		AccessoryWindow accessory = window.gameObject.AddComponent<AccessoryWindow>();
		accessory.capasity = Label("capasity", window);
		foreach (string tab in AccessoryTabs)
		{
			AccessoryTab t = CageUI.Button("tab" + tab, window, accessory, "TabChange", tab).gameObject.AddComponent<AccessoryTab>();
			t.sprite = t.gameObject.AddComponent<UISprite>();
			t.category = (AccessoryWindow.AccessoryCategory)Enum.Parse(typeof(AccessoryWindow.AccessoryCategory), tab);
			t.accessoryWindow = accessory;
		}
		// Slots are numbered 1 to 10 in buttonNum; each has an icon, a check mark and a lock that
		// holds a level label.
		for (int i = 1; i <= 10; i++)
		{
			AccessoryButton b = Obj("accessory" + i, window, typeof(AccessoryButton), typeof(BoxCollider)).GetComponent<AccessoryButton>();
			b.accessorywindow = accessory;
			b.cageManager = cage;
			b.buttonNum = i;
			b.accessory = Sprite("icon", b);
			b.mark = Sprite("mark", b, "check");
			b.lockobj = Obj("lock", b);
			b.label = Label("level", b.lockobj.transform);
		}
		return window;
	}

	/// <summary>The achievements list: the frame template the manager copies for each achievement, and the reward notice.</summary>
	static AchieveManager Achievements(Transform ui)
	{
		AchieveManager manager = Obj("AchieveManager", ui, typeof(AchieveManager)).GetComponent<AchieveManager>();
		manager.achieveWindow = Window("achieveWindow", manager);
		manager.getItemWindow = Window("getItemWindow", manager);
		manager.getItemSprite = Sprite("item", manager.getItemWindow);
		AchieveBase frame = Obj("achieveBase", manager.achieveWindow, typeof(AchieveBase)).GetComponent<AchieveBase>();
		frame.transform.localPosition = new Vector3(0, 300, 0);
		// The frame sprite, achieve_frame, goes on the frame object itself.
		frame.frameSprite = frame.gameObject.AddComponent<UISprite>();
		frame.frameSprite.spriteName = "achieve_frame";
		frame.itemSprite = Sprite("item", frame);
		frame.itemLabel = Label("itemNum", frame);
		frame.conditionLabel = Label("condition", frame);
		frame.conditionNumLabel = Label("conditionNum", frame);
		frame.clearLabel = Label("clear", frame, "CLEAR");
		frame.getButton = CageUI.Button("getButton", frame, frame, "GetItem").gameObject;
		frame.getButtonLabel = Label("label", frame.getButton.transform);
		manager.achieveBase = frame;
		return manager;
	}

	/// <summary>Builders for the Cage's widgets.</summary>
	internal static class CageUI
	{
		/// <summary>
		/// Adds one CallMethod to the target's GameObject, with an optional parameter. Callers
		/// append more entries to the same list when a tap should do more.
		/// </summary>
		public static TouchMessage Button(string name, Component parent, Component target, string method, string param = null)
		{
			TouchMessage t = Obj(name, parent, typeof(TouchMessage)).GetComponent<TouchMessage>();
			t.callMethodList.Add(new CallMethod(target.gameObject, method, param));
			return t;
		}
	}
}

// Mode select: the window that opens after 0.2 s with the stage button, and the way back to the title.
using UnityEngine;
using static SceneTable.SelectUI;

public static partial class SceneTable
{
	static Transform modeSelectUI;

	static void BuildModeSelect()
	{
		Transform ui = modeSelectUI = UI("ModeSelect");
		ModeSelectManager manager = Obj("ModeSelectManager", ui, typeof(ModeSelectManager)).GetComponent<ModeSelectManager>();
		manager.window = Window("window", ui, false);
		manager.defaultButtons = Obj("defaultButtons", manager.window);
		manager.loginButtons = Obj("loginButtons", manager.window);
		manager.stageButton = MakeSceneButton("stageButton", manager.defaultButtons.transform, "StageSelect000");
		TouchMessage back = MakeSceneButton("backButton", ui, "Title");
		Obj("AndroidBackButton", ui, typeof(AndroidBackButtonCustom)).GetComponent<AndroidBackButtonCustom>().button = back.gameObject;
		AddParts("ModeSelect", ui);
	}

	static void AfterModeSelect()
	{
		CloseWindows(modeSelectUI);
	}
}

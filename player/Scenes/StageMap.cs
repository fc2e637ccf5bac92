// The map of one world (StageMap1..4, loaded additively by stage select): the background, the 200
// stage icons of the world along a path (with their treasures and cats) and the map camera, which
// drags and pinches (TouchMove) and centres on the stage (StageMapManager).
using UnityEngine;
using static SceneTable.SelectUI;

public static partial class SceneTable
{
	const int MapStages = 200;
	const float MapStep = 110f;

	static void BuildStageMap(int n)
	{
		Transform root = Obj("StageMap" + n, null, typeof(UIRoot)).transform;
		float height = MapStages * MapStep + 600f;
		UISprite background = Sprite("background", root, "map_" + n);
		background.transform.localScale = new Vector3(720f, height, 1f);
		Transform stages = Obj("stages", root).transform;
		GameObject camera = Obj("MapCamera", root, typeof(Camera), typeof(StageMapManager), typeof(TouchMove));
		StageMapManager map = camera.GetComponent<StageMapManager>();
		TouchMove move = camera.GetComponent<TouchMove>();
		move.camera = camera.GetComponent<Camera>();
		move.background = background.gameObject;

		float[] path = { -120f, 0f, 120f, 0f };
		for (int i = 0; i < MapStages; i++)
		{
			StageIcon icon = Obj("stage" + (i + 1), stages, typeof(UISprite), typeof(BoxCollider), typeof(StageIcon)).GetComponent<StageIcon>();
			icon.GetComponent<UISprite>().spriteName = "stage_icon";
			icon.transform.localPosition = new Vector3(path[i % 4], -height / 2f + 300f + i * MapStep, 0f);
			icon.numLabel = Label("num", icon);
			for (int s = 0; s < 3; s++) icon.starList.Add(Sprite("star" + s, icon));
			icon.lockObject = Sprite("lock", icon, "lock").gameObject;
			icon.stageMapManager = map;
			int catNo = i == 0 ? 1 : i == 29 ? 2 : i == 59 ? 3 : 0;
			if (catNo > 0)
			{
				icon.treasureFlag = icon.catFlag = true;
				icon.treasureCategory = BuyDiamondWindow.Category.Cat;
				icon.treasureId = icon.catNo = catNo;
				icon.treasureNum = 1;
				icon.descriptionText = "Clear this stage and I'll come home with you!";
			}
			else if (i % 10 == 4)
			{
				icon.treasureFlag = true;
				icon.treasureCategory = BuyDiamondWindow.Category.StarBubble;
				icon.treasureId = 1;
				icon.treasureNum = 1;
			}
			map.stageIconList.Add(icon);
		}
	}
}

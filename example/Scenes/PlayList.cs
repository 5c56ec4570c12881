using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The song list: the camera with PlayListCamera, coins and word-set name, the level buttons,
	/// the block parent and scroll bar, the menu buttons, the full-version prompt (tag 0), the buy
	/// popup (closed; in front of the list so that it takes the clicks while open) and the two
	/// stage prefabs that the camera clones once per stage, 188 apart from y=230.
	/// </summary>
	static void Build_PlayList()
	{
		GameObject gObjCam = Camera("MainCamera", 0, 0, 0);
		gObjCam.AddComponent<XmlReader>();
		PlayListCamera playList = gObjCam.AddComponent<PlayListCamera>();

		Text("WordsetName", -150, 420, 1000);
		Text("MainCoin", 200, 420, 1000);
		Button("_BtLevelEasy", -200, 340, 1000, 180, 60);
		Button("_BtLevelNormal", 0, 340, 1000, 180, 60);
		Button("_BtLevelHard", 200, 340, 1000, 180, 60);
		Make("StageBlockParent", 0, 0, 1200);
		Button("_ScrollBt", 290, 260, 1100, 30, 80);
		MenuTabs();

		FullVersionPrompt("0");

		GameObject gObjPopup = Camera("Popup", 0, 0, 0);
		Popup popup = gObjPopup.AddComponent<Popup>();
		popup.m_matCy = Mat("m_matCy");
		popup.m_matOr = Mat("m_matOr");
		popup.m_matW = Mat("m_matW");
		Box(Make("PopupBack", 0, 0, 600, gObjPopup), 640, 960);
		Text("PopupTextTarget", 0, 100, 500, gObjPopup);
		Text("PopupTextPrice", 0, 40, 500, gObjPopup);
		Text("PopupTextMessage", 0, -20, 500, gObjPopup);
		Button("PopupBtYes", -120, -200, 500, 160, 80, gObjPopup);
		Button("PopupBtNo", 120, -200, 500, 160, 80, gObjPopup);
		gObjPopup.SetActiveRecursively(false);
		playList.m_gObjPopup = gObjPopup;

		GameObject gObjP = Stage("StageP");
		gObjP.AddComponent<StageP>();
		Make("StageP_effect", 0, 0, -5, gObjP);
		for (int i = 0; i < 5; i++)
			Make("PlayCount" + i, 60 + i * 40, -50, -10, gObjP);
		playList.m_gObjStageP_Prefab = Prefab(gObjP);

		GameObject gObjB = Stage("StageB");
		gObjB.AddComponent<StageB>();
		Button("_BtBuy", 190, 0, -10, 140, 80, gObjB).layer = 10;
		playList.m_gObjStageB_Prefab = Prefab(gObjB);
	}

	/// <summary>A stage block on layer 10 with its title, theme and coin texts.</summary>
	static GameObject Stage(string szName)
	{
		GameObject gObj = Make(szName, 0, 0, 0);
		gObj.layer = 10;
		Box(gObj, 560, 170);
		Text("Title", -120, 40, -10, gObj);
		Text("TitleSub", -120, 0, -10, gObj);
		Text("Coin", -120, -40, -10, gObj);
		return gObj;
	}
}

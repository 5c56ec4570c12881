using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The word sets: the camera with WordSetCamera, the list's frame (coins, set name, block
	/// parent, scroll bar, menu buttons), the full-version prompt (tag 1), the purchase popup
	/// (closed, with its own camera far away) and the block prefab that the camera clones once per
	/// set, 188 apart from y=230.
	/// </summary>
	static void Build_WordSettings()
	{
		GameObject gObjCam = Camera("MainCamera", 0, 0, 0);
		gObjCam.AddComponent<XmlReader>();
		WordSetCamera wordSet = gObjCam.AddComponent<WordSetCamera>();
		WordSetFrame();
		FullVersionPrompt("1");

		GameObject gObjPopup = Camera("Popup", 5000, 0, 0);
		Popup popup = gObjPopup.AddComponent<Popup>();
		popup.m_matCy = Mat("m_matCy");
		popup.m_matOr = Mat("m_matOr");
		popup.m_matW = Mat("m_matW");
		Text("PopupTextTarget", 5000, 100, 500, gObjPopup);
		Text("PopupTextPrice", 5000, 40, 500, gObjPopup);
		Text("PopupTextMessage", 5000, -20, 500, gObjPopup);
		Button("PopupBtYes", 4880, -300, 500, 160, 80, gObjPopup);
		Button("PopupBtNo", 5120, -300, 500, 160, 80, gObjPopup);
		gObjPopup.SetActiveRecursively(false);
		wordSet.m_gObjPopup = gObjPopup;

		GameObject gObjBlock = Make("WordSetBlock", 0, 0, 0);
		gObjBlock.AddComponent<WordSetBlock>();
		Box(gObjBlock, 560, 170);
		Text("Title", -120, 40, -10, gObjBlock);
		Text("TitleSub", -120, 0, -10, gObjBlock);
		Text("Coin", -120, -40, -10, gObjBlock);
		Button("_BtBuy", 190, 0, -10, 140, 80, gObjBlock).active = false;
		Button("_BtSelect", 190, 0, -10, 140, 80, gObjBlock);
		wordSet.m_gObjWordSetP_Prefab = Prefab(gObjBlock);
	}

	/// <summary>What the word sets and the coin shop share: coins, set name, block parent, scroll bar and the menu buttons.</summary>
	static void WordSetFrame()
	{
		Text("WordsetName", -150, 420, 1000);
		Text("MainCoin", 200, 420, 1000);
		Make("WordSetBlockParent", 0, 0, 1200);
		Button("_ScrollBt", 290, 260, 1100, 30, 80);
		MenuTabs();
	}
}

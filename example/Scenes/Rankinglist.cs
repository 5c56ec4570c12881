using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The stage list of the rankings: the camera with RankingListCamera, its XmlReader and the
	/// leaderboard plug-in, the title, coins, the list parent, the scroll button, the menu tabs, the
	/// full-version prompt (tag 2) and the row prefab (a "Title" text, a collider on layer 10) that
	/// the script clones per stage.
	/// </summary>
	static void Build_Rankinglist()
	{
		GameObject gObjCam = Camera("MainCamera", 0, 0, 0);
		gObjCam.AddComponent<XmlReader>();
		gObjCam.AddComponent<AppRankingSystem>();
		RankingListCamera list = gObjCam.AddComponent<RankingListCamera>();
		list.m_MatTextColorBr = Mat("text_br");

		Make("_BG_Title", 0, 430, 1100);
		Text("MainCoin", 220, 430, 1000);
		Make("RankinglistParent", 0, 0, 1200);
		Box(Make("_ScrollBt", 290, 260, 1000), 40, 80);
		MenuTabs();
		FullVersionPrompt("2");

		GameObject gObjRow = Make("RankingRow", 0, 0, 0);
		gObjRow.layer = 10;
		Box(gObjRow, 540, 170);
		Text("Title", 0, 30, 0, gObjRow);
		list.m_gObjRankinglist_Prefab = Prefab(gObjRow);
	}
}

using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// One stage's ranking: the camera with RankingListSubCamera, the title, user id and coins, the
	/// player's own rank and best score (ImgNumManagement info 11 and 10), the list parent, the
	/// scroll button, the back button, the menu tabs, and the row prefab with RankingSubBar (rank
	/// digit Num0, second rank digit Num1 for rank 10, UserId, medal cell _BG_st) and the digit
	/// prefab it clones for the score.
	/// </summary>
	static void Build_RankinglistSub()
	{
		GameObject gObjCam = Camera("MainCamera", 0, 0, 0);
		RankingListSubCamera sub = gObjCam.AddComponent<RankingListSubCamera>();
		sub.m_MatTextColorBr = Mat("text_br");
		sub.m_MatTextColorId = Mat("text_id");

		Make("_BG_Title", 0, 430, 1100);
		Text("MainTitle", 0, 360, 1000);
		GameObject gObjUserId = Text("MainUserId", -150, 300, 1000).gameObject;
		Text("MainCoin", 220, 430, 1000);
		Make("RankinglistParent", 0, 0, 1200);
		Box(Make("_ScrollBt", 290, 55, 1000), 40, 80);
		Button("_BtBack", -250, 360, 1000, 100, 60);
		MenuTabs();

		GameObject gObjDigit = Make("Digit", 0, 0, 0);
		gObjDigit.AddComponent<SetImageNum>().m_SimTex = Texes("num", 1);
		gObjDigit.tag = "0";

		Number("MyRankNum", 50, 300, gObjUserId, 11, gObjDigit);
		Number("MyScoreNum", 180, 300, gObjUserId, 10, gObjDigit);

		GameObject gObjRow = Make("Row", 0, 0, 0);
		RankingSubBar bar = gObjRow.AddComponent<RankingSubBar>();
		bar.m_gObjSetImgNum_Prefab = Prefab(gObjDigit);
		bar.m_MatTextColorId = Mat("text_id");
		for (int i = 0; i < 2; i++)
		{
			GameObject gObjNum = Make("Num" + i, -250, 0, 0, gObjRow);
			gObjNum.AddComponent<SetImageNum>().m_SimTex = Texes("num", 1);
			gObjNum.tag = "0";
		}
		// Off until rank 10 names and shows it: its SetImageNum reads its name as a digit.
		gObjRow.transform.FindChild("Num1").gameObject.active = false;
		Text("UserId", -100, 0, 0, gObjRow);
		Make("_BG_st", -250, 0, 1, gObjRow);
		sub.m_gObjRanSublist_Prefab = Prefab(gObjRow);
	}
}

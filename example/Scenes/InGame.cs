using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Playing a song. The game camera "MainCamera" (z 0) looks at the lanes at x -98, 0, 98: lane
	/// buttons BaseBt* (z 780, in front for the mouse and touch rays), lane colliders BaseCollider*
	/// (z 795) and falling blocks (z 800). A lane box (58 high) and a block box (40 high) overlap
	/// only while the block is within 49 of the judge line y -35.33 (the Good window); the block
	/// checker lies below, clear of both. UICam (z -2000) reaches the pause and result buttons at
	/// z -1500 within its 1000 ray. The show time board is at z 2000 with its camera at z 1500.
	/// </summary>
	static void Build_InGame()
	{
		GameObject gObjCam = Camera("MainCamera", 0, 0, 0);
		gObjCam.AddComponent<AudioSource>();
		gObjCam.AddComponent<XmlReader>();
		gObjCam.AddComponent<AppRankingSystem>();
		MainCamera main = gObjCam.AddComponent<MainCamera>();
		main.m_MatGameBG = Mat("game_bg");
		main.m_MatBlockBox = Mat("block_box");
		main.m_MatGameBase = Mat("game_base");
		main.m_matMainText = Mat("main_text");
		main.m_matMainTextSub = Mat("main_text_sub");
		main.m_SoundMusic = Clips("music", 4, 60);
		main.m_SoundBGM = new AudioClip[] { Clip("bgm_win", 5), Clip("bgm_lose", 5), Clip("bgm_showtime", 10) };
		main.m_texPauseStartCount = Texes("count", 3);
		main.m_gObjLefeBarPrefab = Prefab(Make("LifeBar", 0, 0, 0));
		main.m_gObjDestroyPrefab = Prefab(Effect("Ef_destroy"));
		main.m_gObjBtDownRePlayPrefab_iOS = Prefab(Effect("Ef_replay"));
		main.m_gObjBtDownOneShotPrefab_iOS = Prefab(Effect("Ef_oneshot"));
		GameObject gObjRePlay = Make("Ef_replay_high", 0, 0, 0);
		Effect("Ef_upring").transform.parent = gObjRePlay.transform;
		main.m_gObjBtDownRePlayPrefab = Prefab(gObjRePlay);
		GameObject gObjOneShot = Make("Ef_oneshot_high", 0, 0, 0);
		Effect("Ef_ring").transform.parent = gObjOneShot.transform;
		Effect("Ef_pillar").transform.parent = gObjOneShot.transform;
		main.m_gObjBtDownOneShotPrefab = Prefab(gObjOneShot);

		// Blocks: kinds 0 (tap) and 2 (bonus) judge on their own box, kind 1 (long) on TargetPlane.
		main.m_gObjTarget = Prefab(Block("Target", main.m_MatBlockBox));
		main.m_gObjTarget3 = Prefab(Block("Target3", main.m_MatBlockBox));
		GameObject gObjLong = Make("Target2", 0, 0, 800);
		gObjLong.AddComponent<Target>().m_matSharedMat = main.m_MatBlockBox;
		Box(Make("TargetPlane", 0, 0, 800, gObjLong), 80, 40).gameObject.tag = "1";
		Make("TargetHead", 0, 0, 800, gObjLong);
		main.m_gObjTarget2 = Prefab(gObjLong);

		Camera("UICam", 0, 0, -2000).AddComponent<SetCameraRate>();

		// The letter planes spell the word; on the web player (no low render) the lane planes use them too.
		GameObject gObjLetter = Prefab(Make("Letter", 0, 0, 0));
		Texture[] texLetters = Texes("letters", 5);
		string[] szLanes = { "Left", "Center", "Right" };
		for (int i = 0; i < 3; i++)
		{
			Box(Make("BaseBt" + szLanes[i], (i - 1) * 98, -35.33f, 780), 90, 58).gameObject.AddComponent<BaseBt>();
			GameObject gObjLane = Make("BaseCollider" + szLanes[i], (i - 1) * 98, -35.33f, 795);
			Box(gObjLane, 90, 58);
			gObjLane.AddComponent<BtCollider>().m_iThisIndex = i;
			GameObject gObjLaneText = Prefab(Text("LaneWord" + szLanes[i], 0, 0, 0).gameObject);
			for (int j = 0; j < 3; j++)
			{
				EnglishPlane lane = Make("EnglishPlaneBt" + szLanes[i] + j, (i - 1) * 98, 60, 700).AddComponent<EnglishPlane>();
				lane.m_gObjTextMesh = gObjLaneText;
				lane.m_gObjPlane = gObjLetter;
				lane.m_tex = texLetters;
				lane.m_bMove = true;
			}
		}
		Box(Make("BlockChecker", 0, -170, 800), 400, 100).gameObject.AddComponent<BlockChecker>();

		EnglishPlane word = Make("EnglishPlaneManager", 0, 330, 700).AddComponent<EnglishPlane>();
		word.m_gObjPlane = gObjLetter;
		word.m_tex = texLetters;
		word.m_fGab = 40;
		Text("MeanText", 0, 260, 700);
		Make("MainTextMesh", 0, 150, 700);
		Make("MainTextMeshSub", 0, 120, 700);
		Make("Dot", 0, 300, 700);
		Make("UI_MultipleBG", 200, 400, 700);
		Make("SidePlane_L", -250, 0, 850);
		Make("SidePlane_R", 250, 0, 850);
		Make("SidePlaneBG_L", -250, 0, 860);
		Make("SidePlaneBG_R", 250, 0, 860);
		Make("ef_sideneon", 0, 0, 860);
		Make("_ShowTimeMainImg", 0, 200, 690);
		Make("gauge_life", 0, 40, 777);
		Make("gauge_life2", 0, 40, 777);
		Make("_Equalizer", 0, -300, 900).AddComponent<RandomScale>();

		GameObject gObjDigit = Make("Digit", 0, 0, 0);
		gObjDigit.AddComponent<SetImageNum>().m_SimTex = Texes("digits", 3);
		Prefab(gObjDigit);
		GameObject gObjScore = Make("_Score", 0, 0, -1500);
		Number("ScoreNum", -250, 430, gObjScore, 0, gObjDigit);
		Number("LifeNum", -250, 390, gObjScore, 1, gObjDigit);
		Number("ComboNum", 0, 100, gObjScore, 2, gObjDigit).m_bUseActivefalse = true;
		Button("Bt_Pause", 270, 430, -1500, 60, 60);

		GameObject gObjPause = Make("_UI_Pause", 0, 0, -1500);
		Button("UI_BtResume", 0, 100, -1500, 200, 60, gObjPause);
		Button("UI_BtReStart", 0, 0, -1500, 200, 60, gObjPause);
		Button("UI_BtEndGame", 0, -100, -1500, 200, 60, gObjPause);
		Make("UI_PauseStartNumber", 0, 0, -1500, Make("_UI_PauseStart", 0, 0, -1500));

		GameObject gObjResult = Make("_Result", 0, 0, -1400);
		gObjResult.AddComponent<GameResult>();
		Text("Result_TitleSub", 0, 380, -1400, gObjResult);
		Text("Result_Title", 0, 330, -1400, gObjResult);
		Make("ResultGameLevelEasy", -150, 270, -1400, gObjResult);
		Make("ResultGameLevelNormal", 0, 270, -1400, gObjResult);
		Make("ResultGameLevelHard", 150, 270, -1400, gObjResult);
		Make("ResultWinOrLoss", 0, 200, -1400, gObjResult);
		int[] iResults = { 0, 3, 4, 5, 6, 7, 12, 9 };
		for (int i = 0; i < iResults.Length; i++)
			Number("ResultNum" + iResults[i], 100, 120 - i * 50, gObjResult, iResults[i], gObjDigit);
		Button("ResultBtPlayList", -120, -350, -1500, 200, 60, gObjResult);
		Button("ResultBtRetry", 120, -350, -1500, 200, 60, gObjResult);

		// Show time: started inactive; _TimeBar comes before _ShowTimeBG, which finds it when enabled.
		GameObject gObjShowTime = Make("_ShowTime", 0, 0, 2000);
		Make("_TimeBar", 0, 272, 1990, gObjShowTime);
		GameObject gObjBoard = Make("_ShowTimeBG", 0, 0, 2000, gObjShowTime);
		GameObject gObjBlock = Make("ShowTimeBlockPlane", 0, 0, 0);
		gObjBlock.tag = "ShowTimeBlock";
		gObjBlock.layer = 12;
		gObjBlock.transform.localScale = new Vector3(128, 128, 128);
		Box(gObjBlock, 60, 60);
		gObjBlock.AddComponent<ShowTimeBlock>();
		gObjBoard.AddComponent<ShowTimeManagement>().m_gObjBlockPrefab = Prefab(gObjBlock);
		ShowTimeCamera showCam = Camera("ShowTimeCam", 0, 0, 1500, gObjBoard).AddComponent<ShowTimeCamera>();
		showCam.m_gObjShowTimeEffect = Make("ShowTimeEffect", 0, 0, 0);
		showCam.m_gObjShowTimeEffect.AddComponent<Animation>();
		Prefab(showCam.m_gObjShowTimeEffect);
		showCam.m_AniTex = Texes("showtime_ani", 4);
		showCam.m_gObjScore = Make("ShowTimeScore", 0, 0, 1800);
		showCam.m_gObjScore.tag = "2";
		showCam.m_gObjScore.AddComponent<PrivateNumManager>().m_ImageNumberPrefab = gObjDigit;
		Prefab(showCam.m_gObjScore);
		gObjShowTime.SetActiveRecursively(false);
		main.m_gObjShowTime = gObjShowTime;
	}

	/// <summary>A particle effect placeholder.</summary>
	static GameObject Effect(string szName)
	{
		GameObject gObj = Make(szName, 0, 0, 0);
		gObj.AddComponent<ParticleEmitter>();
		return gObj;
	}

	static GameObject Block(string szName, Material mat)
	{
		GameObject gObj = Make(szName, 0, 0, 800);
		Box(gObj, 80, 40);
		gObj.AddComponent<Target>().m_matSharedMat = mat;
		return gObj;
	}

	/// <summary>A number of digit planes showing one of MainCamera's values; the tag picks the digit texture.</summary>
	static ImgNumManagement Number(string szName, float fX, float fY, GameObject gObjParent, int iInfo, GameObject gObjDigit)
	{
		GameObject gObj = Make(szName, fX, fY, gObjParent.transform.position.z, gObjParent);
		gObj.tag = iInfo == 2 ? "1" : "0";
		ImgNumManagement num = gObj.AddComponent<ImgNumManagement>();
		num.m_ImageNumberPrefab = gObjDigit;
		num.m_iInfoIndex = iInfo;
		num.m_fScale = 1;
		num.m_fGab = 20;
		num.m_iAlignment = 2;
		num.m_fViewTime = 1;
		return num;
	}
}

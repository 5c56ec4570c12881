/*
 * Builds the start menu's objects and hands them to GameStartCamera through its fields: the logo,
 * the button array, the option window and the guide. The buttons, option window and guide all
 * start inactive, so the fading logo is the only active part at first.
 */
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The start menu: the camera with GameStartCamera, the logo that fades out, the five menu
	/// buttons (shown once the logo is gone), the option window and the guide (both closed).
	/// </summary>
	static void Build_GameStart()
	{
		GameObject gObjCam = Camera("MainCamera", 0, 0, 0);
		gObjCam.AddComponent<AudioSource>();
		GameStartCamera menu = gObjCam.AddComponent<GameStartCamera>();

		// The logo's Alpha runs from alpha 1 down to 0, then takes the action named VisibleFalse.
		GameObject gObjLogo = Make("Logo", 0, 250, 900);
		Alpha alpha = gObjLogo.AddComponent<Alpha>();
		alpha.m_fDefaultShowTime = 1;
		alpha.m_fStartAlpha = 1;
		alpha.m_fEndAlpha = 0;
		alpha.m_fGabAlpha = 1;
		alpha.m_szNextAction = "VisibleFalse";
		menu.m_gObjLogo = gObjLogo;

		string[] szButtons = { "_BtPlay", "_BtOption", "_BtGuide", "_BtGetFullVersion", "_LiteVersionBadge" };
		menu.m_gObjBt = new GameObject[szButtons.Length];
		for (int i = 0; i < szButtons.Length; i++)
		{
			// The first four sit at x 0 and the badge at x 200; y = 150 - i * 100 gives 150, 50,
			// -50, -150 and -250.
			menu.m_gObjBt[i] = Button(szButtons[i], i < 4 ? 0 : 200, 150 - i * 100, 1000, 240, 80);
			menu.m_gObjBt[i].active = false;
		}

		GameObject gObjOption = Make("Option", 0, 0, 500);
		gObjOption.AddComponent<Option>().m_OptionSound = Clips("option_preview", 3);
		Box(Make("_BtSoundMusic", 158, 200, 500, gObjOption), 40, 40);
		Box(Make("_BtSoundEffect", 158, 100, 500, gObjOption), 40, 40);
		Box(Make("_BtSoundVoice", 158, 0, 500, gObjOption), 40, 40);
		Box(Make("_LanguageKor", -100, -100, 500, gObjOption), 160, 60);
		Box(Make("_LanguageEng", 100, -100, 500, gObjOption), 160, 60);
		Button("_BtDone", -100, -250, 500, 160, 60, gObjOption);
		Button("_BtCancel", 100, -250, 500, 160, 60, gObjOption);
		// Called after the children are added, this turns off the whole subtree, children
		// included.
		gObjOption.SetActiveRecursively(false);
		menu.m_gObjOptionWindow = gObjOption;

		GameObject gObjGuide = Make("Guide", 0, 0, 400);
		Guide guide = gObjGuide.AddComponent<Guide>();
		guide.m_TexGuideKor = Texes("guide_kor", 3);
		guide.m_TexGuideEng = Texes("guide_eng", 3);
		Make("InfoPlane", 0, 50, 410, gObjGuide);
		Button("_BtNext", 150, -350, 400, 160, 60, gObjGuide);
		Button("_BtSkip", -150, -350, 400, 160, 60, gObjGuide);
		gObjGuide.SetActiveRecursively(false);
		menu.m_gObjGuide = gObjGuide;
	}
}

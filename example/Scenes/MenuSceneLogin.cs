using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The sign-in scene: the login screen (shown) with the sign-up and find-ID screens (hidden),
	/// which open each other. They share one skin with the styles they ask for and a blank background.
	/// </summary>
	static void Build_MenuScene_Login()
	{
		GUISkin skin = new GUISkin();
		skin.name = "LoginSkin";
		foreach (string szStyle in new string[] { ProcAppBase.stLabelMessage, ProcAppBase.stLabelItemName, ProcAppBase.stLabelDesc })
			skin.m_dicStyle[szStyle] = new GUIStyle();
		Texture texBack = Tex("login_bg");

		ProcAppLogin login = Make("ProcAppLogin", 0, 0, 0).AddComponent<ProcAppLogin>();
		ProcAppJoin join = Make("ProcAppJoin", 0, 0, 0).AddComponent<ProcAppJoin>();
		ProcAppFindId findId = Make("ProcAppFindId", 0, 0, 0).AddComponent<ProcAppFindId>();
		ProcAppBase[] screens = { login, join, findId };
		foreach (ProcAppBase screen in screens)
		{
			screen.skin = skin;
			screen.backGround = texBack;
		}
		login.appJoin = join;
		login.appFindId = findId;
		join.appLogin = login;
		findId.appLogin = login;
		join.gameObject.active = false;
		findId.gameObject.active = false;
	}
}

using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The web login scene: WebContent, and the ServerClient object (inactive until WebContent turns
	/// it on) with the server message, the loading window and the sound player it keeps across levels.
	/// </summary>
	static void Build_WebLogin()
	{
		GameObject gObjServer = Make("ServerClient", 0, 0, 0);
		gObjServer.active = false;
		gObjServer.AddComponent<XmlReader>();
		gObjServer.AddComponent<AudioSource>();
		ServerClient server = gObjServer.AddComponent<ServerClient>();
		server.m_EffectSound = Clips("sfx", 15);
		server.m_EffectSound[7] = Clip("menu_bgm", 60);

		GameObject gObjInfo = Make("0", 0, 0, 100);
		gObjInfo.AddComponent<PopupInfo>();
		Text("PopupTextMessage0", 0, 20, 100, gObjInfo);
		Text("PopupTextMessage1", 0, -20, 100, gObjInfo);
		gObjInfo.SetActiveRecursively(false);
		server.m_gObjServerInfo = gObjInfo;

		GameObject gObjLoading = Make("Loading", 0, 0, 150);
		gObjLoading.AddComponent<Loading>();
		Make("LoadingBG", 0, 0, 150, gObjLoading);
		gObjLoading.SetActiveRecursively(false);
		server.m_gObjLoading = gObjLoading;

		GameObject gObjSound = Make("SoundPlayer", 0, 0, 0);
		gObjSound.AddComponent<AudioSource>();
		gObjSound.AddComponent<SoundPlayer>().m_SoundArray = Clips("menu_sfx", 4);
		server.m_gObjSoundPlayer = gObjSound;

		Make("WebContent", 0, 0, 0).AddComponent<WebContent>().m_scProc = server;
	}
}

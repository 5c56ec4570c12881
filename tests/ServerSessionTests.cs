using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>The game server session of ServerClient and WebContent, against the stand-in game server.</summary>
public class ServerSessionTests
{
	/// <summary>The web player's start, with the page sending the account to WebContent.</summary>
	internal static Host EnterFromPage(string szId, string szKey)
	{
		Host host = Run.Start(RuntimePlatform.WindowsWebPlayer);
		// Each page command passes one value to WebContent by SendMessage: the server address and
		// port, then the account; the wait lets the connection and the login finish.
		host.Do("page SetGameServer 127.0.0.1");
		host.Do("page SetGameServerPort " + Run.Services.GamePort);
		host.Do("page SetWebUserID " + szId);
		host.Do("page SetWebPasskey " + szKey);
		host.Do("wait 2");
		return host;
	}

	static void AssertServerMessage(int iIndex)
	{
		Assert.NotNull(GameObject.Find(iIndex.ToString()));
		Assert.Equal(GameInfo.g_szServerInfo[iIndex], Run.Text("PopupTextMessage0"));
	}

	[Fact]
	public void ALoginStartsTheSessionKeepingOnlyAccountLanguageAndVolumes()
	{
		Run.SignUpAndLogIn("session01");
		Host host = new Host(RuntimePlatform.WindowsPlayer);
		// These values are stored before Start, so the login's clearing of saved data can be seen:
		// SongScore0 drops to 0, while the language and the music volume survive.
		PlayerPrefs.SetInt("LanguageIndex", 1);
		PlayerPrefs.SetFloat("VolumeMusic", 0.5f);
		PlayerPrefs.SetInt("SongScore0", 900);
		host.Start();
		SignInTests.LogIn(host, "session01", "secret1", true);
		host.Do("wait 2");

		Assert.Equal("_GameStart", EngineHost.LoadedLevel);
		Assert.Equal(0, PlayerPrefs.GetInt("SongScore0"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("VolumeMusic"));
		Assert.Equal(1, PlayerPrefs.GetInt("LanguageIndex"));
		Assert.Equal("session01", PlayerPrefs.GetString("BLMemberUserID"));
		// the remembered password is kept as the hash the login sends, and a later run logs in with it
		string szSaved = PlayerPrefs.GetString("BLMemberPassword");
		Assert.Equal(ProcAppBase.MD5Hash("secret1"), szSaved);
		ServerClient server = GameObject.Find("ServerClient").GetComponent<ServerClient>();
		Assert.True(server.m_bServer);
		Assert.True(server.audio.isPlaying);
		Assert.Equal("menu_bgm", server.audio.clip.name);

		// A new host with the save-password flag and the stored hash: pressing Login sends it
		// straight on to the _WebLogin level.
		host = new Host(RuntimePlatform.WindowsPlayer);
		PlayerPrefs.SetInt("BLMemberSavePw", 1);
		PlayerPrefs.SetString("BLMemberUserID", "session01");
		PlayerPrefs.SetString("BLMemberPassword", szSaved);
		host.Start();
		host.Do("gui Login");
		host.Do("wait 0.1");
		Assert.Contains("loading level _WebLogin", EngineHost.Events);
	}

	[Fact]
	public void TheWebPageEntersTheSessionBySendMessage()
	{
		string szKey = Run.SignUpAndLogIn("session02");
		EnterFromPage("session02", szKey);

		Assert.Contains("page call SetAccount", EngineHost.Events);
		Assert.Equal("_GameStart", EngineHost.LoadedLevel);
	}

	[Fact]
	public void TheServerRefusesAWrongPasskeyAndASecondSessionOfOneId()
	{
		Run.ServerSession("session03");
		ServerClient first = GameObject.Find("ServerClient").GetComponent<ServerClient>();
		string szKey = GameInfo.g_szUserKey;

		// A wrong passkey brings up server message 4 and returns to _WebLogin; the right key,
		// while the first session is still open, brings up message 6.
		EnterFromPage("session03", "12345");
		AssertServerMessage(4);
		Assert.Equal("_WebLogin", EngineHost.LoadedLevel);

		EnterFromPage("session03", szKey);
		AssertServerMessage(6);
		Assert.Equal("_WebLogin", EngineHost.LoadedLevel);
		// The first session's ServerClient stays referenced until the checks above are done.
		GC.KeepAlive(first);
	}

	[Fact]
	public void TheHeartbeatFindsALostConnectionAndTheRunReturnsToTheLoginScene()
	{
		Run.SignUpAndLogIn("session04");
		Host host = SignInTests.Start();
		SignInTests.LogIn(host, "session04", "secret1", true);
		host.Do("wait 2");
		Assert.Equal("_GameStart", EngineHost.LoadedLevel);
		Run.StopServices();

		// nothing is sent during play but the heartbeat, every 30 s; it finds the server gone
		host.Do("wait 25");
		// At 25 s, before the first 30 s heartbeat, no message window named 1 has appeared yet.
		Assert.Null(GameObject.Find("1"));
		// Steps frame by frame, at most 2400 frames, until the heartbeat's failure shows message 1
		// while the scene is still _GameStart.
		for (int i = 0; i < 40 * 60 && GameObject.Find("1") == null; i++)
			host.Step();
		AssertServerMessage(1);
		Assert.Equal("_GameStart", EngineHost.LoadedLevel);

		host.Do("wait 1.6");
		// 1.6 s later the run has moved to the login scene, and none of the kept session objects
		// (ServerClient, PopupInfo, Loading, SoundPlayer) is left in it.
		Assert.Equal("_MenuScene Login", EngineHost.LoadedLevel);
		Assert.Empty(EngineHost.SceneComponents<ServerClient>());
		Assert.Empty(EngineHost.SceneComponents<PopupInfo>());
		Assert.Empty(EngineHost.SceneComponents<Loading>());
		Assert.Empty(EngineHost.SceneComponents<SoundPlayer>());
		// the login screen restores the saved account
		Assert.Contains(EngineHost.Drawn, r => r.m_szKind == "field" && r.m_szText == "session04");
		Assert.Contains(EngineHost.Drawn, r => r.m_szKind == "field" && r.m_szText == new string('*', 32));
		Assert.Contains(EngineHost.Drawn, r => r.m_szKind == "toggle on");
	}

	[Fact]
	public void BytesThatStartNoMessageAndAnUnknownCommandAreSkippedAndTheLoginAfterThemIsRead()
	{
		// Port 0 lets the system pick a free port; the test then plays the game server on it and
		// gives that port to GameInfo.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		try
		{
			Host host = new Host(RuntimePlatform.WindowsPlayer);
			GameInfo.g_szUserId = "session05";
			GameInfo.g_szUserKey = "1";
			GameInfo.g_szServerIp = "127.0.0.1";
			GameInfo.g_szPortNumber = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
			Application.LoadLevel("_WebLogin");
			host.Do("wait 0.5");
			using (TcpClient peer = listener.AcceptTcpClient())
			{
				NetworkStream stream = peer.GetStream();
				// Eight bytes that begin no message, which the game must skip over.
				stream.Write(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
				host.Do("wait 0.5");
				// both framed as the stand-in game server frames them, and read by the game at once
				StandInGameServer.SendFrame(stream, 99, new byte[] { 9, 9, 9, 9 });
				StandInGameServer.SendFrame(stream, 2, new byte[] { 0 });
				host.Do("wait 0.5");
				Assert.Equal("_GameStart", EngineHost.LoadedLevel);
			}
		}
		finally
		{
			listener.Stop();
		}
	}
}

/*
 * Runs the program's first scenes and its start menu on given platforms, and checks the loaded
 * level, the objects shown, recorded events and GameInfo texts. Run.Start and Run.ToMenu bring the
 * menu up. Timed waits and single Step calls then move the scene forward a known amount before
 * each check.
 */
using UnityEngine;
using Xunit;

/// <summary>The program starts: the first two scenes and the start menu, through the example's builders.</summary>
public class StartTests
{
	[Theory]
	[InlineData(RuntimePlatform.Android)]
	[InlineData(RuntimePlatform.WindowsEditor)]
	public void LocalStartGoesFromWebLoginToTheMenuWithStoredLanguageTexts(RuntimePlatform platform)
	{
		// Host is built directly, not through Run.Start, so that LanguageIndex can be stored
		// before Start reads it.
		Host host = new Host(platform);
		PlayerPrefs.SetInt("LanguageIndex", 1);
		host.Start();
		Assert.Equal("_WebLogin", EngineHost.LoadedLevel);
		// Half a second is enough to move from _WebLogin to _GameStart.
		host.Do("wait 0.5");

		ServerClient server = GameObject.Find("ServerClient").GetComponent<ServerClient>();
		Assert.False(server.m_bServer);
		Assert.Equal("_GameStart", EngineHost.LoadedLevel);
		// The English text is expected because LanguageIndex was set to 1 before start.
		Assert.Equal("The connection to the server was lost.", GameInfo.g_szServerInfo[1]);
		Assert.Equal(16, GameInfo.g_szServerInfo.Length);
	}

	[Fact]
	public void MenuButtonsShowOnceTheLogoHasFaded()
	{
		Host host = Run.Start(RuntimePlatform.Android);
		host.Do("wait 0.5");
		Assert.NotNull(GameObject.Find("Logo"));
		Assert.Null(GameObject.Find("_BtPlay"));

		// Together with the first wait this makes three seconds, by which time the logo is gone
		// and the buttons are up.
		host.Do("wait 2.5");
		Assert.Null(GameObject.Find("Logo"));
		Assert.NotNull(GameObject.Find("_BtPlay"));
		Assert.NotNull(GameObject.Find("_BtGetFullVersion"));
	}

	[Fact]
	public void PlayShowsTheLoadingWindowAndAsksForTheSongList()
	{
		Host host = Run.ToMenu();
		// Events are cleared so that only the sounds from this press are checked.
		EngineHost.Events.Clear();
		host.Do("down _BtPlay");
		// The press and release are split so that the state after one Step can be checked before
		// the level finishes loading.
		EngineHost.ReleaseMouse();
		host.Step();

		Assert.Contains("sound menu_sfx1 at 1", EngineHost.Events);
		Assert.Contains("sound menu_sfx3 at 1", EngineHost.Events);
		Assert.True(Application.isLoadingLevel);
		Assert.True(GameObject.Find("ServerClient").GetComponent<ServerClient>().GetLoadingWindowVisible());
		// The second Step completes the load.
		host.Step();
		Assert.Equal("_PlayList", EngineHost.LoadedLevel);
	}

	[Fact]
	public void OpenWindowsTakeTheClicksAndTheFullVersionButtonOpensTheStore()
	{
		Host host = Run.ToMenu();
		host.Do("click _BtOption");
		Assert.NotNull(GameObject.Find("Option"));
		// While Option is open, a click on Play must not load the song list.
		host.Do("click _BtPlay");
		Assert.Equal("_GameStart", EngineHost.LoadedLevel);
		Assert.DoesNotContain("loading level _PlayList", EngineHost.Events);

		// Cancel closes Option and Skip later closes Guide, so each following click reaches the
		// menu.
		host.Do("click _BtCancel");
		host.Do("click _BtGuide");
		Assert.NotNull(GameObject.Find("Guide"));
		host.Do("click _BtSkip");
		host.Do("click _BtGetFullVersion");
		Assert.Contains("open URL market://details?id=com.solrolin.RhythmVoca", EngineHost.Events);
	}

	[Fact]
	public void TheMenuHidesTheLoadingWindowAndServerMessageOnceLoaded()
	{
		Host host = Run.ToMenu();
		ServerClient server = GameObject.Find("ServerClient").GetComponent<ServerClient>();
		server.ShowServerInfo(1, true);
		server.ShowLoadingWindow(true);
		// The panel and loading window are both shown before the menu scene reloads, so the checks
		// prove that loading hides them.
		Application.LoadLevel("_GameStart");
		host.Do("wait 0.1");

		Assert.False(server.GetLoadingWindowVisible());
		Assert.False(server.m_gObjServerInfo.active);
	}
}

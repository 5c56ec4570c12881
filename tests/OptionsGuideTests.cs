/*
 * Drives the start menu's option window and guide through host clicks, drags and waits. The tests
 * read slider positions, the texture offsets of the language buttons, PlayerPrefs, GameInfo and
 * the recorded sound events. Done saves what was changed, Cancel discards it, and the guide pages
 * through one language's images and ignores clicks while the loading window shows.
 */
using UnityEngine;
using Xunit;

/// <summary>The option window and the guide on the start menu.</summary>
public class OptionsGuideTests
{
	static Vector2 Offset(string szName) { return GameObject.Find(szName).renderer.material.mainTextureOffset; }

	[Fact]
	public void OptionsOpenAtTheCurrentVolumesAndLanguage()
	{
		Host host = Run.ToMenu();
		GameInfo.g_fVolumeEffect = 0.5f;
		GameInfo.g_iLanguage = 1;
		host.Do("click _BtOption");
		// Opening and cancelling without changes plays no preview sound, so the window is reopened
		// clean for the checks below.
		Assert.DoesNotContain("sound option_preview", host.Do("click _BtCancel"));
		host.Do("click _BtOption");

		// Volume 1 puts a slider knob at x 158 and the effect volume of 0.5 puts it at x 0, so the
		// knob spans -158 to 158 for 0 to 1.
		Assert.Equal(158, GameObject.Find("_BtSoundMusic").transform.position.x, 2);
		Assert.Equal(0, GameObject.Find("_BtSoundEffect").transform.position.x, 2);
		// Language 1 is set, so English shows the offset (0, 0) and Korean (0.5, 0.5); clicking
		// Korean moves its offset to (0, 0.5).
		Assert.Equal(new Vector2(0, 0), Offset("_LanguageEng"));
		Assert.Equal(new Vector2(0.5f, 0.5f), Offset("_LanguageKor"));
		host.Do("click _LanguageKor");
		Assert.Equal(new Vector2(0, 0.5f), Offset("_LanguageKor"));
	}

	[Fact]
	public void DoneSavesLanguageAndVolumesReloadsTextsAndRestartsTheMusic()
	{
		Host host = Run.ToMenu();
		host.Do("click _BtOption");
		host.Do("down _BtSoundMusic");
		// A drag of -400 goes past the left end and is clamped, so releasing it saves a music
		// volume of 0 and plays the preview at 0.
		host.Do("move -400 0");
		EngineHost.Events.Clear();
		host.Do("up");
		Assert.Equal(0f, PlayerPrefs.GetFloat("VolumeMusic", 1));
		Assert.Contains("sound option_preview0 at 0", EngineHost.Events);

		host.Do("click _LanguageEng");
		host.Do("click _BtDone");
		Assert.Null(GameObject.Find("Option"));
		Assert.Equal(0f, GameInfo.g_fVolumeMusic);
		Assert.Equal(1, GameInfo.g_iLanguage);
		Assert.Equal(1, PlayerPrefs.GetInt("LanguageIndex"));
		Assert.Equal("The connection to the server was lost.", GameInfo.g_szServerInfo[1]);
		Assert.Contains("sound menu_bgm at 0", EngineHost.Events);
	}

	[Fact]
	public void SliderVolumeIsClampedAndCancelKeepsGameInfo()
	{
		Host host = Run.ToMenu();
		host.Do("click _BtOption");
		host.Do("down _BtSoundVoice");
		// From the full volume at x 158, a move of -158 ends at x 0, which is a volume of 0.5; the
		// next move of +400 is clamped to 1.
		host.Do("move -158 0");
		host.Do("up");
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("VolumeVoice"), 2);
		host.Do("down _BtSoundVoice");
		host.Do("move 400 0");
		host.Do("up");
		Assert.Equal(1f, PlayerPrefs.GetFloat("VolumeVoice"));

		host.Do("down _BtSoundMusic");
		host.Do("move -400 0");
		host.Do("up");
		host.Do("click _LanguageEng");
		// Cancel closes the window without copying the dragged music volume or the chosen English
		// into GameInfo, although the drag had already written VolumeVoice to PlayerPrefs.
		host.Do("click _BtCancel");
		Assert.Null(GameObject.Find("Option"));
		Assert.Equal(1f, GameInfo.g_fVolumeMusic);
		Assert.Equal(0, GameInfo.g_iLanguage);
	}

	[Fact]
	public void GuidePagesThroughTheLanguagesPagesAndCloses()
	{
		Host host = Run.ToMenu();
		GameInfo.g_iLanguage = 1;
		host.Do("click _BtGuide");
		// With language 1 the pages are the guide_eng images; after the second page, two more Next
		// clicks close the guide.
		Assert.Equal("guide_eng0", GameObject.Find("InfoPlane").renderer.material.mainTexture.name);
		host.Do("click _BtNext");
		Assert.Equal("guide_eng1", GameObject.Find("InfoPlane").renderer.material.mainTexture.name);
		host.Do("click _BtNext");
		host.Do("click _BtNext");
		Assert.Null(GameObject.Find("Guide"));

		GameInfo.g_iLanguage = 0;
		host.Do("click _BtGuide");
		Assert.Equal("guide_kor0", GameObject.Find("InfoPlane").renderer.material.mainTexture.name);
		host.Do("click _BtSkip");
		Assert.Null(GameObject.Find("Guide"));
	}

	[Fact]
	public void GuideIgnoresClicksWhileTheLoadingWindowShows()
	{
		Host host = Run.ToMenu();
		host.Do("click _BtGuide");
		ServerClient server = GameObject.Find("ServerClient").GetComponent<ServerClient>();
		// While the loading window shows, Skip is ignored and the guide stays; once it is hidden,
		// the same click closes it.
		server.ShowLoadingWindow(true);
		host.Do("click _BtSkip");
		Assert.NotNull(GameObject.Find("Guide"));
		server.ShowLoadingWindow(false);
		host.Do("click _BtSkip");
		Assert.Null(GameObject.Find("Guide"));
	}
}

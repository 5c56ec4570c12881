/*
 * Runs the game's XmlReader and GameInfo.InitDefaultValue directly on a fresh Android host. The
 * reader test walks tag by tag and ends on false. The second test calls InitDefaultValue twice to
 * show that the scene name and time scale are set on every call, while the stored defaults are
 * read only once.
 */
using UnityEngine;
using Xunit;

/// <summary>Rules of the game's own code that every screen rests on, run through the engine stand-in.</summary>
public class GameRulesTests
{
	[Fact]
	public void XmlReaderGivesTagsContentsAndClosingTagsThenFalse()
	{
		new Host(RuntimePlatform.Android);
		XmlReader xml = new GameObject("xml").AddComponent<XmlReader>();
		// The surrounding newline and spaces are trimmed, so " one,two,/ " reads back as
		// "one,two,/"; after the closing Word tag, Read returns false.
		xml.SetXmlfile("<Stage>\n one,two,/ </Stage><Word>cat</Word>");

		Assert.True(xml.Read());
		Assert.Equal("Stage", xml.GetTagName());
		Assert.True(xml.GetIsOpeningTag());
		Assert.Equal("one,two,/", xml.GetContentName());
		Assert.True(xml.Read());
		Assert.Equal("Stage", xml.GetTagName());
		Assert.False(xml.GetIsOpeningTag());
		Assert.True(xml.Read());
		Assert.Equal("cat", xml.GetContentName());
		Assert.True(xml.Read());
		Assert.False(xml.GetIsOpeningTag());
		Assert.False(xml.Read());
	}

	[Fact]
	public void InitDefaultValueSetsSceneEveryTimeAndDefaultsOnlyOnce()
	{
		new Host(RuntimePlatform.Android);
		PlayerPrefs.SetInt("LanguageIndex", 1);
		PlayerPrefs.SetFloat("VolumeMusic", 0.25f);
		PlayerPrefs.SetString("SongBuy0", "1");
		Time.timeScale = 0;

		GameInfo.InitDefaultValue("_PlayList");
		Assert.Equal("_PlayList", GameInfo.g_szSceneName);
		Assert.Equal(1, Time.timeScale);
		Assert.True(GameInfo.g_bLiteVersion);
		Assert.True(GameInfo.g_bLowRender);
		Assert.Equal("2", PlayerPrefs.GetString("SongBuy0"));
		Assert.Equal(1, GameInfo.g_iLanguage);
		Assert.Equal(0.25f, GameInfo.g_fVolumeMusic);
		Assert.Equal(1f, GameInfo.g_fVolumeVoice);

		// On the second call the language stays 1 and SongBuy0 stays "1", so the rewrite of "1" to
		// "2" and the reading of stored values happen only on the first call; the scene name and
		// the time scale are still reset.
		PlayerPrefs.SetInt("LanguageIndex", 0);
		PlayerPrefs.SetString("SongBuy0", "1");
		Time.timeScale = 0;
		GameInfo.InitDefaultValue("_InGame");
		Assert.Equal("_InGame", GameInfo.g_szSceneName);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, GameInfo.g_iLanguage);
		Assert.Equal("1", PlayerPrefs.GetString("SongBuy0"));
	}
}

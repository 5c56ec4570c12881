/*
 * Takes the lite build from the start menu into the song list, and checks which objects the list
 * creates, the state of its level buttons, and the GameInfo fields that starting a song fills in.
 * ToList presses Play and waits one second so the list is filled before any check.
 */
using UnityEngine;
using Xunit;

/// <summary>The song list (_PlayList): levels and starting a song in the lite version, through the example's builders.</summary>
public class SongListTests
{
	/// <summary>From the start menu into the list, waited until it is filled.</summary>
	static void ToList(Host host)
	{
		host.Do("click _BtPlay");
		host.Do("wait 1");
	}

	[Fact]
	public void AClickOnABoughtStageStartsItsSongAtTheChosenLevel()
	{
		Host host = Run.ToMenu();
		ToList(host);
		// The stage object 1, and the buy button are expected to be absent.
		Assert.Null(Host.FindObject("1,"));
		Assert.Null(GameObject.Find("_BtBuy"));
		Assert.Equal("기초 단어 1 - 100", Run.Text("TitleSub"));

		host.Do("click _BtLevelHard");
		// Hard is chosen before the stage, which is why the expected level is 2 and the return
		// coin is 30.
		host.Do("click 0,");

		Assert.Contains("loading level _InGame", EngineHost.Events);
		Assert.Equal(0, GameInfo.g_iMusicIndex);
		Assert.Equal(2, GameInfo.g_iGameLevel);
		Assert.Equal("Morning Beat", GameInfo.g_szTitle);
		Assert.Equal(30, GameInfo.g_iReturnCoin);
		Assert.Equal("기초 단어", GameInfo.g_szWordsetName);
	}

	[Fact]
	public void TheLevelButtonsLightTheLevelAndShowItsReturnCoinsAndPlayCounts()
	{
		Host host = Run.ToMenu();
		// The count is stored before the list is built, so the list reads it when it fills.
		PlayerPrefs.SetInt("PlayCountHard0", 3);
		ToList(host);
		// A tag of "1" marks the lit level button and "0" marks an unlit one.
		Assert.Equal("1", GameObject.Find("_BtLevelEasy").tag);
		Assert.Equal("10", Run.Text("Coin"));
		Assert.Null(GameObject.Find("PlayCount0"));

		host.Do("click _BtLevelHard");

		Assert.Equal("0", GameObject.Find("_BtLevelEasy").tag);
		Assert.Equal("1", GameObject.Find("_BtLevelHard").tag);
		Assert.Equal("30", Run.Text("Coin"));
		Assert.Equal(new Vector2(0.5f, 0f), GameObject.Find("PlayCount2").renderer.material.mainTextureOffset);
		Assert.Equal(new Vector2(0f, 0f), GameObject.Find("PlayCount3").renderer.material.mainTextureOffset);
	}
}

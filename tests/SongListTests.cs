using UnityEngine;
using Xunit;

/// <summary>The song list (_PlayList): levels, starting a song, buying a song, through the example's builders.</summary>
public class SongListTests
{
	/// <summary>From the start menu into the list, waited until it is filled.</summary>
	static void ToList(Host host)
	{
		host.Do("click _BtPlay");
		host.Do("wait 1");
	}

	/// <summary>The local full version with these coins, at the list.</summary>
	static Host FullVersionList(int iCoin)
	{
		Host host = Run.ToMenu();
		GameInfo.g_bLiteVersion = false;
		PlayerPrefs.SetInt("FirstPlay", 1);
		PlayerPrefs.SetInt("UserCurCoin", iCoin);
		ToList(host);
		return host;
	}

	static bool Bought(string szIndex)
	{
		return Host.FindObject(szIndex + ",").GetComponent<StageP>() != null;
	}

	[Fact]
	public void AClickOnABoughtStageStartsItsSongAtTheChosenLevel()
	{
		Host host = Run.ToMenu();
		ToList(host);
		Assert.Null(Host.FindObject("1,"));
		Assert.Equal("기초 단어 1 - 100", Run.Text("TitleSub"));

		host.Do("click _BtLevelHard");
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
		PlayerPrefs.SetInt("PlayCountHard0", 3);
		ToList(host);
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

	[Fact]
	public void ALocalPurchaseSpendsTheCoinsOrShowsTheyAreShort()
	{
		Host host = FullVersionList(400);
		host.Do("click _BtBuy");
		Assert.Equal("Blue Wave", Run.Text("PopupTextTarget"));
		Assert.Equal("300", Run.Text("PopupTextPrice"));
		Assert.Equal(GameInfo.g_szServerInfo[7], Run.Text("PopupTextMessage"));

		host.Do("click PopupBtYes");
		Assert.Null(GameObject.Find("Popup"));
		Assert.True(Bought("1"));
		Assert.Equal("100", Run.Text("MainCoin"));
		Assert.Equal("1", PlayerPrefs.GetString("SongBuy1"));
		Assert.Equal(100, PlayerPrefs.GetInt("UserCurCoin"));

		host.Do("click _BtBuy");
		host.Do("click PopupBtNo");
		Assert.Null(GameObject.Find("Popup"));
		Assert.Null(GameObject.Find("11"));

		host.Do("click _BtBuy");
		host.Do("click PopupBtYes");
		Assert.Null(GameObject.Find("Popup"));
		Assert.NotNull(GameObject.Find("11"));
		Assert.False(Bought("2"));
		Assert.Equal("100", Run.Text("MainCoin"));
	}

	[Fact]
	public void APurchaseThroughTheGameServerIsKeptByIt()
	{
		Host host = Run.ServerSession("songbuyer1");
		GameInfo.g_bLiteVersion = false;
		GameObject.Find("ServerClient").GetComponent<ServerClient>().SendCurUserData(0, 0, 400, 0);
		ToList(host);
		Assert.Equal("400", Run.Text("MainCoin"));

		host.Do("click _BtBuy");
		host.Do("click PopupBtYes");
		host.Do("wait 0.5");
		Assert.Null(GameObject.Find("Popup"));
		Assert.True(Bought("1"));
		Assert.Equal("100", Run.Text("MainCoin"));

		host.Do("click _BtMainMenu");
		host.Do("wait 3");
		ToList(host);
		Assert.True(Bought("1"));
		Assert.Equal("100", Run.Text("MainCoin"));
	}
}

using UnityEngine;
using Xunit;

/// <summary>The word sets (_WordSettings), entered from the song list through the example's builders.</summary>
public class WordSetTests
{
	/// <summary>
	/// At the word sets from the song list (whose first visit is the first local run): the full
	/// version set by the test behind the lite check, coins stored and the second set stored as
	/// not bought before entering.
	/// </summary>
	static Host ToWordSets(bool bFull, int iCoins = 0, bool bSecondForSale = false)
	{
		Host host = Run.ToMenu();
		if (bFull)
			GameInfo.g_bLiteVersion = false;
		host.Do("click _BtPlay");
		host.Do("wait 1");
		PlayerPrefs.SetInt("UserCurCoin", iCoins);
		if (bSecondForSale)
			PlayerPrefs.SetString("WordsetBuy1", "0");
		host.Do("click _BtWordSettings");
		host.Do("wait 1");
		Assert.Equal("_WordSettings", EngineHost.LoadedLevel);
		return host;
	}

	static string States()
	{
		return string.Join(",", EngineHost.SceneComponents<WordSetBlock>().ConvertAll(block => block.tag));
	}

	[Theory]
	[InlineData(false, "2")]
	[InlineData(true, "2,1,1")]
	public void TheFirstRunSelectsTheFirstSetAndLeavesTheOthersSelectable(bool bFull, string szStates)
	{
		ToWordSets(bFull);

		Assert.Equal(szStates, States());
		Assert.Equal("2", PlayerPrefs.GetString("WordsetBuy0"));
		Assert.Equal("기초 단어", Run.Text("WordsetName"));
		Assert.Equal("0", Run.Text("MainCoin"));
		Assert.Null(GameObject.Find("_BtBuy"));
	}

	[Fact]
	public void ChoosingASetSelectsItAloneAndSavesTheChoice()
	{
		Host host = ToWordSets(true);
		Vector3 vScreen;
		Assert.True(Host.ScreenPointOf(EngineHost.SceneComponents<WordSetBlock>()[2].transform.FindChild("_BtSelect").gameObject, out vScreen));
		EngineHost.SetMouse(vScreen);
		EngineHost.PressMouse();
		host.Step();
		EngineHost.ReleaseMouse();
		host.Do("wait 0.1");

		Assert.Equal("1,1,2", States());
		Assert.Equal(2, GameInfo.g_iWordIndex);
		Assert.Equal(2, PlayerPrefs.GetInt("WordSetIndex"));
		Assert.Equal("1", PlayerPrefs.GetString("WordsetBuy0"));
		Assert.Equal("2", PlayerPrefs.GetString("WordsetBuy2"));
		Assert.Equal("학교 단어", Run.Text("WordsetName"));
	}

	[Fact]
	public void BuyingASetSpendsItsPriceAndSelectsIt()
	{
		Host host = ToWordSets(true, 500, true);
		Assert.Equal("2,0,1", States());
		host.Do("click _BtBuy");
		Assert.Equal("여행 단어", Run.Text("PopupTextTarget"));
		Assert.Equal("200", Run.Text("PopupTextPrice"));

		host.Do("click PopupBtYes");
		host.Do("wait 0.1");
		Assert.Null(GameObject.Find("Popup"));
		Assert.Equal("1,2,1", States());
		Assert.Equal("300", Run.Text("MainCoin"));
		Assert.Equal(300, PlayerPrefs.GetInt("UserCurCoin"));
		Assert.Equal("2", PlayerPrefs.GetString("WordsetBuy1"));
		Assert.Equal("여행 단어", Run.Text("WordsetName"));
	}

	[Fact]
	public void WithoutEnoughCoinsThePopupClosesAndMessage14Shows()
	{
		Host host = ToWordSets(true, 100, true);
		host.Do("click _BtBuy");
		host.Do("click PopupBtYes");

		Assert.Null(GameObject.Find("Popup"));
		Assert.Equal(GameInfo.g_szServerInfo[14], Run.Text("PopupTextMessage0"));
		Assert.Equal("2,0,1", States());
		Assert.Equal("100", Run.Text("MainCoin"));
		Assert.Equal(100, PlayerPrefs.GetInt("UserCurCoin"));
	}
}

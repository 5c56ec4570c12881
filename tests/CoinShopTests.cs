using UnityEngine;
using Xunit;

/// <summary>The coin shop (_RubyShop), entered from the word sets, and the store stand-in's answers.</summary>
public class CoinShopTests
{
	/// <summary>At the shop through the song list and the word sets, with coins stored before.</summary>
	static Host ToShop(int iCoins)
	{
		Host host = Run.ToMenu();
		host.Do("click _BtPlay");
		host.Do("wait 1");
		PlayerPrefs.SetInt("UserCurCoin", iCoins);
		host.Do("click _BtWordSettings");
		host.Do("wait 1");
		host.Do("click _BtRubyShop");
		host.Do("wait 1");
		Assert.Equal("_RubyShop", EngineHost.LoadedLevel);
		return host;
	}

	[Fact]
	public void TheShopListsThreePacksWithTheCoinsAndSetName()
	{
		ToShop(50);
		string[] szPrices = { "$ 0.99", "$ 2.99", "$ 4.99" };
		string[] szCoins = { "100", "350", "600" };
		for (int i = 0; i < 3; i++)
		{
			Transform pack = GameObject.Find("_BtRubyBuy" + i).transform.parent;
			Assert.Equal(szPrices[i], pack.FindChild("Price").GetComponent<TextMesh>().text);
			Assert.Equal(szCoins[i], pack.FindChild("Get").GetComponent<TextMesh>().text);
		}
		Assert.Equal("50", Run.Text("MainCoin"));
		Assert.Equal("기초 단어", Run.Text("WordsetName"));
	}

	[Fact]
	public void AnUnpaidPurchaseShowsMessage13UntilTheStoreAnswersAndLeavesTheCoins()
	{
		Host host = ToShop(50);
		host.Do("click _BtRubyBuy1");
		Assert.Equal(GameInfo.g_szServerInfo[13], Run.Text("PopupTextMessage0"));

		// Once the wait is over, the message window named 13 is gone, and the unpaid purchase has
		// changed neither the shown coins nor the saved ones.
		host.Do("wait 1.5");
		Assert.Null(GameObject.Find("13"));
		Assert.Equal("50", Run.Text("MainCoin"));
		Assert.Equal(50, PlayerPrefs.GetInt("UserCurCoin"));
	}

	[Fact]
	public void APaidPurchaseAddsTheSecondPacksCoinsAndSavesThem()
	{
		Host host = ToShop(50);
		AppBillingSystem.s_bPay = true;
		host.Do("click _BtRubyBuy1");
		host.Do("wait 1.5");

		Assert.Null(GameObject.Find("13"));
		// The 50 stored coins plus the 350 of pack 1 give 400, both on screen and in PlayerPrefs.
		Assert.Equal("400", Run.Text("MainCoin"));
		Assert.Equal(400, PlayerPrefs.GetInt("UserCurCoin"));
	}

	[Fact]
	public void TheShopsMenuGoesBackToTheWordSets()
	{
		Host host = ToShop(0);
		host.Do("click _BtWordSettings");
		host.Do("wait 0.5");
		Assert.Equal("_WordSettings", EngineHost.LoadedLevel);
	}
}

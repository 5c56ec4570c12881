using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The rankings: the stage list, a stage's leaderboard asked locally or of the game server, and its screen.</summary>
public class RankingTests
{
	/// <summary>From the start menu through the song list to the stage list of the rankings.</summary>
	static void ToRankings(Host host)
	{
		host.Do("click _BtPlay");
		host.Do("wait 1");
		host.Do("click _BtRanking");
		host.Do("wait 0.5");
		Assert.Equal("_Rankinglist", EngineHost.LoadedLevel);
	}

	static List<string> Titles()
	{
		List<string> list = new List<string>();
		foreach (TextMesh text in EngineHost.SceneComponents<TextMesh>())
			if (text.name == "Title" && text.transform.parent.parent.name == "RankinglistParent")
				list.Add(text.text);
		return list;
	}

	/// <summary>Per row of the stage's ranking: rank, user id and score as the row's digit planes show them.</summary>
	static List<string> Rows()
	{
		List<string> list = new List<string>();
		foreach (RankingSubBar bar in EngineHost.SceneComponents<RankingSubBar>())
			list.Add(Digits(bar, false) + " " + bar.transform.FindChild("UserId").GetComponent<TextMesh>().text + " " + Digits(bar, true));
		return list;
	}

	/// <summary>The active digit planes of the score (layer 10) or of the rank, left to right.</summary>
	static string Digits(RankingSubBar bar, bool bScore)
	{
		List<Transform> listDigit = new List<Transform>();
		foreach (SetImageNum num in bar.GetComponentsInChildren<SetImageNum>())
			if (num.gameObject.active && (num.gameObject.layer == 10) == bScore)
				listDigit.Add(num.transform);
		listDigit.Sort((a, b) => a.position.x.CompareTo(b.position.x));
		string szDigits = string.Empty;
		foreach (Transform t in listDigit)
			szDigits += t.name;
		return szDigits;
	}

	[Fact]
	public void TheListShowsOnlyTheFirstStageInTheLiteVersionAndTheCoins()
	{
		Host host = new Host(RuntimePlatform.Android);
		PlayerPrefs.SetInt("FirstPlay", 1);
		PlayerPrefs.SetInt("UserCurCoin", 120);
		host.Start();
		host.Do("wait 3");
		ToRankings(host);

		Assert.Equal(new[] { "Morning Beat" }, Titles());
		Assert.NotNull(GameObject.Find("_BtGetFullVersion"));
		Assert.Equal("120", Run.Text("MainCoin"));
	}

	[Fact]
	public void ALocalRankingShowsTheScoreAWonSongPostedToTheLeaderboard()
	{
		Host host = Run.ToMenu();
		ToRankings(host);
		host.Do("click 0");
		host.Do("wait 0.5");
		Assert.Equal("_RankinglistSub", EngineHost.LoadedLevel);
		Assert.Empty(Rows());
		// the scroll button dragged from the top to the bottom of its track shows the whole list
		host.Do("down _ScrollBt");
		host.Do("move 0 -600");
		host.Do("wait 0.5");
		host.Do("up");
		Assert.Equal(787f, GameObject.Find("RankinglistParent").transform.position.y, 2);
		host.Do("click _BtBack");
		host.Do("wait 0.5");
		Assert.Equal("_Rankinglist", EngineHost.LoadedLevel);

		// Song 0 from the song list, its lanes touched in turn until the result shows.
		host.Do("click _BtPlayList");
		host.Do("wait 1");
		host.Do("click 0");
		host.Do("wait 4");
		for (int i = 0; i < 3000 && GameObject.Find("ResultBtPlayList") == null; i++)
		{
			host.Do("touch " + new[] { "BaseBtLeft", "BaseBtCenter", "BaseBtRight" }[i % 3]);
			host.Do("lift");
		}
		int iScore = GameObject.Find("MainCamera").GetComponent<MainCamera>().g_iScore;
		Assert.True(iScore > 0);
		host.Do("click ResultBtPlayList");
		host.Do("wait 1");
		host.Do("click _BtRanking");
		host.Do("wait 0.5");
		host.Do("click 0");
		host.Do("wait 0.5");

		Assert.Equal("_RankinglistSub", EngineHost.LoadedLevel);
		Assert.Equal("Morning Beat", Run.Text("MainTitle"));
		Assert.Equal("Player", Run.Text("MainUserId"));
		Assert.Equal(new[] { "1 Player " + iScore }, Rows());
		Assert.Contains("digits 1: 1|digits " + iScore + ": " + iScore, string.Join("|", host.Screenshot()));
		host.Do("click _BtMainMenu");
		host.Do("wait 0.5");
		Assert.Equal("_GameStart", EngineHost.LoadedLevel);
	}

	[Fact]
	public void WithNoAnswerInTenSecondsTheRequestStopsAndMessage14Shows()
	{
		Host host = Run.ToMenu();
		ToRankings(host);
		// The leaderboard service does not answer.
		AppRankingSystem rank = GameObject.Find("MainCamera").GetComponent<AppRankingSystem>();
		rank.enabled = false;
		host.Do("click 0");
		// a failed request brings no list: nothing loads, and the notice still comes
		GameObject.Find("MainCamera").GetComponent<RankingListCamera>().OnRankingList(true, 0, new int[0], new string[0], new string[0], new int[0], new string[0], new float[0]);
		host.Do("wait 9.8");
		Assert.Null(GameObject.Find("14"));

		host.Do("wait 0.3");
		Assert.Equal(GameInfo.g_szServerInfo[14], Run.Text("PopupTextMessage0"));
		Assert.Equal(GameInfo.g_szServerInfo[15], Run.Text("PopupTextMessage1"));
		rank.enabled = true;
		host.Do("wait 0.5");
		Assert.Equal("_Rankinglist", EngineHost.LoadedLevel);
	}

	[Fact]
	public void TheServerRankingListsEveryonesBestScoreFirstWithMedals()
	{
		Host host = Run.ServerSession("rankfirst");
		GameObject.Find("ServerClient").GetComponent<ServerClient>().RequestUpdateSongData(0, 9500000, 1, 0, 0, 10);
		host.Do("wait 0.3");
		host = Run.ServerSession("ranksecond");
		ToRankings(host);
		// sent before the ranking request on the same connection, so answered first
		GameObject.Find("ServerClient").GetComponent<ServerClient>().RequestUpdateSongData(0, 9400000, 1, 0, 0, 10);
		host.Do("click 0");
		for (int i = 0; i < 600 && EngineHost.LoadedLevel != "_RankinglistSub"; i++)
			host.Step();
		host.Do("wait 0.5");

		Assert.Equal("_RankinglistSub", EngineHost.LoadedLevel);
		Assert.Equal("ranksecond", Run.Text("MainUserId"));
		Assert.Equal(2, GameInfo.g_iMyRanking);
		Assert.Equal(9400000, GameInfo.g_iRankMyHighScore);
		List<string> listRow = Rows();
		Assert.Equal(new[] { "1 rankfirst 9500000", "2 ranksecond 9400000" }, listRow.GetRange(0, 2));
		List<RankingSubBar> listBar = EngineHost.SceneComponents<RankingSubBar>();
		Assert.Equal(new Vector2(0f, 0.5f), listBar[0].transform.FindChild("_BG_st").renderer.material.mainTextureOffset);
		Assert.Equal(new Vector2(0.5f, 0.5f), listBar[1].transform.FindChild("_BG_st").renderer.material.mainTextureOffset);
	}
}

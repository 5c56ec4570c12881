using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Playing a song in the _InGame scene: judgement, words, show time, results and pause.</summary>
public class PlayTests
{
	// The easy charts (Test, MusicInfo0_0): each block's start time and lane. A block falls from y 565
	// at 300 a second, so it meets the judge line 2 s after its start time; block 8 is the long one.
	static readonly float[] s_fStart = { 0.5f, 1, 1.5f, 2, 2.5f, 3, 3.5f, 4, 4.5f, 5.5f, 6, 6.5f, 7, 7.5f, 8, 8.5f };
	static readonly int[] s_iLane = { 0, 1, 2, 1, 0, 2, 1, 0, 1, 2, 0, 1, 2, 0, 1, 2 };
	static readonly string[] s_szKey = { "LeftArrow", "DownArrow", "RightArrow" };
	static readonly string[] s_szLane = { "Left", "Center", "Right" };

	static float s_fMusicStart;

	/// <summary>Song 0 at this level and word set 0, as the song list sets it, then waits out the countdown.</summary>
	static MainCamera StartSong(Host host, int iLevel)
	{
		GameInfo.g_iMusicIndex = 0;
		GameInfo.g_iGameLevel = iLevel;
		GameInfo.g_iWordIndex = 0;
		GameInfo.g_szTitle = "Morning Beat";
		GameInfo.g_szWordsetName = "Basic Words";
		GameInfo.g_iReturnCoin = 10 * (iLevel + 1);
		if (EngineHost.LoadedLevel != "_InGame")
			Application.LoadLevel("_InGame");
		host.Step();
		return WaitForMusic(host);
	}

	/// <summary>Song 0 at level 0 asked of the game server, as the song list asks it, then waits out the countdown.</summary>
	static MainCamera StartServerSong(Host host)
	{
		GameInfo.g_iGameLevel = 0;
		GameInfo.g_szTitle = "Morning Beat";
		GameInfo.g_szWordsetName = "Basic Words";
		GameInfo.g_iReturnCoin = 10;
		GameObject.Find("ServerClient").GetComponent<ServerClient>().RequestUserData("_InGame");
		return WaitForMusic(host);
	}

	static MainCamera WaitForMusic(Host host)
	{
		while (EngineHost.LoadedLevel != "_InGame")
			host.Step();
		MainCamera main = GameObject.Find("MainCamera").GetComponent<MainCamera>();
		while (main.GetSoundPlayTime() == 0)
			host.Step();
		s_fMusicStart = Time.time;
		return main;
	}

	/// <summary>Waits until this many seconds after the music began.</summary>
	static void WaitUntil(Host host, float fTime)
	{
		host.Wait(fTime - (Time.time - s_fMusicStart));
	}

	/// <summary>Issues a press of block i's lane two frames before it meets the judge line.</summary>
	static void WaitForBlock(Host host, int i)
	{
		WaitUntil(host, s_fStart[i] + 2 - 2 / 60f);
	}

	static void WaitForResult(Host host, MainCamera main)
	{
		while (!main.m_bGameResult)
			host.Step();
		host.Step();
	}

	[Fact]
	public void EditorSongClearedWithTimedKeysSpellsWordsShowsTheResultAndSavesIt()
	{
		Host host = Run.ToMenu(RuntimePlatform.WindowsEditor);
		MainCamera main = StartSong(host, 0);
		string szWord = null;
		foreach (TextMesh text in EngineHost.SceneComponents<TextMesh>())
			if (text.name.StartsWith("LaneWordLeft"))
				szWord = text.text;
		host.Do("wait 1");
		Assert.Equal(2, EngineHost.Events.FindAll(e => e == "sound " + szWord + " at 1").Count);
		Assert.NotEqual(string.Empty, Run.Text("MeanText"));

		// The first two blocks pass unhit: 2 life each at level 0, and no combo.
		for (int i = 2; i < s_fStart.Length; i++)
		{
			WaitForBlock(host, i);
			if (i == 8)
			{
				host.Do("hold DownArrow");
				host.Do("wait 0.3");
				host.Do("release DownArrow");
			}
			else
				host.Do("key " + s_szKey[s_iLane[i]]);
			// the combo number, hidden since its view time ran out, shows the new combo
			if (i == 2)
				Assert.Contains(EngineHost.SceneComponents<ImgNumManagement>().Find(n => n.m_iInfoIndex == 2).GetComponentsInChildren<SetImageNum>(), d => d.gameObject.active && d.name == "1");
			if (i == 1 + szWord.Length)
			{
				Assert.Equal(96 + 3, main.g_iLife);
				Assert.Equal(szWord, Run.Text("LaneWord" + s_szLane[s_iLane[i]] + "(Clone)"));
			}
		}
		// Each try of the word plays its voice twice: the wave and its two retries.
		Assert.Equal(6, EngineHost.Events.FindAll(e => e == "sound " + szWord + " at 1").Count);
		Assert.Equal(14, main.g_iPerfect);
		Assert.Equal(2, main.g_iMiss);
		// 11 taps at 50, 2 bonus blocks at 100 and the long block's hold ticks at 50, all below combo 20.
		int iTicks = main.g_iMaxCombo - 13;
		Assert.True(iTicks >= 1);
		Assert.Equal(750 + 50 * iTicks, main.g_iScore);

		WaitForResult(host, main);
		Assert.Contains("sound bgm_showtime at 1", EngineHost.Events);
		Assert.Contains("sound bgm_win at 1", EngineHost.Events);
		Assert.Equal(new Vector2(0, 0.5f), GameObject.Find("ResultWinOrLoss").renderer.material.mainTextureOffset);
		Assert.Equal("Morning Beat", Run.Text("Result_Title"));
		Assert.Null(GameObject.Find("_Score"));
		Assert.Equal(main.g_iScore, PlayerPrefs.GetInt("SongScore0"));
		Assert.Equal(main.g_iScore, PlayerPrefs.GetInt("SongScoreRank0_9"));
		Assert.Equal(main.g_iScore, main.g_iHighScore);
		Assert.Equal(10, PlayerPrefs.GetInt("UserCurCoin"));
		Assert.Equal(10, PlayerPrefs.GetInt("TotalRcvCoin0"));
		int iBoard = -1;
		main.GetComponent<AppRankingSystem>().RankingList("RV_S00", 0, 1, (bError, iCount, rank, uid, lang, score, data, fPercent) => iBoard = score[0]);
		host.Step();
		Assert.Equal(main.g_iScore, iBoard);

		host.Do("click ResultBtPlayList");
		Assert.Contains("loading level _PlayList", EngineHost.Events);
	}

	[Fact]
	public void ARoundOfWavesGivesEveryWordOfTheListOnce()
	{
		Host host = Run.ToMenu(RuntimePlatform.WindowsEditor);
		MainCamera main = StartSong(host, 0);
		TextMesh mean = EngineHost.SceneComponents<TextMesh>().Find(t => t.name == "MeanText");
		MethodInfo nextWave = typeof(MainCamera).GetMethod("NextWave", BindingFlags.NonPublic | BindingFlags.Instance);
		List<string> listMean = new List<string>();
		for (int i = 0; i < 7; i++)
		{
			listMean.Add(mean.text);
			nextWave.Invoke(main, new object[] { true });
		}
		// RhythmWord_0_0 holds six words; the seventh wave starts the round again
		Assert.Equal(new[] { "개", "고양이", "나무", "우유", "책", "해" }, listMean.GetRange(0, 6).OrderBy(m => m));
		Assert.Equal(listMean[0], listMean[6]);
	}

	[Fact]
	public void AFingerBeyondTheThirdDoesNotKeepALiftedFingersLaneFromReactingAgain()
	{
		Host host = Run.ToMenu();
		StartSong(host, 0);
		Vector3 vLane;
		Assert.True(Host.ScreenPointOf(GameObject.Find("BaseBtLeft"), out vLane));
		Touch finger = new Touch { fingerId = 0, position = vLane, phase = TouchPhase.Began };
		Touch fourth = new Touch { fingerId = 3, position = new Vector2(1, 1), phase = TouchPhase.Began };
		EngineHost.SetTouches(finger);
		host.Step();
		Assert.Null(GameObject.Find("BaseBtLeft"));
		finger.phase = TouchPhase.Ended;
		EngineHost.SetTouches(finger, fourth);
		host.Step();
		fourth.phase = TouchPhase.Ended;
		EngineHost.SetTouches(fourth);
		host.Step();
		EngineHost.SetTouches();
		host.Do("wait 0.5");

		finger.phase = TouchPhase.Began;
		EngineHost.SetTouches(finger);
		host.Step();
		Assert.Null(GameObject.Find("BaseBtLeft"));
	}

	[Fact]
	public void HardSongIsLostWhenMissedBlocksDrainTheLife()
	{
		Host host = Run.ToMenu(RuntimePlatform.WindowsEditor);
		MainCamera main = StartSong(host, 2);
		WaitForResult(host, main);

		// 5 life a miss at level 2: the twentieth ends the song, and no show time follows.
		Assert.Equal(0, main.g_iLife);
		Assert.Equal(20, main.g_iMiss);
		Assert.Contains("sound bgm_lose at 1", EngineHost.Events);
		Assert.DoesNotContain("sound bgm_showtime at 1", EngineHost.Events);
		Assert.Equal(new Vector2(0, 0), GameObject.Find("ResultWinOrLoss").renderer.material.mainTextureOffset);
		Assert.Equal(0, PlayerPrefs.GetInt("UserCurCoin"));
		Assert.Equal(1, PlayerPrefs.GetInt("FirstPlay"));

		host.Do("click ResultBtRetry");
		Assert.Contains("loading level _InGame", EngineHost.Events);
	}

	[Fact]
	public void ShowTimeBlocksScoreBySizeWhenClicked()
	{
		Host host = Run.ToMenu(RuntimePlatform.WindowsEditor);
		MainCamera main = StartSong(host, 0);
		while (GameObject.Find("_ShowTimeBG") == null)
			host.Step();
		// Every block was missed at 2 life each; the song is still won.
		Assert.Equal(68, main.g_iLife);
		host.Do("wait 0.1");

		// A click on a block scores by its size (scale 64, 128, 192) and floats that score.
		Dictionary<int, int> dicScore = new Dictionary<int, int> { { 64, 300 }, { 128, 200 }, { 192, 100 } };
		int iExpect = 0;
		for (int i = 0; i < 3; i++)
		{
			GameObject gObjBlock = GameObject.FindGameObjectsWithTag("ShowTimeBlock")[0];
			int iScore = dicScore[(int)gObjBlock.transform.localScale.x];
			iExpect += iScore;
			Vector3 vScreen;
			Assert.True(Host.ScreenPointOf(gObjBlock, out vScreen));
			EngineHost.SetMouse(vScreen);
			EngineHost.PressMouse();
			host.Step();
			EngineHost.ReleaseMouse();
			host.Step();
			Assert.Contains(EngineHost.SceneComponents<PrivateNumManager>(), num => num.name == iScore.ToString());
			Assert.False(gObjBlock);
		}
		Assert.Equal(iExpect, main.g_iShowTimeScore);
		Assert.Equal(iExpect, main.g_iScore);
		Assert.Equal(3, EngineHost.Events.FindAll(e => e == "sound sfx8 at 1").Count);

		WaitForResult(host, main);
		Assert.Contains("sound bgm_win at 1", EngineHost.Events);
		Assert.Equal(iExpect, PlayerPrefs.GetInt("SongScore0"));
	}

	[Fact]
	public void PauseHoldsMusicAndBlocksAndResumeCountsDownToWhereItStopped()
	{
		Host host = Run.ToMenu(RuntimePlatform.WindowsEditor);
		MainCamera main = StartSong(host, 0);
		host.Do("wait 1");
		Assert.Contains("button UI_BtResume", host.Do("click Bt_Pause"));
		Assert.True(main.m_bPause);
		Assert.Equal(0, main.GetSoundPlayTime());
		Assert.NotNull(GameObject.Find("UI_BtResume"));
		Transform block = GameObject.Find("0 0 565 0.5 1 300 0 ").transform;
		float fY = block.position.y;
		host.Do("wait 1");
		Assert.Equal(fY, block.position.y);

		host.Do("click UI_BtResume");
		Assert.Null(GameObject.Find("UI_BtResume"));
		Assert.NotNull(GameObject.Find("UI_PauseStartNumber"));
		host.Do("wait 2.7");
		Assert.Equal(fY, block.position.y);
		host.Do("wait 0.2");
		Assert.False(main.m_bPause);
		Assert.InRange(main.GetSoundPlayTime(), 1, 1.3f);
		Assert.True(block.position.y < fY);

		host.Do("click Bt_Pause");
		host.Do("click UI_BtReStart");
		Assert.Contains("loading level _InGame", EngineHost.Events);
		main = WaitForMusic(host);
		host.Do("click Bt_Pause");
		host.Do("click UI_BtEndGame");
		Assert.Contains("loading level _PlayList", EngineHost.Events);
	}

	[Fact]
	public void DesktopPlayerClicksTheLanesAndTheServerKeepsTheResult()
	{
		Host host = Run.ServerSession("player09");
		MainCamera main = StartServerSong(host);

		for (int i = 0; i < s_fStart.Length; i++)
		{
			WaitForBlock(host, i);
			host.Do("click BaseBt" + s_szLane[s_iLane[i]]);
		}
		Assert.Equal(16, main.g_iPerfect);
		WaitForResult(host, main);
		Assert.Equal(0, PlayerPrefs.GetInt("SongScore0"));

		// What the server now holds, as the song list reads it.
		GameInfo.g_xListSong = null;
		GameObject.Find("ServerClient").GetComponent<ServerClient>().RequestUserData("_Check");
		while (GameInfo.g_xListSong == null)
			host.Step();
		Assert.Equal(main.g_iScore, GameInfo.g_xListSong[0].GetScore());
		Assert.Equal(10, GameInfo.g_xListSong[0].GetTotalRcvCoin());
		Assert.Equal(10, GameInfo.g_xUserInfo.GetCoin());
	}

	[Fact]
	public void OnTheWebPlayerTheLaneWordsJudgedAndFadedShowAgainWithTheNextTry()
	{
		Host host = ServerSessionTests.EnterFromPage("player10", Run.SignUpAndLogIn("player10"));
		MainCamera main = StartServerSong(host);
		for (int i = 0; i < 10; i++)
		{
			WaitForBlock(host, i);
			host.Do("click BaseBt" + s_szLane[s_iLane[i]]);
			// a word not fading (no judgement shown) stands at full opacity
			foreach (EnglishPlane plane in EngineHost.SceneComponents<EnglishPlane>())
				foreach (Transform letter in plane.transform)
					if (letter.gameObject.active && plane.m_fVisibleTimer == 0)
						Assert.Equal(1f, letter.renderer.material.color.a);
		}
		Assert.Equal(10, main.g_iPerfect);
	}

	[Theory]
	[InlineData(RuntimePlatform.WindowsEditor)]
	[InlineData(RuntimePlatform.Android)]
	public void ALanePressJudgesTheBlockByItsDistanceFromTheJudgeLine(RuntimePlatform platform)
	{
		Host host = Run.ToMenu(platform);
		MainCamera main = StartSong(host, 1);
		// The normal chart (speed 350, lanes 0, 2, 1 at 0.5, 0.9, 1.3 s) meets the line 1.715 s after a start.
		string[] szPress = platform == RuntimePlatform.Android ? new[] { "touch BaseBtLeft", "touch BaseBtRight", "touch BaseBtCenter" } : new[] { "key LeftArrow", "key RightArrow", "key DownArrow" };
		float[] fEarly = { 0, 0.1f, 0.3f };
		for (int i = 0; i < 3; i++)
		{
			WaitUntil(host, 0.5f + 0.4f * i + 1.715f - 2 / 60f - fEarly[i]);
			host.Do(szPress[i]);
			if (platform == RuntimePlatform.Android)
				host.Do("lift");
		}
		// On time: Perfect, 50. 35 above the line: Good, 30. 105 above: no contact, and the block
		// later reaches the checker: a miss, 3 life at level 1, and the combo is gone.
		Assert.Equal(1, main.g_iPerfect);
		Assert.Equal(1, main.g_iGood);
		Assert.Equal(80, main.g_iScore);
		Assert.Equal(2, main.g_iCombo);
		Assert.Contains("sound sfx5 at 1", EngineHost.Events);
		WaitUntil(host, 3.3f);
		Assert.Equal(1, main.g_iMiss);
		Assert.Equal(97, main.g_iLife);
		Assert.Equal(0, main.g_iCombo);
	}

	[Fact]
	public void TheComboSetsTheScoreMultiplierAndAMissResetsIt()
	{
		Host host = Run.ToMenu(RuntimePlatform.WindowsEditor);
		MainCamera main = StartSong(host, 0);
		main.SetScore(1);
		List<int> listGain = new List<int>();
		for (int i = 1; i <= 80; i++)
		{
			int iBefore = main.g_iScore;
			main.AddCombo(1);
			main.AddScore();
			if (i == 19 || i == 20 || i == 29 || i == 30 || i == 39 || i == 40 || i == 79 || i == 80)
				listGain.Add(main.g_iScore - iBefore);
		}
		Assert.Equal(new[] { 1, 2, 2, 3, 3, 4, 4, 8 }, listGain);
		main.AddCombo(0);
		Assert.Equal(0, main.g_iCombo);
		Assert.Equal(80, main.g_iMaxCombo);
	}
}

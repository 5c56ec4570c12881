using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This is static state shared across scenes. Values persist for the life of the process.
/// </summary>
public class GameInfo 
{
	public enum WORD_INDEX
	{
		INDEX_KR = 0,
	}

	public enum GAME_LEVEL
	{
		LEVEL_EASY = 0,
		LEVEL_NORMAL = 1,
		LEVEL_HARD = 2,
	}

	// [[ ------ 서버 정보 ------ ]]
	public static string		g_szUserId = string.Empty;
	public static string 		g_szUserKey = string.Empty;	
	public static string		g_szServerIp = string.Empty;		
	public static string		g_szPortNumber = string.Empty;		
	public static UserData		g_xUserInfo = new UserData();
	

	// [[ ------ 전역 정보 ------ ]]
	public static string		g_szSceneName;
	public static int			g_iMusicIndex;
	
	public static int			g_iWordIndex;
	public static string 		g_szWordsetName;
	
	public static string		g_szTitleSub;
	public static string		g_szTitle;
	
	public static int			g_iReturnCoin;		// 채굴지수
	public static int			g_iGameLevel;		// Game Level
	public static int			g_iPrice;			// 가격	
		
	public static string		g_szPopupMessage;	// 팝업메시지
	
	public static int			g_iTargetIndex;		// 가수의 고유번호			
	
	public static bool			g_bInit = false;	// 인트로 초기화..
	
	// 언어..
	public static int			g_iLanguage;

	// 게임 Volume..
	public static float			g_fVolumeMusic;
	public static float			g_fVolumeEffect;
	public static float			g_fVolumeVoice;
	
	public static string[]		g_szServerInfo;		// 서버 IP 및 포트 번호		
	public static List<Song>	g_xListSong;		// 유저가 가진 정보 >>
	public static List<Lang>	g_xListLang;		// 유저가 가진 정보 >>

	public static int[]			g_iScoreArray;		// 데이터 베이스 전송용.
	public static string 		g_szRankTitle;		// 게임 랭킹 셋 제목 쓰기.
	public static int			g_iRankMyHighScore;	// 게임 랭킹 최고 점수.
	public static int			g_iMyRanking;		// 게임 랭킹 등수.

	public static byte			g_iRqtSongIdx;		// 곡 리스트 요청.
	public static byte			g_iRcvSongIdx;		// 곡 리스트 응답.

	public static bool			g_bLowRender = false;	// Game 연산처리 Low 설정.
	
	public static List<RankList> g_xRankList;
	
	public static bool			g_bLiteVersion;
	
	/// <summary>
	/// Time scale and scene name are set on every call. Everything below runs only on the first
	/// call.
	/// </summary>
	public static void InitDefaultValue(string szSceneName)		
	{		
		Time.timeScale = 1;
		g_szSceneName = szSceneName;
		
		if(g_bInit == true)
			return;
				
		// Lite 버젼만이 가진 초기화 작업..
		g_bLiteVersion = true;
		
		// Lite 버젼인 경우, 전곡리는 무조건 IndonesiaBonden 이다..
		if(g_bLiteVersion == true)
		{
			// These keys are written on every first start, overwriting whatever was stored.
			PlayerPrefs.SetString("SongBuy0", "2");
				
			PlayerPrefs.SetString("FullVersionIndex0", "0");
			PlayerPrefs.SetString("FullVersionIndex1", "0");
			PlayerPrefs.SetString("FullVersionIndex2", "0");
		}
		else // 일반버젼인 경우, 전곡만리 주어진 인덱스를 쓴다..
		{
			PlayerPrefs.SetString("FullVersionIndex0", "0");
			PlayerPrefs.SetString("FullVersionIndex1", "0");
			PlayerPrefs.SetString("FullVersionIndex2", "0");
		}		
		
		g_bLowRender = false;

		// Every platform except the web player uses low render.
		if (!Application.isWebPlayer)
		{
			g_bLowRender = true;
		}
		
		g_iMusicIndex = 0;
		// Stored settings fall back to the given defaults when a key is missing.
		g_iWordIndex = PlayerPrefs.GetInt("WordSetIndex", 0);
		g_szTitleSub = string.Empty;		
		g_szTitle = string.Empty;		
		g_iGameLevel = 0;
		
		g_iLanguage = PlayerPrefs.GetInt("LanguageIndex", 0);
			
		g_fVolumeMusic = PlayerPrefs.GetFloat("VolumeMusic", 1.0f);					
		g_fVolumeEffect = PlayerPrefs.GetFloat("VolumeEffect", 1.0f);					
		g_fVolumeVoice = PlayerPrefs.GetFloat("VolumeVoice", 1.0f);					
		
		g_bInit = true;
	}	
	
	/// <summary>
	/// This replaces any earlier array. A negative count throws OverflowException.
	/// </summary>
	public static void SetScoreArray(int iScoreCount)
	{
		g_iScoreArray = new int[iScoreCount];
		
		for(int i = 0 ; i < g_iScoreArray.Length ; i++)
		{
			g_iScoreArray[i] = 0;	
		}
	}
	
	public static void AddCoin(int iAddCoin)
	{
		// Coins go to g_xUserInfo, which is created when the type loads.
		g_xUserInfo.AddCoin(iAddCoin);
	}	
}

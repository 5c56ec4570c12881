/*
 * Runs one round of a rhythm word game in Unity. Start loads theme textures, a shuffled word list
 * and a timed block chart from text resources, then starts a 2.8 second countdown before the music
 * plays. FixedUpdate spawns chart blocks in windows of ten as their start times run out. Update
 * handles UI buttons, lane input from touch, mouse or arrow keys, the replayed word voice, the
 * life bar and pooled effects, while public methods take hits, score, combo and life changes. When
 * m_iCurBlockCount reaches zero a showtime sequence runs, and either its end or life reaching zero
 * calls SetResultTimer, which saves scores and play counts locally and through ServerClient before
 * the result panel appears.
 */
using UnityEngine;
using System.Collections;

public class MainCamera : MonoBehaviour 
{
	/// <summary>
	/// Filled by SetWordList from the Word tags; only the first m_iMaxWordCount slots are used, and
	/// NextWave reads it through m_iWaveIndex.
	/// </summary>
	private string[] m_EnglishWord = new string[100];//game main word
	private string[] m_MeanWord = new string[100];//game sub word
	/// <summary>
	/// Play order of the words: RandomWordList fills the first m_iMaxWordCount slots with 0 to
	/// count - 1 and shuffles them, and m_iWave indexes into this array.
	/// </summary>
	private int[] m_iWaveIndex = new int[100];//word index

	/// <summary>
	/// Voice clip per word slot, loaded from _WordSound by the word's text; a slot stays null when
	/// no resource matches, and WordSoundPlayer then skips it.
	/// </summary>
	private AudioClip[] m_WordSoundArray = new AudioClip[100];

	/// <summary>
	/// Three word buttons per lane; SetEnglishPlane writes tags to them in turn, using the matching
	/// m_iBtWordIndex counter.
	/// </summary>
	private GameObject[] m_gObjBtWordArrayLeft = new GameObject[3];
	private GameObject[] m_gObjBtWordArrayRight = new GameObject[3];
	private GameObject[] m_gObjBtWordArrayCenter = new GameObject[3];
	private GameObject[] m_gObjBaseBt = new GameObject[3];
	/// <summary>
	/// Per-lane colliders, index 0 left, 1 center, 2 right, that ChoiceBt enables for 0.2 seconds
	/// in place of the base button.
	/// </summary>
	private GameObject[] m_gObjBtColliderArray = new GameObject[3];

	private GameObject[] m_gObjSideUI = new GameObject[2];//side plane
	/// <summary>
	/// Per-lane seconds left before a pressed lane reverts to its base button; InGameTimer counts
	/// it down.
	/// </summary>
	private float[] m_fVisibleTimer = new float[3];
	/// <summary>
	/// Pool of m_iMaxDestroyCount effect instances reused by ShowDestroyEffect; m_fEfDestroyTimer
	/// holds the seconds left for each, with 0 or less meaning the slot is free.
	/// </summary>
	private GameObject[] m_gObjDestroyArray = new GameObject[10];//effect
	private float[] m_fEfDestroyTimer = new float[10];

	//bt down
	private GameObject[] m_gObjBtDownRePlay = new GameObject[3];
	private GameObject[] m_gObjBtDownRePlayUpring = new GameObject[3];

	private GameObject[] m_gObjBtDownOneShot = new GameObject[3];
	private GameObject[] m_gObjBtDownOneShotRing = new GameObject[3];
	private GameObject[] m_gObjBtDownOneShotPillar = new GameObject[3];
	/// <summary>
	/// Per-slot one-shot state: 0 ready, above 0 running, -10 finished and waiting for release,
	/// after which SetEffect sets it back to 0.
	/// </summary>
	private float[] m_fOneShotTimer = new float[3];
	/// <summary>
	/// Starts true so CheckSceneLoading hides the loading window once, in the first Update where no
	/// level is loading.
	/// </summary>
	bool m_bSceneLoading = true;
	
	/// <summary>
	/// Latest touch per fingerId 0 to 2, copied by KeyInput and read by GetMultiTouchPos.
	/// </summary>
	Touch[] m_Touch = new Touch[3];
	/// <summary>
	/// Held state per slot; on the touch path the index is the fingerId, on the mouse and key path
	/// it is the lane.
	/// </summary>
	bool[] m_bMouseDown = new bool[3];
	/// <summary>
	/// Set false by ChoiceBt and true by SetEnglishPlane; if still false when the lane's 0.2 second
	/// window ends, InGameTimer plays sound 5.
	/// </summary>
	public bool[] m_bBlockHit = new bool[3];
	/// <summary>
	/// Per lane, true while a current touch ray lands on that lane's base button or collider;
	/// KeyInput clears it each frame on the touch path.
	/// </summary>
	public bool[] m_bTouchBlockHit = new bool[3];
	/// <summary>
	/// Per-finger gate for the two-argument ChoiceBt: a press sets it to 10 so values above 9 block
	/// repeats, and KeyInput resets it to 0 when the finger lifts.
	/// </summary>
	float[] m_fMouseDownTimer = new float[3];
	
	/// <summary>
	/// Size of the effect pool and also the number of chart blocks per spawn window in
	/// ReadBlockInfo and BlockAction.
	/// </summary>
	const int m_iMaxDestroyCount = 10;
	/// <summary>
	/// Selects the touch input path in KeyInput and touch positions in SetEffect; Start sets it on
	/// both Android and iPhone players.
	/// </summary>
	bool m_bIsiOS = false;
	private XmlReader m_cXml;
	
	//net system
	private ServerClient netWork;
	private AppRankingSystem appRank;

    public AudioClip[] m_EffectSound;

	/// <summary>
	/// Position in m_iWaveIndex; -1 until the first countdown ends and NextWave(true) makes it 0.
	/// </summary>
	private int m_iWave = 0;
	private int m_iMaxWordCount;

	private string m_szCurWord;
	private string m_szCurMean;
	private int m_iWordLength = 0;
	/// <summary>
	/// Letters of the current word already done; NextWave resets it and SetMainTargetWordTex
	/// advances it up to m_iWordLength.
	/// </summary>
	public int m_iCurChoiceIndex = 0;

	//word plane
	private GameObject m_gObjEnglishPlane = null;
	private int m_iBtWordIndexLeft = 0;
	private int m_iBtWordIndexRight = 0;
	private int m_iBtWordIndexCenter = 0;

	//mul
	private GameObject m_gObjMultiple = null;

	//UI Sprite
	private GameObject m_gObjMeanText;
	private GameObject m_gObjLifeBar;
	private Material m_MatLifeBar;
	private Transform m_TransLifeBar;
	private GameObject m_gObjLifeBar2;
	private Material m_MatLifeBar2;
	private Transform m_TransLifeBar2;

	/// <summary>
	/// WordReplay plays the word clip m_iMaxWordReplayCount times per wave, waiting
	/// m_fCurWordPlayLength seconds between plays.
	/// </summary>
	private int m_iMaxWordReplayCount;
	private int m_iCurWordReplayCount = 0;
	private float m_fCurWordPlayLength = 0;
	private bool m_bWordReplay = false;

	/// <summary>
	/// Completions of one word needed before the wave advances; see the wave timer in InGameTimer.
	/// </summary>
	private int m_iMaxWaveRetry;
	private int m_iCurWaveRetry = 0;

	public GameObject[] m_gObjTest = null;

	public float m_fFPS = 0.0f;
	private float m_fBefFPS;
	private float m_fSceneTime;
	private float m_fTemp = 0;
	private float m_fTimerFPS = 0;
	
	public GameObject m_gObjTarget = null;
	public GameObject m_gObjTarget2 = null;
	public GameObject m_gObjTarget3 = null;
	private float m_fTestObjTimer = 0;
	/// <summary>
	/// One-second delay after a word is completed; while positive SetMainTargetWordTex ignores
	/// calls, and when it runs out InGameTimer calls NextWave.
	/// </summary>
	private float m_fNextWaveTimer = 0;

	//Tag
	private int m_iMultiple = 1;
	public int g_iScore = 0;
	private int g_iBaseScore;
	public int g_iHighScore = 0;
	public int g_iTotalScore = 0;
	public int g_iShowTimeScore = 0;
	public int g_iLife;
	private float m_fLifeBarTimer = 0;

	public int g_iPerfect = 0;
	public int g_iGood = 0;
	public int g_iNormal = 0;
	public int g_iMiss = 0;
	private int m_iMaxLife;
	private int m_iOldLife = 0;
	public int g_iCombo = 0;
	public int g_iMaxCombo = 0;

	public int g_iGameLevel = 0;
	public string g_szWordsetName;
	public string g_szTitle;

	//dot
	private GameObject m_gObjDot = null;

	//side effect plane
	private GameObject m_gObjShowTimePlane = null;
	
	public GameObject m_gObjShowTime = null;
	public GameObject m_gObjDestroyPrefab = null;
	public GameObject m_gObjBtDownRePlayPrefab = null;
	public GameObject m_gObjBtDownOneShotPrefab = null;
	
	public GameObject m_gObjBtDownRePlayPrefab_iOS = null;
	public GameObject m_gObjBtDownOneShotPrefab_iOS = null;

	private string[] m_szBlockInfo = null;//메세지 배열
	private string m_szXmlText = null;
	private int m_iMaxBlockCount = 0;//게임 총 탭 수
	public  int m_iCurBlockCount = 0;//게임 내부 남은 tap 수
	/// <summary>
	/// Number of ten-block windows passed; BlockAction advances it.
	/// </summary>
	private int m_iBlockIdx = 0;
	/// <summary>
	/// Loop bounds used by BlockAction over positions of m_iSort; ReadBlockInfo and BlockAction
	/// fill them from m_iSort values and the block count.
	/// </summary>
	private int m_iCurBlockIndexStart = 0;
	private int m_iCurBlockIndexEnd = 0;
	
	private GameObject[] m_gObjBlockArray = null;
	private int[] m_iBlockKind = null;
	private int[] m_iPosKind = null;
	private float[] m_fStartY = null;
	/// <summary>
	/// Seconds until each block appears; BlockAction counts down entries in the current window, and
	/// a value below 0 marks a block already spawned.
	/// </summary>
	private float[] m_fStartTime = null;
	/// <summary>
	/// Copy of the parsed start times; ReadBlockInfo sorts it for a while, then restores the
	/// original order so BlockAction can read each block's first start time.
	/// </summary>
	private float[] m_fStartTimeBuf = null;
	/// <summary>
	/// Block indices ordered by ascending start time.
	/// </summary>
	private int[] m_iSort = null;
	private float[] m_fScaleY = null;
	private float[] m_fSpeed = null;
	private float[] m_fPositionY = null;

	//pause, start
	public bool m_bPause = false;
	private float m_fPauseTime = 0;
	private GameObject m_gObjPauseWindow = null;
	private bool m_bGameClear = false;
	private bool m_bGameOver = false;
	
	public bool m_bGameResult = false;
	/// <summary>
	/// Delay before the result panel appears; 0 means no result pending, which Update and
	/// SetResultTimer both check.
	/// </summary>
	private float m_fGameResultTimer = 0;
	private GameObject m_gObjGameResult = null;
	private GameObject m_gObjScore = null;
	
	private GameObject m_gObjPauseStart = null;
	private GameObject m_gObjPauseStartPlane = null;
	public Texture[] m_texPauseStartCount = new Texture[3];
	public bool m_bPauseStart = false;
	/// <summary>
	/// Countdown seconds, 2.8 when ShowPauseStart(true) runs; FixedUpdate picks the number texture
	/// from it.
	/// </summary>
	public float m_fPauseStartTimer = 0;

	private string m_szMenuName;

	//sound
    public AudioClip[] m_SoundBGM;
    public AudioClip[] m_SoundMusic;
    
    int m_iMusicIndex = 0;
    int m_iWordIndex = 0;
    private int m_iPlayCount = 0;
    
    private int m_iTotalRcvCoin = 0;
    
    public string m_szLog;
    
    /// <summary>
    /// Camera for UI buttons, used by CheckButton; lane input rays use this object's own camera
    /// instead.
    /// </summary>
    private Camera m_CamUI = null;
    private float m_fVolumeMusic = 0;
    private float m_fVolumeEffect = 0;
    private float m_fVolumeVoice = 0;
    
    public Material m_MatBlockBox;
    public Material m_MatGameBG;
    public Material m_MatGameBase;
    
    /// <summary>
    /// Narrows this camera's viewport to a centred 2:3 width-to-height strip when the screen is
    /// wider than that. For 1920 by 1080, fWidth is 720, rect is 0.375 and the viewport starts at x
    /// 0.3125; a screen no wider than height / 1.5 keeps the full viewport.
    /// </summary>
    void SetCamRate()
    {
    	float fWidth = Screen.height / 1.5f;
    	
		if (Screen.width <= fWidth)
			return;

		float rect = fWidth / Screen.width;
		camera.rect = new Rect((1-rect)*.5f, 0f, rect, 1f);
    }
    
	bool m_bUseShowTime = false;
	float m_fShowTimeTimer = 0;
	bool m_bPlayShowtimeBGM = false;
	private GameObject m_gObjShowTimeImg = null;
	/// <summary>
	/// Runs the showtime ending for ten seconds after Update sets m_bUseShowTime on a clear, then
	/// hands over to the result timer.
	/// </summary>
	private void SetShowTimeGame()
	{
		if (!m_bUseShowTime)
			return;
			
		m_fShowTimeTimer += Time.deltaTime;
		
		if (m_fShowTimeTimer < 1)
		{
			// Showtime BGM (index 2) starts once per round; the flag keeps it from restarting
			// every frame.
			if (!m_bPlayShowtimeBGM)
			{
				PlayBgmSound(2);
				m_bPlayShowtimeBGM = true;
			}
			// Values 81 to 99 pass, so about 19 percent of frames toggle the neon plane, which
			// flickers it during the first second.
			if (Random.Range(0, 100) > 80)
				m_gObjShowTimePlane.gameObject.active = !m_gObjShowTimePlane.gameObject.active;
		}
		else
		{
	    	// After one second the word and meaning UI is hidden and the showtime image and
	    	// objects stay shown.
	    	m_gObjShowTimePlane.gameObject.active = true;
			m_gObjEnglishPlane.gameObject.SetActiveRecursively(false);
			m_gObjMeanText.gameObject.active = false;
			m_gObjShowTimeImg.gameObject.active = true;
	    	m_gObjShowTime.gameObject.SetActiveRecursively(true);

			// About 4 percent of frames set a random tag from 0 to 4 on the image; the checks
			// below force tag 5 before 4 seconds and between 7 and 8 seconds.
			if (Random.Range(0, 100) > 95)
				m_gObjShowTimeImg.tag = Random.Range(0, 5).ToString();

			if (m_fShowTimeTimer < 4)
				m_gObjShowTimeImg.tag = "5";
				
			if (m_fShowTimeTimer >= 7 && m_fShowTimeTimer <= 8)
				m_gObjShowTimeImg.tag = "5";
		}
		
		// A 0.001 second result delay lets InGameTimer show the result panel on its next tick,
		// after SetResultTimer has saved the round.
		if (m_fShowTimeTimer > 10)
		{
			m_bUseShowTime = false;
			m_gObjShowTimeImg.gameObject.active = false;
			m_gObjShowTime.gameObject.SetActiveRecursively(false);
			
			SetResultTimer(0.001f);
		}
	}
	
	/// <summary>
	/// Records the music time as text in m_szLog only while m_szLog is empty, so later calls keep
	/// the first value.
	/// </summary>
	public void SetFirstBlockTime()
	{
        if (m_szLog == string.Empty)
            m_szLog = audio.time.ToString();
	}
	
	/// <summary>
	/// Turns on every object in m_gObjTest and calls GameInfo.InitDefaultValue with this scene's
	/// name before Start runs.
	/// </summary>
	void Awake()
	{
		for (int i = 0; i < m_gObjTest.Length; i++)
			m_gObjTest[i].gameObject.SetActiveRecursively(true);
			
		GameInfo.InitDefaultValue("_InGame");
	}

	private GameObject[] m_gObjLifeBarLeft = new GameObject[10];
	private GameObject[] m_gObjLifeBarRight = new GameObject[10];
	
	private GameObject m_gObjMainText = null;
	private GameObject m_gObjMainTextSub = null;
	
	public Material m_matMainText = null;
	public Material m_matMainTextSub = null;
	
	private int m_iLifeBarIndex = 0;
	public GameObject m_gObjLefeBarPrefab = null;
	/// <summary>
	/// Coroutine that builds the round: platform frame rates, theme textures, reset stats, scene
	/// object lookups, pooled effects and the word and block data, then waits one frame before
	/// loading the music and starting the countdown.
	/// </summary>
	System.Collections.IEnumerator Start () 
	{
		m_fSceneTime = Time.time;
		m_fBefFPS = 60;

		// On Android and iPhone the fixed step drops to 0.006 seconds (0.01 on screens 320 wide or
		// less), so FixedUpdate, which drives the block timers, ticks more often.
		if (Application.platform == RuntimePlatform.Android)
		{
			m_bIsiOS = true;
			Application.targetFrameRate = 0;
			Time.fixedDeltaTime = 0.006f;
		}
		
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			m_bIsiOS = true;
			Application.targetFrameRate = 60;
			Time.fixedDeltaTime = 0.006f;
		
			if (Screen.width <= 320)
			{
				Application.targetFrameRate = 50;
				Time.fixedDeltaTime = 0.01f;
			}
		}
		
		if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
			m_bIsiOS = false;
			
		// The music index also picks the theme: 0 default, 1 blue, 2 yellow; other indices leave
		// the materials as they are.
		switch(GameInfo.g_iMusicIndex)
		{
		case 0://default
			m_MatGameBG.mainTexture = Resources.Load("_BGset/BG_0819") as Texture;
			m_MatBlockBox.mainTexture = Resources.Load("_BGset/button") as Texture;
			// Narrow screens draw the default block texture with an unlit transparent shader
			// instead of the additive particle one.
			if (Screen.width <= 320)
				m_MatBlockBox.shader = Shader.Find("Unlit/Transparent");
			else
				m_MatBlockBox.shader = Shader.Find("Mobile/Particles/Additive");
				
			m_MatGameBase.mainTexture = Resources.Load("_BGset/main") as Texture;
			break;
		case 1://blue
			m_MatGameBG.mainTexture = Resources.Load("_BGset/BG_blue") as Texture;
			m_MatBlockBox.mainTexture = Resources.Load("_BGset/button_blue") as Texture;
			m_MatBlockBox.shader = Shader.Find("Unlit/Transparent");
			m_MatGameBase.mainTexture = Resources.Load("_BGset/main_blue") as Texture;
			break;
		case 2://yellow
			m_MatGameBG.mainTexture = Resources.Load("_BGset/BG_yellow") as Texture;
			m_MatBlockBox.mainTexture = Resources.Load("_BGset/button_yellow") as Texture;
			m_MatBlockBox.shader = Shader.Find("Unlit/Transparent");
			m_MatGameBase.mainTexture = Resources.Load("_BGset/main_yellow") as Texture;
			break;
		}
		
		m_bPlayShowtimeBGM = false;
		m_iMultiple = 1;
		m_iMaxWaveRetry = 3;
		m_iCurWaveRetry = 0;
		m_iMaxWordReplayCount = 2;
		g_iScore = 0;
		g_iShowTimeScore = 0;
		g_iHighScore = 0;
		g_iTotalScore = 0;
		g_iPerfect = 0;
		g_iGood = 0;
		g_iNormal = 0;
		g_iMiss = 0;
		m_iMaxLife = 100;
		g_iLife = 100;
		m_iOldLife = 0;
		g_iCombo = 0;
		g_iMaxCombo = 0;

		m_bGameResult = false;
		m_fGameResultTimer = 0;

		m_iBlockIdx = 0;
		m_iLifeBarIndex = 0;
		
		// The code below uses netWork with no null check, so a ServerClient object must be present
		// when this scene starts.
		if (GameObject.Find("ServerClient"))
			netWork = GameObject.Find("ServerClient").GetComponent<ServerClient>();
		
		if (!netWork.m_bServer)
			netWork.UpdateLocalUserData();

		// Loads this song's play count for the current level and its coin total, which
		// SetResultTimer later updates and saves.
		if(GameInfo.g_xListSong != null)
		{
			for( int index = 0; index < GameInfo.g_xListSong.Count; index++ )
			{
				if(GameInfo.g_xListSong[index].GetIndex() == GameInfo.g_iMusicIndex)
				{
					m_iPlayCount = GameInfo.g_xListSong[index].GetPlayCount(GameInfo.g_iGameLevel);
					m_iTotalRcvCoin = GameInfo.g_xListSong[index].GetTotalRcvCoin();
					break;
				}
			}
		}

		m_gObjMainText = GameObject.Find("MainTextMesh").gameObject;
		m_gObjMainText.renderer.material = m_matMainText;
		m_gObjMainText.gameObject.active = false;
		m_gObjMainTextSub = GameObject.Find("MainTextMeshSub").gameObject;
		m_gObjMainTextSub.renderer.material = m_matMainTextSub;
		m_gObjMainTextSub.gameObject.active = false;
		
		//UI
		m_gObjDot = GameObject.Find ("Dot");
		// -1 shows the dot strip with no retry marked.
		SetDot(-1);
		
		m_gObjSideUI[0] = GameObject.Find("SidePlane_L");
		m_gObjSideUI[1] = GameObject.Find("SidePlane_R");
		m_gObjSideUI[0].gameObject.active = false;
		m_gObjSideUI[1].gameObject.active = false;
		// Low render mode hides the side plane backgrounds; SetVisibleSideUI also does nothing in
		// that mode.
		if (GameInfo.g_bLowRender)
		{
			GameObject.Find("SidePlaneBG_L").active = false;
			GameObject.Find("SidePlaneBG_R").active = false;
		}
		
		m_gObjShowTimePlane = GameObject.Find ("ef_sideneon");
		m_gObjShowTimePlane.gameObject.active = false;
		
		m_fVolumeMusic = GameInfo.g_fVolumeMusic;
		m_fVolumeEffect = GameInfo.g_fVolumeEffect;
		m_fVolumeVoice = GameInfo.g_fVolumeVoice;
	
		m_iMusicIndex = GameInfo.g_iMusicIndex;
		m_iWordIndex = GameInfo.g_iWordIndex;
		g_szTitle = GameInfo.g_szTitle;
		g_iGameLevel = GameInfo.g_iGameLevel;
		g_szWordsetName = GameInfo.g_szWordsetName;
		
		m_CamUI = GameObject.Find("UICam").camera;

		m_gObjPauseStart = GameObject.Find("_UI_PauseStart");
		m_gObjPauseStartPlane = m_gObjPauseStart.transform.FindChild("UI_PauseStartNumber").gameObject;
		m_gObjPauseStart.gameObject.SetActiveRecursively(false);
		m_fPauseStartTimer = 0;
		
		m_gObjPauseWindow = GameObject.Find("_UI_Pause");
		m_gObjPauseWindow.gameObject.SetActiveRecursively(false);
		
		m_gObjGameResult = GameObject.Find("_Result");
		m_gObjGameResult.gameObject.SetActiveRecursively(false);

		m_gObjScore = GameObject.Find("_Score");
		
		m_gObjEnglishPlane = GameObject.Find("EnglishPlaneManager");
		for(int i = 0; i < 3; i++)
		{
			m_gObjBtWordArrayLeft[i] = GameObject.Find("EnglishPlaneBtLeft" + i.ToString());
			m_gObjBtWordArrayRight[i] = GameObject.Find("EnglishPlaneBtRight" + i.ToString());
			m_gObjBtWordArrayCenter[i] = GameObject.Find("EnglishPlaneBtCenter" + i.ToString());
		}
		
		m_iBtWordIndexLeft = 0;
		m_iBtWordIndexRight = 0;
		m_iBtWordIndexCenter = 0;

		m_gObjShowTimeImg = GameObject.Find("_ShowTimeMainImg");
		m_gObjShowTimeImg.gameObject.active = false;
		
		m_gObjMultiple = GameObject.Find("UI_MultipleBG").gameObject;
		// Offset 0.8 is the x1 frame, matching AddCombo with x = 0.
		m_gObjMultiple.renderer.material.mainTextureOffset = new Vector2(0, 0.8f);

		m_gObjBaseBt[0] = GameObject.Find ("BaseBtLeft");
		m_gObjBaseBt[1] = GameObject.Find ("BaseBtCenter");
		m_gObjBaseBt[2] = GameObject.Find ("BaseBtRight");
		
		m_gObjBaseBt[0].gameObject.active = true;
		m_gObjBaseBt[1].gameObject.active = true;
		m_gObjBaseBt[2].gameObject.active = true;

		m_gObjBtColliderArray[0] = GameObject.Find("BaseColliderLeft");
		m_gObjBtColliderArray[1] = GameObject.Find("BaseColliderCenter");
		m_gObjBtColliderArray[2] = GameObject.Find("BaseColliderRight");
		
		// Colliders stay off until ChoiceBt swaps one in for a pressed lane.
		m_gObjBtColliderArray[0].gameObject.active = false;
		m_gObjBtColliderArray[1].gameObject.active = false;
		m_gObjBtColliderArray[2].gameObject.active = false;
		
		m_gObjMeanText = GameObject.Find ("MeanText");
		m_gObjLifeBar = GameObject.Find("gauge_life");
		m_MatLifeBar = m_gObjLifeBar.renderer.material;
		m_TransLifeBar = m_gObjLifeBar.transform;
		
		m_gObjLifeBar2 = GameObject.Find("gauge_life2");
		m_MatLifeBar2 = m_gObjLifeBar2.renderer.material;
		m_TransLifeBar2 = m_gObjLifeBar2.transform;

		// Android shows the prebuilt segment bars from SetLifeBarAndroid instead of the two scaled
		// gauges.
		if (Application.platform == RuntimePlatform.Android)
		{
			m_gObjLifeBar.gameObject.active = false;
			m_gObjLifeBar2.gameObject.active = false;
		}
		else
		{
			m_gObjLifeBar.gameObject.active = true;
			m_gObjLifeBar2.gameObject.active = true;
		}
		
		// Builds ten fixed bars per side for Android, for 10 to 100 life in steps of 10, with the
		// same position formula as SetLifeBar. For i = 0, iTemp is 10, the z and texture scales
		// are 0.1 and y is (100 - 10) * 2.5 * -0.5 + 40 = -72.5; for i = 9 they are 1 and y is 40.
		// The right side mirrors with x scale -1.
		for(int i = 0; i < m_gObjLifeBarLeft.Length; i++)
		{
			int iTemp = (i + 1) * 10;
			
			m_gObjLifeBarLeft[i] = Instantiate(m_gObjLefeBarPrefab, new Vector3(0.0f, (m_iMaxLife - iTemp) * 2.5f * -0.5f + 40, 777.0f), Quaternion.Euler(new Vector3(270.0f, 0, 0))) as GameObject;
			m_gObjLifeBarLeft[i].transform.localScale = new Vector3(1, 1.0f, iTemp * 0.01f);
			m_gObjLifeBarLeft[i].renderer.material.SetTextureScale("_MainTex", new Vector2(iTemp * 0.01f, 1.0f));
			m_gObjLifeBarLeft[i].name = "LifeBarLeft" + iTemp.ToString();
			m_gObjLifeBarLeft[i].gameObject.active = false;
			
			m_gObjLifeBarRight[i] = Instantiate(m_gObjLefeBarPrefab, new Vector3(0.0f, (m_iMaxLife - iTemp) * 2.5f * -0.5f + 40, 777.0f), Quaternion.Euler(new Vector3(270.0f, 0, 0))) as GameObject;
			m_gObjLifeBarRight[i].transform.localScale = new Vector3(-1, 1.0f, iTemp * 0.01f);
			m_gObjLifeBarRight[i].renderer.material.SetTextureScale("_MainTex", new Vector2(iTemp * 0.01f, 1.0f));
			m_gObjLifeBarRight[i].name = "LifeBarRight" + iTemp.ToString();
			m_gObjLifeBarRight[i].gameObject.active = false;
		}

		for(int i = 0; i < m_iMaxDestroyCount; i++)
		{
			m_gObjDestroyArray[i] = Instantiate(m_gObjDestroyPrefab) as GameObject;
			m_gObjDestroyArray[i].gameObject.SetActiveRecursively(false);
			m_fEfDestroyTimer[i] = 0;
		}
		
		// Low render uses the alternate prefabs and does not look up the ring, pillar and upring
		// children, so those arrays are filled only when low render is off; SetEffect and
		// InGameTimer check the same flag before using them.
		for(int i = 0; i < 3; i++)
		{
			if (GameInfo.g_bLowRender)
			{
				m_gObjBtDownRePlay[i] = Instantiate(m_gObjBtDownRePlayPrefab_iOS) as GameObject;
				m_gObjBtDownRePlay[i].gameObject.SetActiveRecursively(false);
				m_gObjBtDownOneShot[i] = Instantiate(m_gObjBtDownOneShotPrefab_iOS) as GameObject;
				m_gObjBtDownOneShot[i].gameObject.SetActiveRecursively(false);
			}
			else
			{
				//re
				m_gObjBtDownRePlay[i] = Instantiate(m_gObjBtDownRePlayPrefab) as GameObject;
				m_gObjBtDownRePlayUpring[i] = m_gObjBtDownRePlay[i].transform.FindChild("Ef_upring").gameObject;
				m_gObjBtDownRePlay[i].gameObject.SetActiveRecursively(false);
				
				//one
				m_gObjBtDownOneShot[i] = Instantiate(m_gObjBtDownOneShotPrefab) as GameObject;
				m_gObjBtDownOneShotRing[i] = m_gObjBtDownOneShot[i].transform.FindChild("Ef_ring").gameObject;
				m_gObjBtDownOneShotPillar[i] = m_gObjBtDownOneShot[i].transform.FindChild("Ef_pillar").gameObject;
				m_gObjBtDownOneShot[i].gameObject.SetActiveRecursively(false);
			}
		}

		// Order matters: SetWordList needs m_cXml and sets m_iMaxWordCount for RandomWordList, and
		// ReadBlockInfo must fill m_szBlockInfo and m_iMaxBlockCount before CreateBlock.
		m_iWave = -1;
		m_cXml = GetComponent<XmlReader>();
		SetWordList();
		ReadBlockInfo("MusicIndex");
		CreateBlock();
		RandomWordList();
		// After one frame the clip is assigned at time 0 and stopped; BlockAction waits while
		// audio time is 0, and ShowPause(false) at the end of the countdown plays it from the
		// stored time 0.
		yield return 1;
		PlayMusic(GameInfo.g_iMusicIndex);
		audio.time = 0;
		audio.Stop();
		
		ShowPauseStart(true);
	}
	
	/// <summary>
	/// Scrolls the dot texture in quarter steps: -1 gives offset 0.75, retry 0 gives 0.5, 1 gives
	/// 0.25 and 2 gives 0.
	/// </summary>
	private void SetDot(int iIndex)
	{
		if (iIndex < 0)
		{
			m_gObjDot.renderer.material.mainTextureOffset = new Vector2(0, 0.75f);
		}
		else
		{
			m_gObjDot.renderer.material.mainTextureOffset = new Vector2(0, 0.75f - 0.25f * (iIndex + 1));
		}
	}
	
	/// <summary>
	/// Toggles both side planes together on each call, so PlayBlockSound makes them flash hit by
	/// hit; low render skips it.
	/// </summary>
	public void SetVisibleSideUI()
	{
		if (GameInfo.g_bLowRender)
			return;
			
		m_gObjSideUI[0].gameObject.active = !m_gObjSideUI[0].gameObject.active;
		m_gObjSideUI[1].gameObject.active = !m_gObjSideUI[1].gameObject.active;
	}
	
	public float GetSoundPlayTime()
	{
		return audio.time;
	}

    /// <summary>
    /// Plays a BGM clip on this object's AudioSource at music volume, replacing the current clip;
    /// indices past the array are ignored. The result panel uses 0 and 1, showtime uses 2.
    /// </summary>
    void PlayBgmSound(int iSoundIndex)
    {
		if( iSoundIndex < m_SoundBGM.Length )
		{
	        audio.clip=m_SoundBGM[iSoundIndex];
	        audio.volume = m_fVolumeMusic;
	        audio.Play();
		}
    }
    
    void PlayMusic(int iSongIdx)
	{
		// Song 4 on any level other than 0 uses clip 5 instead.
		if (iSongIdx == 4 && GameInfo.g_iGameLevel != 0)
			iSongIdx = 5;

		if( iSongIdx < m_SoundMusic.Length )
		{
	        audio.clip=m_SoundMusic[iSongIdx];
	        audio.volume = m_fVolumeMusic;
	        audio.Play();
		}
	}
	
	/// <summary>
	/// Builds the block chart from a TextAsset: the content of the szKeyWord tag is split into
	/// records on '/', each record into space-separated fields, and the records are then ordered by
	/// start time into m_iSort.
	/// </summary>
	private void ReadBlockInfo(string szKeyWord)
	{	
		//xml reader
		int k = 0;
		int iSplitCount = 0;
		int iStarLen = 0;
		int iEndLen = 0;
		TextAsset BlockInfoStream;
		// In the editor, song 0 at level 0 reads _BlockData/Test; otherwise the file is MusicInfo
		// plus song and level, such as MusicInfo2_1 for song 2 at level 1.
		if (Application.isEditor && GameInfo.g_iMusicIndex == 0 && GameInfo.g_iGameLevel == 0)
			BlockInfoStream= Resources.Load("_BlockData/Test") as TextAsset;
		else
			BlockInfoStream= Resources.Load("_BlockData/MusicInfo" + GameInfo.g_iMusicIndex.ToString() + "_" + GameInfo.g_iGameLevel.ToString() ) as TextAsset;

		m_cXml.SetXmlfile(BlockInfoStream.text);
        while (m_cXml.Read())
        {
        	if (m_cXml.GetIsOpeningTag() && m_cXml.GetTagName() == szKeyWord)
			{
				m_szXmlText = m_cXml.GetContentName();
				// The record count is the number of '/' characters, so text after the last '/' is
				// not a record; "a/b/" gives the two records "a" and "b".
				for(int i = 0; i < m_szXmlText.Length; i++)
				{
					if (m_szXmlText[i].ToString() == "/")
						iSplitCount++;
				}
				m_szBlockInfo = new string[iSplitCount];

				m_iMaxBlockCount = iSplitCount;
				m_iCurBlockCount = iSplitCount;
				// k walks from one '/' to the next and iStarLen marks where the current record
				// starts.
				for(int i = 0; i < iSplitCount; i++)
				{
					k = m_szXmlText.IndexOf("/", k);
					m_szBlockInfo[i] = m_szXmlText.Substring(iStarLen, k - iStarLen);
					k++;
					iStarLen = k;
				}
			}
		}
		
		m_iBlockKind = new int[m_iMaxBlockCount];
		m_iPosKind = new int[m_iMaxBlockCount];
		m_iPosKind = new int[m_iMaxBlockCount];
		m_fStartY = new float[m_iMaxBlockCount];
		m_fStartTime = new float[m_iMaxBlockCount];
		m_fStartTimeBuf = new float[m_iMaxBlockCount];
		m_iSort = new int[m_iMaxBlockCount];
		m_fScaleY = new float[m_iMaxBlockCount];
		m_fSpeed = new float[m_iMaxBlockCount];
		m_fPositionY = new float[m_iMaxBlockCount];

		for(int index = 0; index < m_iMaxBlockCount; index++)
		{
			m_iSort[index] = index;
			string szTemp = m_szBlockInfo[index];
			
			iSplitCount = 0;
			iStarLen = 0;
			iEndLen = 0;
			k = 0;
			// Only fields followed by a space are read, so each record needs a space after its
			// last field; fields past the seventh are skipped.
			for(int i = 0; i < szTemp.Length; i++)
			{
				if( szTemp[i].ToString() == " ")
					iSplitCount++;
			}

			// Field order is kind, lane, start Y, start time (also copied to the sort buffer), Y
			// scale, speed and Y position.
			for(k = 0; k < iSplitCount; k++)
			{
				iEndLen = szTemp.IndexOf(" ", iEndLen);
				//split value
				if (k == 0)//block type
					m_iBlockKind[index] = System.Convert.ToInt32(szTemp.Substring(iStarLen, iEndLen - iStarLen));
				if (k == 1)//appear position
					m_iPosKind[index] = System.Convert.ToInt32(szTemp.Substring(iStarLen, iEndLen - iStarLen));
				if (k == 2)
					m_fStartY[index] = (float)System.Convert.ToDouble(szTemp.Substring(iStarLen, iEndLen - iStarLen));
				if (k == 3)
				{
					m_fStartTime[index] = (float)System.Convert.ToDouble(szTemp.Substring(iStarLen, iEndLen - iStarLen));
					m_fStartTimeBuf[index] = (float)System.Convert.ToDouble(szTemp.Substring(iStarLen, iEndLen - iStarLen));
				}
				if (k == 4)
					m_fScaleY[index] = (float)System.Convert.ToDouble(szTemp.Substring(iStarLen, iEndLen - iStarLen));
				if (k == 5)
					m_fSpeed[index] = (float)System.Convert.ToDouble(szTemp.Substring(iStarLen, iEndLen - iStarLen));
				if (k == 6)
					m_fPositionY[index] = (float)System.Convert.ToDouble(szTemp.Substring(iStarLen, iEndLen - iStarLen));

				iEndLen++;
				iStarLen = iEndLen;
			}
		}
		
		//sort
		for(int i = 0; i < m_iMaxBlockCount - 1; i++)
		{
			// Exchange sort on the time buffer that swaps m_iSort along with it, so m_iSort lists
			// block indices by ascending start time. Times [3, 1, 2] end as buffer [1, 2, 3] and
			// m_iSort [1, 2, 0].
			for(int j1 = i; j1 < m_iMaxBlockCount; j1++)
			{
				if (m_fStartTimeBuf[i] > m_fStartTimeBuf[j1])
				{
					float f = m_fStartTimeBuf[i];
					m_fStartTimeBuf[i] = m_fStartTimeBuf[j1];
					m_fStartTimeBuf[j1] = f;

					int iTemp = m_iSort[i];
					m_iSort[i] = m_iSort[j1];
					m_iSort[j1] = iTemp;
				}
			}
		}

		// First window: its start is m_iSort[0] and its end either m_iSort[10] or one past the
		// last sorted entry when there are ten blocks or fewer. With records already in time order
		// m_iSort is the identity, so the window covers positions 0 to 9.
		m_iCurBlockIndexStart = m_iSort[m_iBlockIdx];
		if (m_iBlockIdx + m_iMaxDestroyCount >= m_iMaxBlockCount)
			m_iCurBlockIndexEnd = m_iSort[m_iMaxBlockCount - 1] + 1;
		else
			m_iCurBlockIndexEnd = m_iSort[m_iBlockIdx + m_iMaxDestroyCount];
		
		// The buffer is reset to the parsed times so BlockAction can read each block's original
		// start time.
		for(int i = 0; i < m_iMaxBlockCount; i++)
			m_fStartTimeBuf[i] = m_fStartTime[i];
	}
	
	/// <summary>
	/// Instantiates one inactive object per record, choosing the prefab from the record's first
	/// character (0, 1 or 2) and naming the object with the full record text.
	/// </summary>
	private void CreateBlock()
	{
		m_gObjBlockArray = new GameObject[m_iMaxBlockCount];
		for(int i = 0; i < m_iMaxBlockCount; i++)
		{
			string szTemp = m_szBlockInfo[i];
			if (szTemp[0].ToString() == "0")
				m_gObjBlockArray[i] = Instantiate(m_gObjTarget) as GameObject;
			if (szTemp[0].ToString() == "1")
				m_gObjBlockArray[i] = Instantiate(m_gObjTarget2) as GameObject;
			if (szTemp[0].ToString() == "2")
				m_gObjBlockArray[i] = Instantiate(m_gObjTarget3) as GameObject;
				
			m_gObjBlockArray[i].name = m_szBlockInfo[i];
			m_gObjBlockArray[i].gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Counts active objects with the tag; with bCheckExist it returns 1 at the first match, so the
	/// result is then only 0 or 1.
	/// </summary>
	private int CheckObjCountWithTag(string szTag, bool bCheckExist)
	{
		int iCount = 0;
		GameObject[] gObjBlock = GameObject.FindGameObjectsWithTag(szTag);
		
		foreach(GameObject gObjData in gObjBlock)
		{
			iCount++;
			if (bCheckExist)
				return iCount;
		}
		
		return iCount;
	}
	
	/// <summary>
	/// Time.deltaTime read here gives the fixed step, so the countdown and block timers advance by
	/// fixedDeltaTime on each call.
	/// </summary>
	void FixedUpdate()
	{
		float fPassTime = Time.deltaTime;
		// Counts 2.8 seconds down, showing number texture 2, then 1, then 0 below one second;
		// below zero the countdown closes and ShowPause(false) resumes the music.
		if (m_fPauseStartTimer > 0)
		{
			m_fPauseStartTimer -= fPassTime;
			if (m_fPauseStartTimer < 0)
			{
				ShowPauseStart(false);
				ShowPause(false);
			}
			else if (m_fPauseStartTimer < 1)
				m_gObjPauseStartPlane.renderer.material.mainTexture = m_texPauseStartCount[0];
			else if (m_fPauseStartTimer < 2)
				m_gObjPauseStartPlane.renderer.material.mainTexture = m_texPauseStartCount[1];
			else
				m_gObjPauseStartPlane.renderer.material.mainTexture = m_texPauseStartCount[2];
		}
		
		BlockAction();
	}
	
	/// <summary>
	/// Spawns chart blocks when their timers run out, working on one window of up to ten sorted
	/// positions at a time rather than the whole chart.
	/// </summary>
	private void BlockAction()
	{
		float fPassTime = Time.deltaTime;

		if (CheckGameStopAction())
			return;
		
		if (m_bPauseStart)
			return;

		for(int i = m_iCurBlockIndexStart; i < m_iCurBlockIndexEnd; i++)
		{
			if (i == m_iMaxBlockCount)
				break;
			
			// An audio time of 0 means the music has not started or is stopped, so blocks hold
			// still; a loading level also halts spawning.
			if (audio.time == 0)
				break;

			if (Application.isLoadingLevel)
				break;

			// A negative time marks a block already spawned in this window.
			if (m_fStartTime[m_iSort[i]] < 0)
				continue;

			m_fStartTime[m_iSort[i]] -= fPassTime;
			if (m_fStartTime[m_iSort[i]] < 0)
			{
				m_gObjBlockArray[m_iSort[i]].gameObject.SetActiveRecursively(true);
				// When the window's last entry spawns, the next window starts. Blocks there still
				// hold absolute start times, so fBuf, the spawned block's original time, is taken
				// off each: if it started at 10.0 and the next starts at 10.5, 0.5 seconds remain.
				if (i == (m_iCurBlockIndexEnd - 1))
				{
					float fBuf = m_fStartTimeBuf[m_iSort[i]];

					m_iBlockIdx++;
					if ((m_iBlockIdx * m_iMaxDestroyCount) >= m_iMaxBlockCount)
						break;

					m_iCurBlockIndexStart = m_iSort[m_iBlockIdx * m_iMaxDestroyCount];
					if (((m_iBlockIdx * m_iMaxDestroyCount) + m_iMaxDestroyCount) >= m_iMaxBlockCount)
						m_iCurBlockIndexEnd = m_iMaxBlockCount;
					else
						m_iCurBlockIndexEnd = m_iSort[(m_iBlockIdx * m_iMaxDestroyCount) + m_iMaxDestroyCount];
					
					for(int j = m_iCurBlockIndexStart; j < m_iCurBlockIndexEnd; j++)
						m_fStartTime[m_iSort[j]] -= fBuf;
				}
			}
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// The meaning text stays hidden from NextWave until the English plane's tag leaves Reset,
		// which SetMainTargetWordTex changes to SetTex on the first letter.
		if (m_gObjEnglishPlane.tag != "Reset")
			m_gObjMeanText.gameObject.active = true;

		// Button checks run before the pause return so the pause window's buttons still work while
		// paused.
		CheckButton();
		
		if (m_bPause)
			return;
		
		SetShowTimeGame();
		
		CheckSceneLoading();
		
		// A clear is m_iCurBlockCount reaching 0 with life left and no result pending; it starts
		// showtime and hides all nine word buttons, and its flag stops BlockAction and word voice
		// playback.
		if (m_iCurBlockCount == 0 && m_fGameResultTimer == 0 && g_iLife > 0)
		{
			m_bGameClear = true;
			m_bGameOver = false;
			
			m_bUseShowTime = true;
			for(int i = 0; i < 3; i++)
			{
				m_gObjBtWordArrayLeft[i].gameObject.SetActiveRecursively(false);
				m_gObjBtWordArrayCenter[i].gameObject.SetActiveRecursively(false);
				m_gObjBtWordArrayRight[i].gameObject.SetActiveRecursively(false);
			}
		}
		
		if (g_iLife < 0)
			g_iLife = 0;
		
		// Input is read after the word replay and before the life bar and effects, so SetEffect
		// sees this frame's held states.
		WordReplay();
		
		KeyInput();

		SetLifeBar();
		
		SetEffect();
		InGameTimer();
	}
	
	
	/// <summary>
	/// On Android, when life changes, shows only the bar segment for the current life and hides the
	/// previous one. Life 57 gives index 5, the 60 segment; 100 clamps to index 9, and life 0 to 9
	/// uses index 0, the 10 segment.
	/// </summary>
	private void SetLifeBarAndroid()
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		
		if (g_iLife == m_iOldLife)
			return;
		
		m_iOldLife = g_iLife;
		
		m_gObjLifeBarLeft[m_iLifeBarIndex].gameObject.active = false;
		m_gObjLifeBarRight[m_iLifeBarIndex].gameObject.active = false;
		
		int iMax = m_gObjLifeBarLeft.Length;
		
		m_iLifeBarIndex = g_iLife / 10;
		if (m_iLifeBarIndex >= iMax)
			m_iLifeBarIndex = iMax - 1;

		if (m_iLifeBarIndex < 0)
			m_iLifeBarIndex = 0;

		m_gObjLifeBarLeft[m_iLifeBarIndex].gameObject.active = true;
		m_gObjLifeBarRight[m_iLifeBarIndex].gameObject.active = true;
	}
	
	/// <summary>
	/// Non-Android life gauge: rescales and moves both gauges to the new life at most once per 0.5
	/// seconds, counting that delay down only while life differs from the last shown value. At life
	/// 60 the texture and z scales are 0.6 and y is (100 - 60) * 2.5 * -0.5 + 40 = -10.
	/// </summary>
	private void SetLifeBar()
	{
		SetLifeBarAndroid();
		
		if (Application.platform == RuntimePlatform.Android)
			return;

		float fMaxWide = 2.5f;
		
		if (g_iLife == m_iOldLife)
			return;
		
		if (m_fLifeBarTimer > 0)
		{
			m_fLifeBarTimer -= Time.deltaTime;
			return;
		}
		
		m_fLifeBarTimer = 0.5f;
		m_iOldLife = g_iLife;
		m_MatLifeBar.SetTextureScale("_MainTex", new Vector2(g_iLife * 0.01f, 1));
		m_TransLifeBar.localScale = new Vector3(1, 1, g_iLife * 0.01f);
		m_TransLifeBar.position = new Vector3(0.0f, (m_iMaxLife - g_iLife) * fMaxWide * -0.5f + 40, 777.0f);

		m_MatLifeBar2.SetTextureScale("_MainTex", new Vector2(g_iLife * 0.01f, 1));
		m_TransLifeBar2.localScale = new Vector3(-1, 1, g_iLife * 0.01f);
		m_TransLifeBar2.position = new Vector3(0.0f, (m_iMaxLife - g_iLife) * fMaxWide * -0.5f + 40, 777.0f);
	}

	//effect
	public void ShowDestroyEffect(Vector3 vPos)
	{
		// Takes the first idle slot of the pool (timer 0 or less) and arms it for 0.5 seconds;
		// InGameTimer shows it once the timer drops below 0.5, one tick later. If all ten are
		// busy, the slot with the least time left is reused and shown at once.
		bool bExistEffect = false;
		float fMinTimer = 1000;
		int iMinIndex = 0;
		for(int i = 0; i < m_iMaxDestroyCount; i++)
		{
			if (m_fEfDestroyTimer[i] > 0)
				continue;

			bExistEffect = true;
			m_gObjDestroyArray[i].particleEmitter.ClearParticles();
			m_gObjDestroyArray[i].transform.position = vPos;
			m_fEfDestroyTimer[i] = 0.5f;
			break;
		}

		if (!bExistEffect)
		{
			for(int i = 0; i < m_iMaxDestroyCount; i++)
			{
				if (fMinTimer > m_fEfDestroyTimer[i])
				{
					fMinTimer = m_fEfDestroyTimer[i];
					iMinIndex = i;
				}
			}

			m_gObjDestroyArray[iMinIndex].gameObject.active = true;
			m_gObjDestroyArray[iMinIndex].particleEmitter.ClearParticles();
			m_gObjDestroyArray[iMinIndex].transform.position = vPos;
			m_fEfDestroyTimer[iMinIndex] = 0.5f;
		}
	}
	
	/// <summary>
	/// Per-frame countdowns for pooled effects, lane press windows, one-shot effects, the next-wave
	/// delay and the result delay.
	/// </summary>
	private void InGameTimer()
	{
		float fPassTime = Time.deltaTime;
		for(int i = 0; i < m_iMaxDestroyCount; i++)
		{
			if (m_fEfDestroyTimer[i] <= 0)
				continue;

			if (m_fEfDestroyTimer[i] < 0.5f)
				m_gObjDestroyArray[i].gameObject.active = true;
				
			m_fEfDestroyTimer[i] -= fPassTime;
			if (m_fEfDestroyTimer[i] <= 0)
				m_gObjDestroyArray[i].gameObject.active = false;
		}
		
		for(int i = 0; i < 3; i++)
		{
			// When a lane's 0.2 second window ends the base button returns and the collider goes
			// off; sound 5 plays if no block was hit in that lane meanwhile.
			if (m_fVisibleTimer[i] > 0)
			{
				m_fVisibleTimer[i] -= fPassTime;
				if (m_fVisibleTimer[i] < 0)
				{
					m_fVisibleTimer[i] = 0;
					
					m_gObjBaseBt[i].gameObject.active = true;
					m_gObjBtColliderArray[i].gameObject.active = false;

					if (!m_bBlockHit[i])
						netWork.PlaySound(5, m_fVolumeEffect);
				}
			}
			
			// A running one-shot is shown, loses its pillar below 0.2 seconds unless low render is
			// on, and at 0 is hidden and parked at -10 until SetEffect sees the slot released.
			if (m_fOneShotTimer[i] > 0)
			{
				m_fOneShotTimer[i] -= fPassTime;

				if (m_fOneShotTimer[i] != 0.5f && !m_gObjBtDownOneShot[i].gameObject.active)
				{
					m_gObjBtDownOneShot[i].gameObject.SetActiveRecursively(true);
				}
				
				if (m_fOneShotTimer[i] < 0.2f && !GameInfo.g_bLowRender)
				{
					m_gObjBtDownOneShotPillar[i].gameObject.active = false;
				}
					
				if (m_fOneShotTimer[i] < 0)
				{
					m_fOneShotTimer[i] = -10;
					m_gObjBtDownOneShot[i].gameObject.SetActiveRecursively(false);
				}
			}
		}
		
		//wave timer
		if (m_fNextWaveTimer > 0)
		{
			// With m_iMaxWaveRetry at 3, retries 0 and 1 replay the same word and retry 2
			// advances, so each word must be completed three times.
			m_fNextWaveTimer -= fPassTime;
			if (m_fNextWaveTimer < 0)
			{
				m_fNextWaveTimer = 0;
				if (m_iCurWaveRetry >= (m_iMaxWaveRetry - 1))
					NextWave(true);
				else
					NextWave(false);
			}
		}
		
		// Shows the result panel once when the delay runs out, with the win or loss frame and its
		// BGM, and hides the score display.
		if (m_fGameResultTimer > 0 && !m_bGameResult)
		{
			m_fGameResultTimer -= fPassTime;
			if (m_fGameResultTimer < 0)
			{
				m_fGameResultTimer = 0;
				m_bGameResult = true;
				
				m_gObjGameResult.gameObject.SetActiveRecursively(true);
				if (m_bGameClear)
				{
					m_gObjGameResult.transform.FindChild("ResultWinOrLoss").renderer.material.mainTextureOffset = new Vector2(0, 0.5f);//win
					PlayBgmSound(0);
				}
				if (m_bGameOver)
				{
					m_gObjGameResult.transform.FindChild("ResultWinOrLoss").renderer.material.mainTextureOffset = new Vector2(0, 0);//loss
					PlayBgmSound(1);
				}
				
				m_gObjScore.gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	//check Mouse btn
	//pause, play list, canel, ok , resume..
	private bool CheckButton()
	{
		// UI clicks go through m_CamUI: a press records the hit object's name, flips tag Nor to
		// Down and calls BtAction, and a release calls BtAction only when it lands on the same
		// object. Returns true when a ray hit anything; nothing runs during the countdown.
		if (m_fPauseStartTimer > 0)
			return false;
			
		RaycastHit hit = new RaycastHit();
		bool bDownBts = false;
		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = m_CamUI.ScreenPointToRay(Input.mousePosition);

			if (Physics.Raycast(ray, out hit, 1000))
			{
				bDownBts = true;
				m_szMenuName = hit.transform.name;
				
				// Pressing pause while already paused is ignored.
				if (m_szMenuName == "Bt_Pause" && m_bPause)
					return false;

				if (hit.transform.tag == "Nor")
					hit.transform.tag = "Down";
				
				BtAction(m_szMenuName, true);
				// Names of one character or less end the check early with false.
				if (m_szMenuName.Length <= 1)
					return false;
			}
		}
		
		if (Input.GetMouseButtonUp(0))
		{
			Ray ray = m_CamUI.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, 1000))
			{
				bDownBts = true;
				if (hit.transform.name == m_szMenuName)
					BtAction(m_szMenuName, false);
			}
		}
		
		return bDownBts;
	}

	/// <summary>
	/// Plays the voice clip for word index iIndex at the voice volume and stores its length, so
	/// WordReplay waits for it to finish. Indices out of range, missing clips and finished rounds
	/// are skipped.
	/// </summary>
	private void WordSoundPlayer(int iIndex)
	{
        if (iIndex < 0 || iIndex >= m_WordSoundArray.Length)
            return;

		if (!m_WordSoundArray[iIndex])
			return;
			
		if (m_bGameClear || m_bGameOver)
		{
			return;
		}

        AudioSource.PlayClipAtPoint(m_WordSoundArray[iIndex], transform.position, m_fVolumeVoice);
        m_fCurWordPlayLength = m_WordSoundArray[iIndex].length;
	}
	
	/// <summary>
	/// Pause acts on press; the menu and result buttons act on release. Pause is refused while the
	/// showtime object is active.
	/// </summary>
	private void BtAction(string szBtName, bool bPress)
	{
		if (bPress)
		{
			if (szBtName == "Bt_Pause" && !m_bPause)
			{
				if (m_gObjShowTime.gameObject.active)
					return;
					
				ShowPause(true);
				m_gObjPauseWindow.gameObject.SetActiveRecursively(true);

			}

		}
		else//release
		{
			
			// Resume closes the window and starts the countdown; the music restarts only when that
			// ends.
			if (szBtName == "UI_BtResume")
			{
				m_gObjPauseWindow.gameObject.SetActiveRecursively(false);
				ShowPauseStart(true);
			}
			
			// Restart and retry reload _InGame with the song index as the loading tag; the end and
			// playlist buttons load _PlayList with Untagged.
			if (szBtName == "UI_BtReStart")
			{
				LoadScene ("_InGame", GameInfo.g_iMusicIndex.ToString());
			}
			
			if (szBtName == "UI_BtEndGame")
			{
				LoadScene ("_PlayList", "Untagged");
			}
			
			if (szBtName == "ResultBtPlayList")
			{
				LoadScene ("_PlayList", "Untagged");
			}
			
			if (szBtName == "ResultBtRetry")
			{
				LoadScene ("_InGame", GameInfo.g_iMusicIndex.ToString());
			}
		}
	}
	
	/// <summary>
	/// Showing resets timeScale to 1, arms the 2.8 second countdown and plays sound 9. Hiding
	/// clears it, starts the first wave if none has begun, and lets BlockAction run again.
	/// </summary>
	private void ShowPauseStart(bool bVisible)
	{
		m_gObjPauseStart.gameObject.SetActiveRecursively(bVisible);
		if (bVisible)
		{
			m_bPauseStart = true;
			Time.timeScale = 1;
			m_fPauseStartTimer = 2.8f;
			netWork.PlaySound(9, m_fVolumeEffect);
		}
		else
		{
			m_fPauseStartTimer = 0;
			if (m_iWave == -1)
				NextWave(true);
				
			m_bPauseStart = false;
		}
		
	}
	
	/// <summary>
	/// True while paused or after a clear or game over; BlockAction stops on it.
	/// </summary>
	public bool CheckGameStopAction()
	{
		if(m_bPause || m_bGameClear || m_bGameOver)
			return true;
			
		return false;
	}
	
	/// <summary>
	/// Pausing saves the music position before stopping and resuming seeks back to it, so the music
	/// continues from where it stopped.
	/// </summary>
	public void ShowPause(bool bPause)
	{
		if(bPause)
		{
			m_fPauseTime = audio.time;
			audio.Stop();
			m_bPause = true;
		}
		else
		{
			m_bPause = false;
			audio.time = m_fPauseTime;
			audio.Play();
		}
	}
	
	private void SetResultTimer(float fResultTimer)
	{
		// Runs the round's save once: later calls return while a delay is pending or the panel is
		// shown.
		if (m_fGameResultTimer != 0 || m_gObjGameResult.gameObject.active)
			return;
			
		m_fGameResultTimer = fResultTimer;
		
		// On a clear, the return coins are added and m_iPlayCount is then set to 0, the value
		// SetPlayCount stores below.
		if (m_bGameClear && GameInfo.g_iGameLevel != 0) //add play count
			m_iPlayCount++;
			
		if (m_bGameClear)//return point
		{
			GameInfo.g_xUserInfo.AddCoin(GameInfo.g_iReturnCoin);
			m_iTotalRcvCoin += GameInfo.g_iReturnCoin;
			m_iPlayCount = 0;
		}

		// Local rank: the score replaces slot 9 of the ten stored per song when it beats slot 9
		// and is not already in any slot. With slot 9 at 500 and a score of 800, 800 is written.
		if(netWork.m_bServer == false)
		{
			//score rank
			bool bExistRank = false;
			for(int i = 0; i < 10; i++)
			{
				if (PlayerPrefs.GetInt("SongScoreRank" + GameInfo.g_iMusicIndex.ToString() + "_" + i.ToString()) == g_iScore)
					bExistRank = true;
			}
			
			if (PlayerPrefs.GetInt("SongScoreRank" + GameInfo.g_iMusicIndex.ToString() + "_9", 0) < g_iScore && !bExistRank)
			{
				PlayerPrefs.SetInt("SongScoreRank" + GameInfo.g_iMusicIndex.ToString() + "_9", g_iScore);
			}
		}
		// Updates the current song's entry: play count, best score, a leaderboard submit named
		// RV_S plus the two-digit song index (song 3 gives RV_S03), then the server request and
		// local save. g_iTotalScore becomes the sum of best scores over all songs.
		if(GameInfo.g_xListSong != null)
		{
			for( int index = 0; index < GameInfo.g_xListSong.Count; index++ )
			{
				if(GameInfo.g_xListSong[index].GetIndex() == GameInfo.g_iMusicIndex)
				{
					GameInfo.g_xListSong[index].SetPlayCount(GameInfo.g_iGameLevel, m_iPlayCount);
					
					if( GameInfo.g_xListSong[index].GetScore() < g_iScore )
					{
						
						GameInfo.g_xListSong[index].SetScore(g_iScore);
						
						if(netWork.m_bServer == false)
						{
							string szLeaderBoard = "RV_S" + string.Format("{0:00}", GameInfo.g_iMusicIndex);
							appRank = GetComponent<AppRankingSystem>();
							appRank.UpdateRanking(szLeaderBoard, g_iScore, new AppRankingSystem.OnUpdateRankingResult( OnUpdateRankingResult ));
						}
					}
					g_iHighScore = GameInfo.g_xListSong[index].GetScore();
					netWork.RequestUpdateSongData( (byte) GameInfo.g_iMusicIndex, GameInfo.g_xListSong[index].GetScore(), GameInfo.g_xListSong[index].GetPlayCount(0), GameInfo.g_xListSong[index].GetPlayCount(1), GameInfo.g_xListSong[index].GetPlayCount(2), m_iTotalRcvCoin ); 
					SaveLocalSongData( GameInfo.g_iMusicIndex, GameInfo.g_xListSong[index].GetScore(), GameInfo.g_xListSong[index].GetPlayCount(0), GameInfo.g_xListSong[index].GetPlayCount(1), GameInfo.g_xListSong[index].GetPlayCount(2), m_iTotalRcvCoin );
					break;
				}
			}
			
			g_iTotalScore = 0;
			for( int index = 0; index < GameInfo.g_xListSong.Count; index++ )
			{
				g_iTotalScore += GameInfo.g_xListSong[index].GetScore();
			}
		}
		
		//User update
		if(netWork != null)
		{
			netWork.SendCurUserData();
		}
		
		if(netWork.m_bServer == false)
		{
			SaveLocalUserData();
		}
	}
	
	private void OnUpdateRankingResult( bool isError )
	{
		Debug.Log(isError);
	}
	
	/// <summary>
	/// Writes the song's best score, three play counts and coin total to PlayerPrefs under keys
	/// suffixed with the song index; skipped in server mode.
	/// </summary>
	private void SaveLocalSongData( int iIndex, int iScore, int iEasyPlayCount, int iNormalPlayCount, int iHardPlayCount, int iTotalRcvCoin )
	{
		if(netWork.m_bServer == true)
		{
			return;
		}
		PlayerPrefs.SetInt( "SongScore" + iIndex.ToString(), iScore );
		PlayerPrefs.SetInt( "PlayCountEasy" + iIndex.ToString(), iEasyPlayCount );
		PlayerPrefs.SetInt( "PlayCountNormal" + iIndex.ToString(), iNormalPlayCount );
		PlayerPrefs.SetInt( "PlayCountHard" + iIndex.ToString(), iHardPlayCount );
		PlayerPrefs.SetInt( "TotalRcvCoin" + iIndex.ToString(), iTotalRcvCoin );
	}
	
	/// <summary>
	/// Stores the current song, language, coins and total score in GameInfo and PlayerPrefs;
	/// skipped in server mode.
	/// </summary>
	private void SaveLocalUserData()
	{
		if(netWork.m_bServer == true)
		{
			return;
		}
		GameInfo.g_xUserInfo.SetUserCurSong( (byte) GameInfo.g_iMusicIndex );
		GameInfo.g_xUserInfo.SetUserCurLang( (byte) GameInfo.g_iWordIndex );
		
		PlayerPrefs.SetInt( "UserCurSong", GameInfo.g_iMusicIndex );
		PlayerPrefs.SetInt( "UserCurLang", GameInfo.g_iWordIndex );
		PlayerPrefs.SetInt( "UserCurCoin", GameInfo.g_xUserInfo.GetCoin() );
		PlayerPrefs.SetInt( "TotalScore", GameInfo.g_xUserInfo.GetTotalScore() );
	}
	
	/// <summary>
	/// Adds or removes life, clamped to 0 through m_iMaxLife (100); reaching 0 sets game over and
	/// arms a 0.005 second result delay.
	/// </summary>
	public void AddtiveLife(int iAddLife)
	{
		g_iLife += iAddLife;
		if (g_iLife > m_iMaxLife)
			g_iLife = m_iMaxLife;
			
		if (g_iLife < 0)
			g_iLife = 0;
		
		if (g_iLife <= 0)
		{
			m_bGameClear = false;
			m_bGameOver = true;
			SetResultTimer(0.005f);
		}
	}
	
	public bool GetMouseStatus(int iIndex)
	{
		return m_bTouchBlockHit[iIndex];
	}
	
	//Tag = logic
	public void SetScore(int iDefaultScore)
	{
		g_iBaseScore = iDefaultScore;
	}
	
	public void AddScore()
	{
		// Adds the base points from SetScore times the combo multiplier, so base 100 at combo 35
		// adds 300.
		g_iScore += g_iBaseScore * m_iMultiple;
	}
	
	/// <summary>
	/// Showtime points count toward both the showtime total and the main score and skip the
	/// multiplier.
	/// </summary>
	public void AddShowTimeScore(int iAdd)
	{
		g_iShowTimeScore += iAdd;
		g_iScore += iAdd;
		netWork.PlaySound(8, GameInfo.g_fVolumeEffect);
	}

	/// <summary>
	/// Adds to the combo, or resets it when 0 is passed, keeps the best combo and picks the
	/// multiplier: under 20 gives 1, 20 gives 2, 30 gives 3, 40 gives 4 and 80 gives 8. The frame
	/// offset is 0.8 - 0.2x, so combo 35 gives x 2, multiplier 3 and offset 0.4.
	/// </summary>
	public void AddCombo(int iAddCombo)
	{
		int x = 0;
		g_iCombo += iAddCombo;
		if (iAddCombo == 0)
		{
			g_iCombo = 0;
		}

		if (g_iCombo > g_iMaxCombo)
			g_iMaxCombo = g_iCombo;

		if (iAddCombo == 0)
			g_iCombo = 0;
		
		if (g_iCombo >= 80)
		{
			x = 4;
			m_iMultiple = 8;
		}
		else if (g_iCombo >= 40)
		{
			x = 3;
			m_iMultiple = 4;
		}
		else if (g_iCombo >= 30)
		{
			x = 2;
			m_iMultiple = 3;
		}
		else if (g_iCombo >= 20)
		{
			x = 1;
			m_iMultiple = 2;
		}
		else
		{
			x = 0;
			m_iMultiple = 1;
		}

		m_gObjMultiple.renderer.material.mainTextureOffset = new Vector2(0, 0.8f - (x * 0.2f));
	}
	
	public void SetBlockVisibleTime(int iIndex, float fTime)
	{
		// Overrides a lane's press window length, which InGameTimer counts down.
		m_fVisibleTimer[iIndex] = fTime;
	}

	public void PlayBlockSound(string szTag, string szKind)
	{
		// Tags 1 and 2 choose a hit sound by kind (0, 1 or 2) and flash the side planes; any other
		// tag plays sound 5, the same sound as an unhit press.
		if (szTag == "1" || szTag == "2")
		{
			if (szKind == "0")
				netWork.PlaySound(4, m_fVolumeEffect);
				
			if (szKind == "1")
				netWork.PlaySound(13, m_fVolumeEffect);
				
			if (szKind == "2")
				netWork.PlaySound(6, m_fVolumeEffect);

			SetVisibleSideUI();
		}
		else
		{
			netWork.PlaySound(5, m_fVolumeEffect);
		}
	}
	
	public void SetEnglishPlane(int iIndex, string szTag, string szKind)
	{
		// Marks the lane as hit, so InGameTimer plays no miss sound, and tags the lane's next word
		// button, cycling through the three.
		m_bBlockHit[iIndex] = true;//성공처리
		 
		switch(iIndex)
		{
		case 0:
			m_gObjBtWordArrayLeft[m_iBtWordIndexLeft].tag = szTag;
			m_iBtWordIndexLeft++;
			if(m_iBtWordIndexLeft == m_gObjBtWordArrayLeft.Length)
				m_iBtWordIndexLeft = 0;
			break;
		case 1:
			m_gObjBtWordArrayCenter[m_iBtWordIndexCenter].tag = szTag;
			m_iBtWordIndexCenter++;
			if(m_iBtWordIndexCenter == m_gObjBtWordArrayCenter.Length)
				m_iBtWordIndexCenter = 0;
			break;
		case 2:
			m_gObjBtWordArrayRight[m_iBtWordIndexRight].tag = szTag;
			m_iBtWordIndexRight++;
			if(m_iBtWordIndexRight == m_gObjBtWordArrayRight.Length)
				m_iBtWordIndexRight = 0;
			break;
		}
	}
	
	public void SetMainTargetWordTex()
	{
		// Advances the current word by one letter and tags the English plane SetTex. On the last
		// letter it adds 3 life, starts the one-second next-wave delay and marks the retry dot;
		// calls during that delay are ignored.
		if (m_fNextWaveTimer > 0)
			return;
			
		if (m_iCurChoiceIndex < m_iWordLength)
			m_iCurChoiceIndex++;

		m_gObjEnglishPlane.tag = "SetTex";
		
		if (m_iCurChoiceIndex >= m_iWordLength && m_fNextWaveTimer == 0)
		{
			AddtiveLife(3);
			m_fNextWaveTimer = 1.0f;
			SetDot(m_iCurWaveRetry);
		}
	}
	
	//Debug
	private void CreateTestObj()
	{
		if (m_fTestObjTimer <= 0)
		{
			Instantiate(m_gObjTarget);
			//beats per second
			m_fTestObjTimer = Random.Range(1, 5);
		}
		else
		{
			m_fTestObjTimer -= Time.deltaTime;
		}
	}

	private void ChoiceBt(int iIndex, int iTouchIndex)
	{
		// Touch press for a lane, once per finger hold: m_fMouseDownTimer goes to 10 and only
		// KeyInput resets it on release. Hides the base button, enables the collider for 0.2
		// seconds and clears the lane's hit flag.
		if (m_fMouseDownTimer[iTouchIndex] > 9)
			return;

		m_gObjBaseBt[iIndex].gameObject.active = false;
		m_gObjBtColliderArray[iIndex].gameObject.active = true;
		m_fVisibleTimer[iIndex] = 0.2f;

		m_fMouseDownTimer[iTouchIndex] = 10;
		m_bBlockHit[iIndex] = false;
	}
	
	private void ChoiceBt(int iIndex)
	{
		// Mouse and key press: the same lane swap without the per-finger gate.
		m_gObjBaseBt[iIndex].gameObject.active = false;
		m_gObjBtColliderArray[iIndex].gameObject.active = true;
		m_fVisibleTimer[iIndex] = 0.2f;
		m_bBlockHit[iIndex] = false;
	}

	//Effect
	private void SetEffect()
	{
		// For each held slot, shows the hold effect at the touch point or lane collider and fires
		// a one-shot when its state is 0. On the touch path GetMultiTouchPos also performs the
		// lane press, so touches reach ChoiceBt through here; later calls during the same hold are
		// stopped by the finger gate.
		float fTime = 0.5f;
		//down re play logic
		for(int i = 0; i < 3; i++)
		{
			if (m_bMouseDown[i])//bt down
			{
				// When the hold effect is just starting, particles left from before are cleared
				// first.
				if (!m_gObjBtDownRePlay[i].gameObject.active && GameInfo.g_bLowRender)
					m_gObjBtDownOneShot[i].particleEmitter.ClearParticles();

				if (!m_gObjBtDownRePlay[i].gameObject.active && !GameInfo.g_bLowRender)
				{
					m_gObjBtDownRePlayUpring[i].particleEmitter.ClearParticles();
					m_gObjBtDownOneShotRing[i].particleEmitter.ClearParticles();
					m_gObjBtDownOneShotPillar[i].particleEmitter.ClearParticles();
				}

				if (m_bIsiOS)
				{
					m_gObjBtDownRePlay[i].gameObject.SetActiveRecursively(true);
					m_gObjBtDownRePlay[i].transform.position = GetMultiTouchPos(i) + new Vector3(0, 0, 778.8225f);
					
					if (m_fOneShotTimer[i] == 0)
					{
						m_gObjBtDownOneShot[i].transform.position = GetMultiTouchPos(i) + new Vector3(0, 0, 778.8225f);
						m_fOneShotTimer[i] = fTime;
					}
				}
				else
				{
					m_gObjBtDownRePlay[i].gameObject.SetActiveRecursively(true);
					m_gObjBtDownRePlay[i].transform.position = m_gObjBtColliderArray[i].transform.position;
					if (m_fOneShotTimer[i] == 0)
					{
						m_gObjBtDownOneShot[i].gameObject.SetActiveRecursively(true);
						m_gObjBtDownOneShot[i].transform.position = m_gObjBtColliderArray[i].transform.position;
						m_fOneShotTimer[i] = fTime;
					}
				}
			}
			else//up
			{
				// A released slot hides the hold effect and re-arms a spent one-shot from -10 to
				// 0.
				m_gObjBtDownRePlay[i].gameObject.SetActiveRecursively(false);
				
				if (m_fOneShotTimer[i] == -10)
					m_fOneShotTimer[i] = 0;
			}
		}
	}
	
	public void VisibleOneShotEffect(int iIndex)
	{
		// Starts the lane's one-shot at its collider with 0.5 seconds; InGameTimer shows it on its
		// next tick.
		m_gObjBtDownOneShot[iIndex].transform.position = m_gObjBtColliderArray[iIndex].transform.position;
		m_fOneShotTimer[iIndex] = 0.5f;
	}
	
	public Vector3 GetMultiTouchPos(int iIndex)
	{
		// Casts this camera's ray through the stored touch; a base button hit presses that lane
		// and marks it touched, a collider hit only marks it. Returns the hit point with z 0, or
		// (0, 10000, 0) on a miss.
		RaycastHit hit = new RaycastHit();
		Ray ray = GetComponent<Camera>().ScreenPointToRay (m_Touch[iIndex].position);
		Vector3 vSelectPos = new Vector3(0,0,0);
				
		if (Physics.Raycast (ray, out hit, 3000.0f))
		{
			vSelectPos = hit.point;
			vSelectPos.z = 0;
			if (hit.transform.name == "BaseBtLeft")
			{
				m_bTouchBlockHit[0] = true;
				ChoiceBt(0, iIndex);
			}
			if (hit.transform.name == "BaseColliderLeft")
				m_bTouchBlockHit[0] = true;
				
			if (hit.transform.name == "BaseBtCenter")
			{
				m_bTouchBlockHit[1] = true;
				ChoiceBt(1, iIndex);
			}
			if (hit.transform.name == "BaseColliderCenter")
				m_bTouchBlockHit[1] = true;
				
			if (hit.transform.name == "BaseBtRight")
			{
				m_bTouchBlockHit[2] = true;
				ChoiceBt(2, iIndex);
			}
			if (hit.transform.name == "BaseColliderRight")
				m_bTouchBlockHit[2] = true;
		}
		else
		{
			vSelectPos = new Vector3(0, 10000, 0);
		}
		
		return vSelectPos;
	}

	private void KeyInput ()
	{
		// Touch path: every frame clears the held states, sets one per live touch with fingerId 0
		// to 2, and resets the finger gate for fingers that lifted. Otherwise a mouse click on a
		// layer 0 base button or the left, down and right arrows press lanes 0, 1 and 2, and mouse
		// up releases all lanes.
		int i;
		bool[] bBuf = new bool[3];
		RaycastHit hit = new RaycastHit();
		
		if (m_bIsiOS)
		{
			for (i = 0; i < 3; i++)
			{
				bBuf[i] = m_bMouseDown[i];
				m_bMouseDown[i] = false;
				m_bTouchBlockHit[i] = false;
			}
			
			foreach(Touch touch in Input.touches)
			{
				//Ended, Cancel
				if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
				{
					// A fingerId above 2 is not tracked.
					if (touch.fingerId > 2)
						continue;

					m_bMouseDown[touch.fingerId] = true;
					m_Touch[touch.fingerId] = touch;
				}
			}
			
			for (i = 0; i < 3; i++)
			{
				if (bBuf[i] && !m_bMouseDown[i])
				{
					m_fMouseDownTimer[i] = 0;
				}
			}
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = camera.ScreenPointToRay (Input.mousePosition);
				if (Physics.Raycast (ray, out hit, 5000))
				{
					if (hit.transform.gameObject.layer == 0 && hit.transform.name == "BaseBtLeft")
					{
						ChoiceBt(0);
						m_bMouseDown[0] = true;
					}
					if (hit.transform.gameObject.layer == 0 && hit.transform.name == "BaseBtCenter")
					{
						m_bMouseDown[1] = true;
						ChoiceBt(1);
					}
					if (hit.transform.gameObject.layer == 0 && hit.transform.name == "BaseBtRight")
					{
						m_bMouseDown[2] = true;
						ChoiceBt(2);
					}
				}
			}
			
			if (Input.GetMouseButtonUp(0))
			{
				for (i = 0; i < 3; i++)
					m_bMouseDown[i] = false;
			}
			
			if (Input.GetKeyDown(KeyCode.LeftArrow))
			{
				m_bMouseDown[0] = true;
				ChoiceBt(0);
			}
			
			if (Input.GetKeyDown(KeyCode.DownArrow))
			{
				m_bMouseDown[1] = true;
				ChoiceBt(1);
			}
			
			if (Input.GetKeyDown(KeyCode.RightArrow))
			{
				m_bMouseDown[2] = true;
				ChoiceBt(2);
			}

			if (!Input.GetMouseButtonDown(0))
			{
				if (Input.GetKeyUp(KeyCode.LeftArrow))
					m_bMouseDown[0] = false;
					
				if (Input.GetKeyUp(KeyCode.DownArrow))
					m_bMouseDown[1] = false;
					
				if (Input.GetKeyUp(KeyCode.RightArrow))
					m_bMouseDown[2] = false;
			}
		}
	}
	
	private void WordReplay()
	{
		// Plays the current word's voice up to m_iMaxWordReplayCount (2) times per wave, waiting
		// the clip length between plays; with a 0.8 second clip the second play starts about 0.8
		// seconds after the first. A missing clip leaves the wait at 0 and still counts as played.
		if (!m_bWordReplay)
			return;
		
		if (m_fCurWordPlayLength > 0)
		{
			m_fCurWordPlayLength -= Time.deltaTime;
			return;
		}
		
		if (m_iCurWordReplayCount < m_iMaxWordReplayCount && m_fCurWordPlayLength <= 0)
		{
			WordSoundPlayer(m_iWaveIndex[m_iWave]);
			m_iCurWordReplayCount++;
		}
		
		if (m_iCurWordReplayCount == m_iMaxWordReplayCount)
			m_bWordReplay = false;
	}

	private void NextWave(bool bAddWave)
	{
		// true moves to the next word and clears retries and the dot; false replays the same word.
		// After the last word m_iWave wraps to 0.
		if (bAddWave)
		{
			m_iWave++;
			m_iCurWaveRetry = 0;
			SetDot(-1);
		}
		else
			m_iCurWaveRetry++;
		
		if (m_iWave == m_iMaxWordCount)
			m_iWave = 0;

		m_szCurWord = m_EnglishWord[m_iWaveIndex[m_iWave]];
		m_szCurMean = m_MeanWord[m_iWaveIndex[m_iWave]];
		
		m_gObjMeanText.GetComponent<TextMesh>().text = m_szCurMean;
		m_gObjMeanText.gameObject.active = false;
		
		m_bWordReplay = true;
		m_fCurWordPlayLength = 0;
		m_iCurWordReplayCount = 0;
		m_iCurChoiceIndex = 0;

		m_iWordLength = m_szCurWord.Length;
		
		// The word is carried in the names of the English plane and all nine word buttons, each
		// tagged Reset, and the meaning text stays hidden until Update sees the plane's tag
		// change.
		m_gObjEnglishPlane.name = m_szCurWord;//check tag
		m_gObjEnglishPlane.tag = "Reset";//for base!

		for(int i = 0; i < 3; i++)
		{
			m_gObjBtWordArrayLeft[i].name = m_szCurWord;
			m_gObjBtWordArrayLeft[i].tag = "Reset";
			m_gObjBtWordArrayRight[i].name = m_szCurWord;
			m_gObjBtWordArrayRight[i].tag = "Reset";
			m_gObjBtWordArrayCenter[i].name = m_szCurWord;
			m_gObjBtWordArrayCenter[i].tag = "Reset";
		}
	}
	
	private void RandomWordList()
	{
		// Fills the order with 0 to m_iMaxWordCount - 1, then makes 100 random swaps within that
		// range; a swap can pick the same slot twice.
		for(int i = 0; i < m_iMaxWordCount; i++)
			m_iWaveIndex[i] = i;
		
		for(int i = 0; i < 100; i++)//100 = shuffle
		{
			int iBuf = 0;
			int iRandom1 = Random.Range(0, m_iMaxWordCount);
			int iRandom2 = Random.Range(0, m_iMaxWordCount);
			
			iBuf = m_iWaveIndex[iRandom1];
			m_iWaveIndex[iRandom1] = m_iWaveIndex[iRandom2];
			m_iWaveIndex[iRandom2] = iBuf;
		}
	}
	
	/// <summary>
	/// Reads the Index, Word and Mean tags. Each Index moves to the next slot, with iCount starting
	/// at -1, and m_iMaxWordCount ends up as the number of words, capped at 100. Word sounds load
	/// from _WordSound under the word's own text.
	/// </summary>
	private void SetWordList()
	{
		//load xml info
		int iCount = -1;
		TextAsset EnglishWordStream = Resources.Load("_RhythmWordData/RhythmWord_" + m_iWordIndex.ToString() + "_" + m_iMusicIndex.ToString()) as TextAsset; //set level
		m_cXml.SetXmlfile(EnglishWordStream.text);
		// Words load only while the first slot is still empty.
		if(m_EnglishWord[0] == null)
		{

			while (m_cXml.Read())
			{
				if (m_cXml.GetIsOpeningTag())
				{
					if (m_cXml.GetTagName()=="Index")
					{
						iCount++;
						m_iMaxWordCount = iCount + 1;
						if (m_iMaxWordCount > 100)
							m_iMaxWordCount = 100;

						// After 100 words iCount stays at 99, so further words overwrite the last
						// slot.
						if (iCount == m_EnglishWord.Length)
							iCount = m_EnglishWord.Length - 1;
					}

					if (m_cXml.GetTagName()=="Word")
					{
						m_EnglishWord[iCount] = m_cXml.GetContentName();
                        m_WordSoundArray[iCount] = Resources.Load("_WordSound/" + m_EnglishWord[iCount]) as AudioClip;		
					}
					
					if (m_cXml.GetTagName()=="Mean")
					{
						m_MeanWord[iCount] = m_cXml.GetContentName();
					}
				}
			}
		}
	}
  
	private void LoadScene(string szSceneName, string szTag)
	{
		// Plays effect sound 3, shows the loading window with szTag and loads the scene
		// asynchronously.
		netWork.PlayEffectSound(3, GameInfo.g_fVolumeEffect);
		netWork.ShowLoadingWindow(true, szTag);
		Application.LoadLevelAsync(szSceneName);
	}
	
	private void CheckSceneLoading()
	{
		// Hides the server info and loading window on the first update with no level loading, then
		// clears m_bSceneLoading so this does not run again this round.
		if (!m_bSceneLoading)
			return;
			
		if (!Application.isLoadingLevel && m_bSceneLoading)
		{
			netWork.ShowServerInfo(0, false);
			netWork.ShowLoadingWindow(false);
		}
			
		m_bSceneLoading = Application.isLoadingLevel;
	}
	
	private void CheckFPS()
	{
		if (m_fTimerFPS > 1)
		{
			m_fTimerFPS = 0;
			m_fFPS = m_fTemp - 1;
			m_fTemp = 0;

			if (m_fBefFPS > m_fFPS && Time.time > (m_fSceneTime + 5))
			{
				m_fBefFPS = m_fFPS;
				if (!m_bGameClear && !m_bGameOver)
					m_szLog = m_fBefFPS.ToString();
			}
		}
		else
		{
			m_fTimerFPS += Time.deltaTime;
			m_fTemp++;
		}
	}
}

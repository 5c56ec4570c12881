/*
 * Builds and runs the stage play-list screen. Start loads the stage table and one word-set table
 * from a bundled text resource, then waits a frame. RcvServerResult marks owned stages from server
 * song data or from PlayerPrefs, then builds a purchased block and a buy block for each stage
 * under one parent that scrolls vertically. Start calls RcvServerResult itself only when no server
 * is in use. Each frame, Update polls clicks through CheckButton, which sends button names to
 * BtAction, and it moves the list by scroll-bar drag, pointer drag or a decaying fling. The list's
 * y is always recomputed from the scroll bar's y, so the bar is the single position state.
 */
using UnityEngine;
using System.Collections;

public class PlayListCamera : MonoBehaviour
{
    /// <summary>
    /// Name of the object hit on press. On release, BtAction runs only if the pointer is over an
    /// object with this same name, so a click needs press and release on one object.
    /// </summary>
    private string m_szMenuName;

    /// <summary>
    /// Difficulty index 0 to 2, set by SetGameLevel and used by GetReturnCoin to pick a return-coin
    /// column.
    /// </summary>
    private int m_iGameLevel;	// 게임 가능한 스테이지 판단.
    private XmlReader m_cXml;
    private int m_iWordsetCount;		//영어, 한글
    /// <summary>
    /// Raw word-set records, one per '/'-terminated segment. Only comma field 1 of each record is
    /// kept, in m_szWordsetName.
    /// </summary>
    private string[] m_szWordsetInfo;
    /// <summary>
    /// Indexed by GameInfo.g_iWordIndex. It is used for the on-screen name, block subtitles and the
    /// value handed to the next scene.
    /// </summary>
    private string[] m_szWordsetName;
    //---------- volume ------------
    private int m_iStageCount;	// 전체 스테이지 레벨
    /// <summary>
    /// Raw '/'-terminated stage records. InputTextInfo splits each on commas into the parallel
    /// arrays below, and all of them have length m_iStageCount.
    /// </summary>
    private string[] m_szStageInfo;
    /// <summary>
    /// "0" means not owned and shows the buy block. Any other value shows the purchased block.
    /// RcvServerResult overwrites the file value from server or PlayerPrefs data.
    /// </summary>
    private string[] m_szStageBuy;
    private string[] m_szStageTitle;
    private string[] m_szStageTheme;
    /// <summary>
    /// Price and the three per-difficulty return coins are kept as text and parsed with
    /// Convert.ToInt32 when used. Text that isn't a number throws FormatException.
    /// </summary>
    private string[] m_szStagePrice;
    private string[] m_szStageReturn0;
    private string[] m_szStageReturn1;
    private string[] m_szStageReturn2;

    public GameObject m_gObjStageP_Prefab;
    public GameObject m_gObjStageB_Prefab;

    // 스크롤바 관련
    private bool m_bScroll;
    /// <summary>
    /// World-space y offset between the scroll button and the pointer at press. Adding it back
    /// while dragging keeps the button from jumping to centre on the pointer.
    /// </summary>
    private float m_fDownGabY;
    private float m_fMoveRateY;
    private float m_fMoveLength;
    private GameObject m_gObjStageParent;	// 스테이지 부모를 가지고 있음 (y 움직임 전용)
    private GameObject m_gObjScrollBt;	// 스크롤
    /// <summary>
    /// The selected difficulty button is tagged "1" and the others "0".
    /// </summary>
    private GameObject[] m_gObjBtGameLevel = new GameObject[3];		// 쉬움, 보통, 어려움 버튼
    private GameObject[] m_gObjStageP;	// 구입한 스테이지
    private GameObject[] m_gObjStageB;	// 구매할 스테이지
    /// <summary>
    /// While this popup is active, any running fling is cancelled and no new fling starts.
    /// </summary>
    public GameObject m_gObjPopup;

    public GameObject m_gobjPopupNeed;
    /// <summary>
    /// Taken from GameInfo.g_szServerInfo[7] and passed to the purchase popup through
    /// GameInfo.g_szPopupMessage.
    /// </summary>
    private string m_szPopupInfoMessage;

    private GameObject m_gObjMainCoin;
    private GameObject m_gObjTextWordsetName;

    private ServerClient netWork;
    //------------ touch ---------------
    private bool m_bTouchScroll;
    private Vector3 m_vMouseDownPos;		// 처음 터치 좌표.
    private Vector3 m_vMouseUpPos;			// 마지막에 터치 땐 좌표.
    /// <summary>
    /// Signed bar step per frame. A positive value raises the scroll bar, which lowers the list.
    /// </summary>
    private float m_fTouchMovePower;		// 휘었을 때 감속 값.
    /// <summary>
    /// Press time. It gives the fling speed and the 0.25 s hold cutoff.
    /// </summary>
    private float m_fDownTime;
    private bool m_bMouseDown;			// 다운 후 마지막에 띠는 변수를 못찾아감
    private Vector3 m_vMouseMovePos;		// 속도 체크시에 이전 위치에서 상대적으로 바뀌지 않으면 무시

    void Awake()
    {
        // Awake runs before every Start in the scene, so these defaults are in place before Start
        // reads GameInfo.
        GameInfo.InitDefaultValue("_PlayList");
    }

    public void ShowPopupNeed()
    {
        // Hides the purchase popup before playing sound 2 and showing server-info message 11.
        m_gObjPopup.gameObject.SetActiveRecursively(false);
        netWork.PlaySound(2, GameInfo.g_fVolumeEffect);
        netWork.ShowServerInfo(11, true, 0);
    }

    public void ResetCoin()
    {
        // The MainCoin lookup is cached, so the scene search runs only while the field is still
        // null.
        if (m_gObjMainCoin == null)
        {
            m_gObjMainCoin = GameObject.Find("MainCoin");
        }
        m_gObjMainCoin.GetComponent<TextMesh>().text = GameInfo.g_xUserInfo.GetCoin().ToString();
    }

    IEnumerator Start()
    {
        // The XmlReader must be fetched before ReadStageInfo, because ReadStageInfo feeds it the
        // resource text.
        m_cXml = GetComponent<XmlReader>();

        m_gObjMainCoin = GameObject.Find("MainCoin");

        if (netWork == null && GameObject.Find("ServerClient"))
        {
            netWork = GameObject.Find("ServerClient").GetComponent<ServerClient>();
        }
        if (netWork.m_bServer == true)
        {
            netWork.RequestUserData("_PlayList");
        }
        netWork.PlayMenuBGM();
        m_gObjBtGameLevel[0] = GameObject.Find("_BtLevelEasy");
        m_gObjBtGameLevel[1] = GameObject.Find("_BtLevelNormal");
        m_gObjBtGameLevel[2] = GameObject.Find("_BtLevelHard");

        // The stage table goes first, then one word-set table: language 0 reads the Kor tag and
        // any other value reads the Eng tag. RcvServerResult needs both tables loaded.
        ReadStageInfo("GameDefaultSet", "StageInfo");
        if (GameInfo.g_iLanguage == 0)
        {
            ReadStageInfo("GameDefaultSet", "WordSetInfo_Kor");
        }
        else
        {
            ReadStageInfo("GameDefaultSet", "WordSetInfo_Eng");
        }

        m_szPopupInfoMessage = GameInfo.g_szServerInfo[7];

        // Yielding a plain int makes Unity resume the coroutine on the next frame.
        yield return 10;
        if (netWork.m_bServer == false)
        {
            // With no server there is no reply to wait for, so result handling and hiding the
            // loading window happen here.
            RcvServerResult();
            netWork.ShowLoadingWindow(false);
        }
    }

    public void RcvServerResult()
    {
        // Server mode takes ownership and scores from the downloaded song list. Local mode reads
        // one PlayerPrefs key per stage.
        if (netWork.m_bServer == true)
        {
            CheckServerInfo();		// 서버 유저 데이터 업데이트
        }
        else
        {
            netWork.UpdateLocalUserData();		// 로컬 유저 데이터 갱신.
            for (int i = 0; i < m_iStageCount; i++)
            {
                // Stage 2 reads key "SongBuy2", for example. A missing key returns "0", so that
                // stage shows its buy block.
                m_szStageBuy[i] = PlayerPrefs.GetString("SongBuy" + i.ToString(), "0");
            }
        }

        m_gObjTextWordsetName = GameObject.Find("WordsetName");
        m_gObjTextWordsetName.GetComponent<TextMesh>().text = m_szWordsetName[GameInfo.g_iWordIndex];

        // Track length for the stage list: blocks are 188 units apart and 613 is the
        // visible span, so with 10 stages the list can travel 1880 - 613 = 1267 units. With 3
        // stages or fewer this is zero or negative and the list is never moved.
        m_fMoveLength = (m_iStageCount * 188) - 613;
        // Converts scroll-bar travel into list travel, because the bar also moves over 613 units
        // (260 down to -353). With 10 stages, 1267 / 613 ≈ 2.1 list units per bar unit.
        m_fMoveRateY = m_fMoveLength / 613;	// 493,35714 Mouse Value

        // Each time results arrive, difficulty resets to easy and the button tags are redrawn to
        // match.
        SetGameLevel(0);

        // Must come after the buy flags and word-set name are final, because block names and
        // visibility are built from them here.
        SetStageBlock();	// 스테이지 구매 버튼 생성
        GameObject.Find("_BtPlayList").tag = "1";
        ResetCoin();
    }

    private void CheckServerInfo()
    {
        if (netWork.m_bServer == false) return;

        // Sizes the score array to the stage count before scores are written into it by stage
        // index.
        GameInfo.SetScoreArray(m_iStageCount);

        if (GameInfo.g_xListSong != null)
        {
            for (int i = 0; i < GameInfo.g_xListSong.Count; i++)
            {
                int iIndex = GameInfo.g_xListSong[i].GetIndex();
                int iScore = GameInfo.g_xListSong[i].GetScore();
                // Server entries with an index beyond the stage table are skipped.
                if (iIndex >= m_szStageBuy.Length) continue;
                // Each server entry marks its stage owned. If an index repeats, the later entry's
                // score wins.
                m_szStageBuy[iIndex] = "1";
                GameInfo.g_iScoreArray[iIndex] = iScore;
            }
        }
    }

    void Update()
    {
        // CheckButton runs first so a press in this frame sets the drag flags before ScrollMove
        // and the drag step read them.
        CheckButton();
        ScrollMove();

        // 스크롤 관성 적용
        if (m_fTouchMovePower != 0f)
        {
            TouchMove(m_fTouchMovePower);		// 계산된 파워 만큼 좀씩 마지막 값으로

            // Power decays toward zero by 20 units per second and is clamped so it never crosses
            // sign. A power of 3 stops after 3 / 20 = 0.15 s.
            if (m_fTouchMovePower > 0f)
            {
                m_fTouchMovePower -= Time.deltaTime * 20f;
                if (m_fTouchMovePower < 0f) m_fTouchMovePower = 0f;
            }
            if (m_fTouchMovePower < 0f)
            {
                m_fTouchMovePower += Time.deltaTime * 20f;
                if (m_fTouchMovePower > 0f) m_fTouchMovePower = 0f;
            }
            // 파워 계산되는 도중에 팝업 올라오면 초기화 한다.
            if (m_gObjPopup.gameObject.active == true)
            {
                m_fTouchMovePower = 0f;
            }
        }

        if (m_bMouseDown == true)
        {
            // Drag easing. Each frame the bar moves by half the remaining pointer gap, inverted,
            // and the reference point moves by the same half. A 10-pixel upward move gives -5,
            // then -2.5 and so on, summing to -10 bar units.
            if (Input.mousePosition.y != m_vMouseMovePos.y)
            {
                float fTouchMoveY = (Input.mousePosition.y - m_vMouseMovePos.y) * -0.5f;
                TouchMove(fTouchMoveY);
                // Direct dragging cancels any fling and enables TouchMove. It also blocks the
                // click that would otherwise fire on release.
                m_fTouchMovePower = 0f;
                m_bTouchScroll = true;
                m_vMouseMovePos.y -= fTouchMoveY;
                // Snaps the reference onto the pointer once it is within 0.5 units, which ends the
                // halving tail.
                if (Vector3.Distance(m_vMouseMovePos, Input.mousePosition) < 0.5f)
                {
                    m_vMouseMovePos = Input.mousePosition;
                }
            }
        }
    }

    private void ScrollMove()
    {
        // Runs only between a press on _ScrollBt and the next release.
        if (m_bScroll == false) return;
        Vector3 scrollPos = new Vector3(0, 0, 0);
        scrollPos = camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -1));
        scrollPos += new Vector3(0, m_fDownGabY, 0);
        // Clamps to the bar's track, 260 at the top and -353 at the bottom. At 260 the list sits
        // at y 0, and at -353 it sits at 613 * m_fMoveRateY, which equals m_fMoveLength.
        if (scrollPos.y > 260) scrollPos.y = 260;
        if (scrollPos.y < -353f) scrollPos.y = -353f;
        m_gObjScrollBt.transform.position = new Vector3(m_gObjScrollBt.transform.position.x, scrollPos.y, m_gObjScrollBt.transform.position.z);
        if (m_fMoveLength > 0f)
        {
            m_gObjStageParent.transform.position = new Vector3(m_gObjStageParent.transform.position.x, (260f - m_gObjScrollBt.transform.position.y)
                                                                            * m_fMoveRateY, m_gObjStageParent.transform.position.z);
        }
    }

    private void TouchMove(float fMove)
    {
        // Uses the same clamp and mapping as ScrollMove, but moves the bar by a relative step
        // instead of following the pointer.
        if (m_bTouchScroll == false) return;
        float fScrollMoveY = m_gObjScrollBt.transform.position.y + fMove;
        Vector3 scrollPos = new Vector3(0, fScrollMoveY, 0);
        // 스크롤 바 한계
        if (scrollPos.y > 260) scrollPos.y = 260;
        else if (scrollPos.y < -353f) scrollPos.y = -353f;
        // 스크롤 바 이동
        m_gObjScrollBt.transform.position = new Vector3(m_gObjScrollBt.transform.position.x, scrollPos.y, m_gObjScrollBt.transform.position.z);
        // 플레이 리스트 이동
        if (m_fMoveLength > 0f)
        {
            m_gObjStageParent.transform.position = new Vector3(m_gObjStageParent.transform.position.x, (260f - m_gObjScrollBt.transform.position.y) * m_fMoveRateY, m_gObjStageParent.transform.position.z);
        }
    }

    private bool CheckButton()
    {
        // While the loading window shows, no press or release is handled at all.
        if (netWork.GetLoadingWindowVisible() == true) return false;

        RaycastHit hit = new RaycastHit();
        bool bCheck = false;
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            m_bMouseDown = true;
            m_vMouseDownPos = Input.mousePosition;
            m_vMouseMovePos = Input.mousePosition;

            // Making the up position equal the down position keeps a stale release point from
            // feeding the fling distance.
            m_vMouseUpPos = m_vMouseDownPos;
            m_bTouchScroll = false;		// 시작시 스크롤 이동을 막는다. (펼쳐진 상태에서 이빨나가는 블럭 클릭시 패치된다.)
            m_fDownTime = Time.time;
            // Hits are limited to 5500 units along the camera ray.
            if (Physics.Raycast(ray, out hit, 5500f))
            {
                bCheck = true;
                m_szMenuName = hit.transform.name;
                if (m_szMenuName == "Bt_Pause") return false;
                // Objects tagged "Nor" are retagged "Down" on press.
                if (hit.transform.tag == "Nor")
                {
                    hit.transform.tag = "Down";		// "Down"
                }
                if (m_szMenuName == "_ScrollBt")
                {
                    Vector3 vScrollPos = camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -1));
                    // Offset between the bar and the pointer's world y at press. ScrollMove adds
                    // it back.
                    m_fDownGabY = (hit.transform.position.y - vScrollPos.y);
                }
                BtAction(m_szMenuName, true, hit);
                // A hit name of one character or less ends handling for this frame, so no release
                // check runs.
                if (m_szMenuName.Length <= 1) return false;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {	// 팝업이 꺼지면 지나가는 버그가 생김, 그로인해 움직임 버그 재현.
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            m_vMouseUpPos = Input.mousePosition;
            float fGabMousePos = Vector3.Distance(m_vMouseDownPos, m_vMouseUpPos);
            float fTouchTime = 0f;
            m_bMouseDown = false;
            // Any release ends scroll-bar dragging and pointer dragging, even when it lands on
            // nothing.
            m_bScroll = false;
            if (Physics.Raycast(ray, out hit, 5500f))
            {
                bCheck = true;
                if (hit.transform.name == m_szMenuName)
                {
                    // Because BtAction returns early when m_bTouchScroll is set, any vertical
                    // pointer movement during the press cancels the click.
                    BtAction(m_szMenuName, false, hit);
                }
            }
            if (fGabMousePos > 50 && m_szMenuName != "_ScrollBt" && m_gObjPopup.gameObject.active == false)
            {
                m_bTouchScroll = true;	// 터치 모션 다시 시작
                fTouchTime = Time.time - m_fDownTime;	// 누른 시간 체크, 이 시간으로 떼었을 때 계속 진행 버그 해결
                // Speed in pixels per second times deltaTime gives a per-frame bar step. For
                // example, 300 px in 0.2 s is 1500 px/s, which at 0.016 s frames gives 24 units. A
                // downward swipe makes it positive.
                m_fTouchMovePower = fGabMousePos / (Time.time - m_fDownTime);
                if (m_vMouseDownPos.y > m_vMouseUpPos.y) m_fTouchMovePower *= Time.deltaTime;
                else m_fTouchMovePower *= -Time.deltaTime;
                // A press held longer than 0.25 s counts as a slow drag, so no fling follows.
                if (fTouchTime > 0.25f)
                {
                    m_fTouchMovePower = 0f;	// 속도 감쇠
                }
            }
        }
        return bCheck;
    }

    private void LoadScene(string szSceneName)
    {
        netWork.PlayEffectSound(3, GameInfo.g_fVolumeEffect);
        netWork.ShowLoadingWindow(true);
        // The new scene loads asynchronously while the loading window covers the screen.
        Application.LoadLevelAsync(szSceneName);
    }

    private void BtAction(string szBtName, bool bPress, RaycastHit hit)
    {
        if (m_bTouchScroll == true) return;	// 터치 도중에는 버튼 클릭을 무시.
        // Press events select difficulty, start scroll-bar dragging and play the buy sound. All
        // navigation and purchase actions wait for release.
        if (bPress == true)
        {
            if (szBtName == "_BtLevelEasy")
            {
                SetGameLevel(0);
            }
            if (szBtName == "_BtLevelNormal")
            {
                SetGameLevel(1);
            }
            if (szBtName == "_BtLevelHard")
            {
                SetGameLevel(2);
            }
            if (szBtName == "_ScrollBt")
            {
                m_bScroll = true;
            }
            if (szBtName == "_BtBuy")
            {
                netWork.PlaySound(1, GameInfo.g_fVolumeEffect);
            }
        }
        else
        {
            if (szBtName == "_BtMainMenu")
            {
                LoadScene("_GameStart");
            }
            if (szBtName == "_BtWordSettings")
            {
                LoadScene("_WordSettings");
            }
            if (szBtName == "_BtRanking")
            {
                LoadScene("_Rankinglist");
            }

            if (szBtName == "_BtRubyShop")
            {
                if (Application.isWebPlayer == true)
                {
                    // In the web player, the shop scene is not loaded; server-info message 9 is
                    // shown instead.
                    netWork.ShowServerInfo(9, true, 2);
                }
                else
                {
                    LoadScene("_RubyShop");
                }
            }
            // Objects on layer 10 are handled as stage-block hits. A _BtBuy hit opens the purchase
            // popup, and any other name starts play.
            if (hit.transform.gameObject.layer == 10)
            {
                if (szBtName == "_BtBuy")
                {
                    // The buy button's parent is the stage block. The first character of its name,
                    // which SetObjInitName begins with the stage index, becomes the target index.
                    GameInfo.g_iTargetIndex = System.Convert.ToInt32(hit.transform.parent.name[0].ToString());
                    GameInfo.g_szTitleSub = hit.transform.parent.transform.FindChild("TitleSub").GetComponent<TextMesh>().text;
                    GameInfo.g_szTitle = hit.transform.parent.transform.FindChild("Title").GetComponent<TextMesh>().text;
                    // The price is parsed from the block's displayed Coin text, so that text must
                    // be an integer.
                    GameInfo.g_iPrice = System.Convert.ToInt32(hit.transform.parent.transform.FindChild("Coin").GetComponent<TextMesh>().text);
                    GameInfo.g_szPopupMessage = m_szPopupInfoMessage;
                    // The popup is tagged "0" before it is shown.
                    m_gObjPopup.tag = "0";
                    m_gObjPopup.gameObject.SetActiveRecursively(true);
                }
                else
                {
                    netWork.StopMenuBGM();
                    netWork.PlayEffectSound(2, GameInfo.g_fVolumeEffect);
                    // Hands the selected stage, titles, difficulty, return coin and word-set name
                    // to the next scene through GameInfo.
                    GameInfo.g_iMusicIndex = System.Convert.ToInt32(szBtName[0].ToString());
                    GameInfo.g_szTitleSub = hit.transform.FindChild("TitleSub").GetComponent<TextMesh>().text;
                    GameInfo.g_szTitle = hit.transform.FindChild("Title").GetComponent<TextMesh>().text;
                    GameInfo.g_iGameLevel = m_iGameLevel;
                    GameInfo.g_iReturnCoin = GetReturnCoin(m_iGameLevel, GameInfo.g_iMusicIndex);
                    GameInfo.g_szWordsetName = m_szWordsetName[GameInfo.g_iWordIndex];

                    // 서버체크 했을때만 읽어와서 인게임이동
                    if (netWork.m_bServer == true)
                    {
                        netWork.RequestUserData("_InGame");
                    }
                    else
                    {
                        netWork.UpdateLocalUserData();
                        LoadScene("_InGame");
                    }
                    netWork.ShowLoadingWindow(true);
                }
            }
            if (GameInfo.g_bLiteVersion == true)
            {
                if (szBtName == "_BtGetFullVersionClose")
                {
                    hit.transform.parent.gameObject.SetActiveRecursively(false);
                    // Closing the banner hides its parent and stores "1" under "FullVersionIndex"
                    // followed by the parent's tag.
                    PlayerPrefs.SetString("FullVersionIndex" + hit.transform.parent.tag.ToString(), "1");
                }
                if (szBtName == "_BtGetFullVersion")
                {
                    Application.OpenURL("market://details?id=com.solrolin.RhythmVoca");
                }
            }
        }
    }

    /// <summary>
    /// The difficulty picks the column and iIndex picks the stage. For example, level 2 with stage
    /// 3 parses m_szStageReturn2[3]. Any other level falls back to the easy column.
    /// </summary>
    private int GetReturnCoin(int iGameLevel, int iIndex)
    {
        switch (iGameLevel)
        {
            case 0:
                return System.Convert.ToInt32(m_szStageReturn0[iIndex]);
            case 1:
                return System.Convert.ToInt32(m_szStageReturn1[iIndex]);
            case 2:
                return System.Convert.ToInt32(m_szStageReturn2[iIndex]);
            default:
                return System.Convert.ToInt32(m_szStageReturn0[iIndex]);
        }
    }

    private void SetGameLevel(int iGameLevel)
    {
        m_iGameLevel = iGameLevel;
        GameInfo.g_iGameLevel = m_iGameLevel;
        // Only the button whose index equals the level is tagged "1". A level above 2 leaves all
        // three tagged "0".
        for (int i = 0; i < m_gObjBtGameLevel.Length; i++)
        {
            if (i == m_iGameLevel)
                m_gObjBtGameLevel[i].tag = "1";
            else
                m_gObjBtGameLevel[i].tag = "0";
        }
    }

    /// <summary>
    /// Builds a comma-terminated record: index, buy flag, title, word-set label with its item
    /// range, price, and the three return coins. Stage 2 gets the range "201 - 300". The theme is
    /// not included.
    /// </summary>
    private string SetObjInitName(int iIndex)
    {
        string szObjName = iIndex.ToString() + ","
                    + m_szStageBuy[iIndex] + ","
                    + m_szStageTitle[iIndex] + ","
                    + m_szWordsetName[GameInfo.g_iWordIndex] + " " + (iIndex * 100 + 1).ToString() + " - " + ((iIndex + 1) * 100).ToString() + ","
                    + m_szStagePrice[iIndex] + ","
                    + m_szStageReturn0[iIndex] + ","
                    + m_szStageReturn1[iIndex] + ","
                    + m_szStageReturn2[iIndex] + ",";
        return szObjName;
    }

    // 플레이 가능한 song block 을 생성하고 y 그범위안에 위치 나누기
    private void SetStageBlock()
    {
        m_gObjStageP = new GameObject[m_iStageCount];
        m_gObjStageB = new GameObject[m_iStageCount];
        m_gObjStageParent = GameObject.Find("StageBlockParent");
        m_gObjScrollBt = GameObject.Find("_ScrollBt");

        for (int i = 0; i < m_iStageCount; i++)
        {
            // Both prefabs of a pair share one position at y = 230 - i * 188, so stage 0 sits at
            // 230 and stage 3 at -334. Parenting them moves the whole list with StageBlockParent.
            m_gObjStageP[i] = Instantiate(m_gObjStageP_Prefab, new Vector3(0f, 230f - (i * 188), 1200f), Quaternion.Euler(270f, 0f, 0f)) as GameObject;
            m_gObjStageB[i] = Instantiate(m_gObjStageB_Prefab, new Vector3(0f, 230f - (i * 188), 1200f), Quaternion.Euler(270f, 0f, 0f)) as GameObject;
            m_gObjStageP[i].transform.parent = m_gObjStageParent.transform;
            m_gObjStageB[i].transform.parent = m_gObjStageParent.transform;
            m_gObjStageP[i].name = SetObjInitName(i);
            m_gObjStageB[i].name = SetObjInitName(i);
        }

        for (int i = 0; i < m_iStageCount; i++)
        {
            // Exactly one block of each pair stays active, chosen by whether the buy flag is "0".
            if (m_szStageBuy[i] == "0")	// don't buy
            {
                m_gObjStageP[i].gameObject.SetActiveRecursively(false);
                m_gObjStageB[i].gameObject.SetActiveRecursively(true);
            }
            else
            {
                m_gObjStageP[i].gameObject.SetActiveRecursively(true);
                m_gObjStageB[i].gameObject.SetActiveRecursively(false);
            }
        }
    }

    private void InputTextInfo(string szKeyWord, int InfoCount)
    {
        int i;
        int iSubTemp = 0;	// 시작 위치.
        int iMatch = 0;		// "," 위치 체크
        int iCount = 0;		// 구입 여부 체크, 타이틀 체크, 테마 체크

        // Only comma field 1 of each word-set record is kept. "a,Name,b," gives "Name".
        if (szKeyWord == "WordSetInfo_Eng" ||			//영어, 한글
            szKeyWord == "WordSetInfo_Kor")
        {
            m_iWordsetCount = InfoCount;
            m_szWordsetName = new string[m_iWordsetCount];
            for (i = 0; i < m_iWordsetCount; i++)
            {
                string szTempInfo = m_szWordsetInfo[i];
                iCount = 0;
                iSubTemp = 0;
                iMatch = 0;
                int j = 0;
                // Counts the commas first. Field j is the text between comma j-1 and comma j, so
                // text after the last comma is dropped, and every field, the last included, must
                // end with a comma.
                for (j = 0; j < szTempInfo.Length; j++)
                {
                    if (szTempInfo[j].ToString() == ",") iCount++;
                }
                for (j = 0; j < iCount; j++)
                {
                    iMatch = szTempInfo.IndexOf(",", iMatch);
                    if (j == 1)
                    {
                        m_szWordsetName[i] = szTempInfo.Substring(iSubTemp, iMatch - iSubTemp);
                    }
                    iMatch += 1;
                    iSubTemp = iMatch;
                }
            }
        }
        if (szKeyWord == "StageInfo")
        {
            m_iStageCount = InfoCount;
            m_szStageBuy = new string[m_iStageCount];
            m_szStageTitle = new string[m_iStageCount];
            m_szStageTheme = new string[m_iStageCount];
            m_szStagePrice = new string[m_iStageCount];
            m_szStageReturn0 = new string[m_iStageCount];
            m_szStageReturn1 = new string[m_iStageCount];
            m_szStageReturn2 = new string[m_iStageCount];

            for (i = 0; i < m_iStageCount; i++)
            {
                string szTempInfo = m_szStageInfo[i];
                iCount = 0;
                iSubTemp = 0;
                iMatch = 0;
                int j = 0;
                for (j = 0; j < szTempInfo.Length; j++)
                {
                    if (szTempInfo[j].ToString() == ",") iCount++;
                }
                for (j = 0; j < iCount; j++)
                {
                    iMatch = szTempInfo.IndexOf(",", iMatch);
                    // "0,Title,Theme,100,5,10,15," fills buy "0", title, theme, price "100" and
                    // returns "5", "10" and "15". A record with fewer commas leaves its later
                    // fields null.
                    if (j == 0)
                    {
                        m_szStageBuy[i] = szTempInfo.Substring(iSubTemp, iMatch - iSubTemp);
                    }
                    if (j == 1)
                    {
                        m_szStageTitle[i] = szTempInfo.Substring(iSubTemp, iMatch - iSubTemp);
                    }
                    if (j == 2)
                    {
                        m_szStageTheme[i] = szTempInfo.Substring(iSubTemp, iMatch - iSubTemp);
                    }
                    if (j == 3)
                    {
                        m_szStagePrice[i] = szTempInfo.Substring(iSubTemp, iMatch - iSubTemp);
                    }
                    if (j == 4)
                    {
                        m_szStageReturn0[i] = szTempInfo.Substring(iSubTemp, iMatch - iSubTemp);
                    }
                    if (j == 5)
                    {
                        m_szStageReturn1[i] = szTempInfo.Substring(iSubTemp, iMatch - iSubTemp);
                    }
                    if (j == 6)
                    {
                        m_szStageReturn2[i] = szTempInfo.Substring(iSubTemp, iMatch - iSubTemp);
                    }
                    iMatch += 1;
                    iSubTemp = iMatch;
                }
            }
        }
    }

    private void ReadStageInfo(string szFileName, string szKeyWord)
    {
        int i;
        int iInfoCount = 0;
        int iSubTemp = 0;
        int iMatch = 0;
        string szContent;
        // Loads the resource "_Text/" plus the file name as a TextAsset and scans its tags. Only
        // the content of opening tags whose name matches the keyword is split.
        TextAsset xTextAsset = Resources.Load("_Text/" + szFileName) as TextAsset;
        m_cXml.SetXmlfile(xTextAsset.text);
        while (m_cXml.Read())
        {
            if (m_cXml.GetIsOpeningTag() && m_cXml.GetTagName() == szKeyWord)
            {
                szContent = m_cXml.GetContentName();
                for (i = 0; i < szContent.Length; i++)
                {
                    // Each record ends with '/', so the slash count is the record count. "a,/b,/"
                    // yields 2 records, "a," and "b,".
                    if (szContent[i].ToString() == "/") iInfoCount++;
                }
                if (GameInfo.g_bLiteVersion == true)
                {
                    // The lite build keeps only the first record.
                    iInfoCount = 1;
                }
                if (szKeyWord == "StageInfo")
                {
                    m_szStageInfo = new string[iInfoCount];
                    // The record count is also saved to PlayerPrefs under SongCount or LangCount.
                    PlayerPrefs.SetInt("SongCount", iInfoCount);
                }

                if (szKeyWord == "WordSetInfo_Eng" ||			//영어, 한글
                   szKeyWord == "WordSetInfo_Kor")
                {
                    m_szWordsetInfo = new string[iInfoCount];
                    PlayerPrefs.SetInt("LangCount", iInfoCount);
                }

                for (i = 0; i < iInfoCount; i++)
                {
                    iMatch = szContent.IndexOf("/", iMatch);

                    if (szKeyWord == "StageInfo") m_szStageInfo[i] = szContent.Substring(iSubTemp, iMatch - iSubTemp);
                    if (szKeyWord == "WordSetInfo_Eng" ||			//영어, 한글
                       szKeyWord == "WordSetInfo_Kor") m_szWordsetInfo[i] = szContent.Substring(iSubTemp, iMatch - iSubTemp);

                    iMatch += 1;
                    iSubTemp = iMatch;
                }
            }
        }
        // Runs even when no tag matched. The count is then 0, so the parsed arrays come out empty.
        InputTextInfo(szKeyWord, iInfoCount);
    }

    public void SetStageBlock(int iIndex)
    {
        // Swaps which block of one stage is visible. It needs the blocks already built by the
        // parameterless SetStageBlock and an index within the stage count.
        m_gObjStageP[iIndex].SetActiveRecursively(!m_gObjStageP[iIndex].gameObject.active);
        m_gObjStageB[iIndex].SetActiveRecursively(!m_gObjStageB[iIndex].gameObject.active);
    }
}

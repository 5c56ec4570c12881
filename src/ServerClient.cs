/*
 * Keeps one persistent TCP connection to the game server and mirrors the user's progress between
 * it and GameInfo, falling back to PlayerPrefs storage when m_bServer is false. Outgoing requests
 * are built with the nested SendData class, each framed by an 8-byte header, and every send
 * restarts the heartbeat countdown. Incoming bytes are polled every 0.1 s into _readBuffer. One
 * framed packet at a time is copied into buffer, and the GetByte, GetInt and GetString readers
 * pull its fields in the exact order the server wrote them. Replies update GameInfo and then
 * notify the scene's camera script or load a scene, while Update drives the heartbeat, the
 * loading-window timeout and the return to login after a disconnect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.IO;
using System;
using System.Text;

public class ServerClient : MonoBehaviour {
    ///////////////////
    //const
    //recv buffer size
    const short LEN_USERID = 21;
    const short LEN_NICKNAME = 21;
    /// <summary>
    /// Ranking replies always carry exactly this many entries, and SvrRanking keeps this many local
    /// score slots per song.
    /// </summary>
    const short MAX_RANKINGLIST = 10;
    const short LEN_IPADDR  = 4;
    const short MAX_STAGE = 50;
    const short MAX_GAMEMODE = 2;

    //cmd
    const short CLT_LOGIN           = 1;
    const short SVR_LOGIN           = 2;
    const short SVR_INPLOGOUT       = 4;

    const short CLT_USERDATA         = 11; 
    const short SVR_USERDATA         = 12; 

    const short CLT_UPDATE_USERDATA = 21;
    const short SVR_UPDATE_USERDATA = 22;

    const short CLT_UPDATE_SONGDATA = 31;
    const short SVR_UPDATE_SONGDATA = 32;

    const short CLT_UPDATE_LANGDATA = 41;
    const short SVR_UPDATE_LANGDATA = 42;

    const short CLT_RANKING         = 91;
    const short SVR_RANKING         = 92;

    /// <summary>
    /// Heartbeat command, sent with an empty payload by SendDummy.
    /// </summary>
    const short CLT_DUMMY           = 254;

    const short CLT_GAME_ITEMLIST   = 51;
    const short SVR_GAME_ITEMLIST   = 52;

    const short CLT_BUY_ITEM        = 55;
    const short SVR_BUY_ITEM        = 56;


    //svr msg code
    const byte SMSG_SUCCEED = 0;
    const byte SMSG_FAILED = 127;
    const byte SMSG_MULTICONNECT = 1;   // 중복 접속
    const byte SMSG_PASSKEYFAILED = 2;  // 접속 키가 일치하지 않음
    const byte SMSG_STOPUSER = 3;       // 중지된 사용자
    const byte SMSG_MAXUSER = 4;        // 최대 사용자 수 초과
    const byte SMSG_DBCONNECTFAILED = 5;// DB 접속 실패

    // Stage Mode
    const byte STAGE_NORMAL = 0;
    const byte STAGE_RESTUDY = 1;       // 마스터 복습

    ///////////////////
    //public
    public const short headerSize = 8;  //identify:int32, cmd:int16, size:int16 = 8byte
    /// <summary>
    /// ProcessMessage drops everything buffered when the first four bytes don't equal this value,
    /// and SendData.Send stamps it on every outgoing packet.
    /// </summary>
    public const int headerIdentify = 0x2B871B9;
    
    private string m_szUserId;
    /// <summary>
    /// Must hold a decimal integer string, because SendLoginInfo parses it with int.Parse.
    /// </summary>
    private string m_szUserKey;             // 접속시 인증을 위해 DB에 발급한 KEY (실제로는 DB의 PK)
    /// <summary>
    /// Set only by a successful SVR_LOGIN reply; CheckRequestMessage waits for it.
    /// </summary>
    private bool m_bLogin;
    /// <summary>
    /// CheckRequestMessage loads _GameStart only while this is still zero, so that load happens
    /// once after login; a SVR_USERDATA reply also raises it.
    /// </summary>
    private int m_iMessageRequestIndex;

    /// <summary>
    /// Holds the command of the send in progress; each request method overwrites it before calling
    /// SendData.Send.
    /// </summary>
    public short command;
    public short size;

    ///////////////////
    //private
    Socket _socket;
    string _serverip;
    int _port;

    //send dummy to hold connection
    float m_fSendDummyTimer;
    float m_fSendDummyDefault;

    /// <summary>
    /// Positive while a disconnect notice is showing; when Update runs it below zero the client
    /// leaves for the login page.
    /// </summary>
    public float m_fMoveMainPageTimer;

    private XmlReader m_cXml;
    private string m_szXmlText;

    // - UI
    public  GameObject  m_gObjServerInfo;
    public  GameObject  m_gObjLoading;
    /// <summary>
    /// Seconds until Update hides the loading window; zero means no pending hide.
    /// </summary>
    private float       m_fLoadingWindowTime;

    /// <summary>
    /// True only on platforms CheckServer accepts; when false every server request returns early
    /// and the game runs from PlayerPrefs.
    /// </summary>
    public  bool        m_bServer;
    public AudioClip[] m_EffectSound;
    public GameObject m_gObjSoundPlayer;

    /// <summary>
    /// Scene name passed to RequestUserData, read by the SVR_USERDATA handler to decide which
    /// camera to notify or which scene to load.
    /// </summary>
    string m_szCurRequestScene;

    /// <summary>
    /// Looked up lazily on the object named MainCamera and cached; Unity's == null check turns true
    /// once the camera is destroyed by a scene change, so the lookup then runs again.
    /// </summary>
    private PlayListCamera      PlayListCam;
    private WordSetCamera       WordSetCam;

	// Use this for initialization
    void Awake()
    {
        // Decided first so Start and every request method can branch on it.
        m_bServer = CheckServer();

        // This object and its three UI objects survive scene loads, so the socket, coroutines and
        // windows last the whole session; Update destroys them explicitly after a disconnect.
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(m_gObjServerInfo.gameObject);
        DontDestroyOnLoad(m_gObjLoading.gameObject);
        DontDestroyOnLoad(m_gObjSoundPlayer.gameObject);

        PlayMenuBGM();
    }

    /// <summary>
    /// Returns false on iPhone, Android and in the editor, and true on every other player platform.
    /// </summary>
    private bool CheckServer()
    {
        if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return false;
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            return false;
        }

        if (Application.isEditor == true)
        {
            return false;
        }

        return true;
    }

    void Start()
    {
        // Heartbeat interval in seconds.
        m_fSendDummyDefault = 30.0f;

        m_fSendDummyTimer = m_fSendDummyDefault;

        m_bLogin = false;

        m_iMessageRequestIndex = 0;

        // Offline mode goes straight to the start scene and never opens a socket or starts the
        // polling coroutines.
        if (m_bServer == false)
        {
            Application.LoadLevel("_GameStart");
            return;
        }

        // Both coroutines start together; WaitForUserId connects once credentials appear, while
        // GetMessage polls whether or not the socket exists yet.
        StartCoroutine("WaitForUserId");
        StartCoroutine("GetMessage");
    }

    /// <summary>
    /// Resets the server text.
    /// </summary>
    public void ResetServerText()
    {
        // Reset Server Information
        if (GameInfo.g_iLanguage == 0)
        {
            // A g_iLanguage of 0 selects the Korean message block and every other value the
            // English one.
            SetTextInfo("ServerMessage_Kor");
        }
        else
        {
            SetTextInfo("ServerMessage_Eng");
        }
    }

    /// <summary>
    /// Loads the ServerTextInfo text asset, finds the element whose tag equals szKeyWord and splits
    /// its content into GameInfo.g_szServerInfo at each '/', which ends every message. For content
    /// "A/B/" the array becomes ["A", "B"]; text after the last slash is dropped, and content
    /// without any slash yields an empty array.
    /// </summary>
    private void SetTextInfo(string szKeyWord)
    {
        if (m_cXml == null)
        {
            // The XmlReader component is fetched on first use and cached.
            m_cXml = gameObject.GetComponent<XmlReader>();
        }

        int     iAry;
        int     iStartPos = 0;
        int     iEndPos = 0;
        int     iAryCount = 0;

        TextAsset text = Resources.Load("_Text/ServerTextInfo") as TextAsset;
        m_cXml.SetXmlfile(text.text);

        while (m_cXml.Read())
        {
            if (m_cXml.GetIsOpeningTag() == true)
            {
                if (m_cXml.GetTagName() == szKeyWord)
                {
                    m_szXmlText = m_cXml.GetContentName();

                    // First pass counts the slashes so the array can be sized exactly.
                    for (iAry = 0; iAry < m_szXmlText.Length; iAry++)
                    {
                        // 문장 끝
                        if (m_szXmlText[iAry].ToString() == "/")
                        {
                            iAryCount++;
                        }
                    }

                    GameInfo.g_szServerInfo = new string[iAryCount];

                    for (iAry = 0; iAry < iAryCount; iAry++)
                    {
                        // iEndPos finds the next slash and iStartPos trails one past the previous
                        // one, so each Substring excludes the separators.
                        iEndPos = m_szXmlText.IndexOf("/", iEndPos);

                        // Get Textinfo
                        GameInfo.g_szServerInfo[iAry] = m_szXmlText.Substring(iStartPos, iEndPos - iStartPos);

                        iEndPos++;
                        iStartPos = iEndPos;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called every frame from Update; after a successful login it loads _GameStart exactly once,
    /// after which m_iMessageRequestIndex blocks further loads.
    /// </summary>
    void CheckRequestMessage()
    {
        if (m_bLogin == false)
        {
            return;
        }
        
        if (m_iMessageRequestIndex > 0)
        {
            return;
        }

        Application.LoadLevel("_GameStart");

        m_iMessageRequestIndex++;
    }

    /// <summary>
    /// Polls GameInfo every 0.1 s until user id, key and server address are all non-empty and the
    /// port is nonzero, then connects once and ends. The values are copied again on every pass, so
    /// ConnectToServer uses the latest GameInfo state.
    /// </summary>
    IEnumerator WaitForUserId()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            
            m_szUserId = GameInfo.g_szUserId;
            m_szUserKey = GameInfo.g_szUserKey;
            
            _serverip = GameInfo.g_szServerIp;
            _port = Convert.ToInt32(GameInfo.g_szPortNumber);
            
            if (m_szUserId.Equals(String.Empty) == false
                && m_szUserKey.Equals(String.Empty) == false 
                && _serverip.Equals(String.Empty) == false
                && _port != 0)
            {
                ConnectToServer();
                break;
            }
        }
    }

    /// <summary>
    /// One polling step: after 0.1 s it appends every byte the socket has available to _readBuffer,
    /// handles at most one packet through ProcessMessage, then starts a fresh copy of itself so
    /// polling continues for the object's lifetime. A SocketException while receiving shows the
    /// disconnect notice.
    /// </summary>
    IEnumerator GetMessage()
    {
        yield return new WaitForSeconds(0.1f);

        if (_socket != null && _socket.Connected)
        {
            try
            {
                // Available is checked first so Receive only asks for bytes already waiting and
                // doesn't block the main thread.
                int byteSize = _socket.Available;
                if (byteSize > 0)
                {
                    byte[] buffer = new byte[byteSize];
                    _socket.Receive(buffer, byteSize, SocketFlags.None);

                    _readBuffer.Write(buffer, 0, byteSize);
                }
            }
            catch (SocketException)
            {
                ShowSocketDisconnection();
            }
        }

        ProcessMessage();
        
        StartCoroutine("GetMessage");
    }

    /// <summary>
    /// Accumulates raw received bytes, which may hold a partial packet or several packets.
    /// </summary>
    private MemoryStream _readBuffer = new MemoryStream();
    /// <summary>
    /// Cursor stream read by GetByte, GetShort, GetInt, GetFloat and GetString; ProcessMessage
    /// replaces it with a copy of _readBuffer before parsing.
    /// </summary>
    private MemoryStream buffer = new MemoryStream();

    /// <summary>
    /// Parses the first packet in _readBuffer. With fewer than eight bytes it waits, with a wrong
    /// identify it discards everything, and with an incomplete payload it leaves the bytes for a
    /// later call. Otherwise the handler for cmd reads the payload field by field and the bytes
    /// after this packet are kept. Example: 30 buffered bytes with size 12 leave 30 - 8 - 12 = 10
    /// bytes, the start of the next packet, handled on the next poll.
    /// </summary>
    void ProcessMessage()
    {
        if (_readBuffer.Length < headerSize)
            return;

		buffer = new MemoryStream();
        buffer.Write(_readBuffer.ToArray(), 0, (int)_readBuffer.Length);
        buffer.Seek(0, SeekOrigin.Begin);

        int identify = GetInt();

        if (identify == headerIdentify)
        {
            short cmd = GetShort();
            short size = GetShort();

            // Checks that the whole payload has arrived before any field is read, so handlers
            // never see a partial payload.
            if (_readBuffer.Length - headerSize >= size)
            {
                //command result
                switch (cmd)
                {
                    case SVR_LOGIN:
                    {
                        // The login reply payload is a single result byte; only SMSG_SUCCEED logs
                        // in, and every other result opens the server info window with a message
                        // index.
                        byte result = GetByte();
                    	if (result == SMSG_SUCCEED)
                    	{
                        	m_bLogin = true;
                    	}
                        else if (result == SMSG_MULTICONNECT)
                        {
                        	ShowServerInfo(6, true);
                        }
                        else if (result == SMSG_PASSKEYFAILED)
                        {
                        	ShowServerInfo(4, true);
                        }
                        else if (result == SMSG_STOPUSER)
                        {
                        	ShowServerInfo(3, true);
                        }
                        else if (result == SMSG_MAXUSER)
                        {
                        	ShowServerInfo(5, true);
                        }
                        else
                        {
                            // Unlisted results such as SMSG_DBCONNECTFAILED and SMSG_FAILED reuse
                            // the same index as SMSG_STOPUSER.
                            ShowServerInfo(3, true);
                        }
                        break;
                    }

                    //SVR_USERDATA
                    case SVR_USERDATA:
                    {
                        // User data payload: current song byte, current language byte, coin int,
                        // total score int, song count byte, language count byte, then per song an
                        // index byte and five ints (21 bytes), then one index byte per language.
                        // Two songs and three languages give 12 + 42 + 3 = 57 bytes.
                        GameInfo.g_xUserInfo.SetUserCurSong(GetByte());
                        GameInfo.g_xUserInfo.SetUserCurLang(GetByte());
                        GameInfo.g_xUserInfo.SetCoin(GetInt());
                        GameInfo.g_xUserInfo.SetTotalScore(GetInt());

                        int iCnt;
                        int iSongCount;
                        byte iLangCount;
                        byte iIndex;
                        int iPlayCountEasy;
                        int iPlayCountNormal;
                        int iPlayCountHard;
                        int iTotalRcvCoin;
                        int iScore;

                        iSongCount = GetByte();
                        iLangCount = GetByte();

                        // Both lists are rebuilt from scratch, so the reply replaces any earlier
                        // song and language state.
                        GameInfo.g_xListSong = new List<Song>();
                        GameInfo.g_xListLang = new List<Lang>();

                        for (iCnt = 0; iCnt < iSongCount; iCnt++)
                        {
                            iIndex = GetByte();
                            iScore = GetInt();
                            iPlayCountEasy = GetInt();

                            iPlayCountNormal = GetInt();

                            iPlayCountHard = GetInt();
                            iTotalRcvCoin = GetInt();

                            Song newSong = new Song(iIndex, iScore, iPlayCountEasy, iPlayCountNormal, iPlayCountHard, iTotalRcvCoin);
                            GameInfo.g_xListSong.Add(newSong);
                        }

                        for (iCnt = 0; iCnt < iLangCount; iCnt++)
                        {
                            iIndex = GetByte();
                            Lang newLang = new Lang(iIndex);
                            GameInfo.g_xListLang.Add(newLang);
                        }

                        // Raising this also stops CheckRequestMessage from loading _GameStart
                        // afterwards.
                        m_iMessageRequestIndex++;

                        // The follow-up depends on the scene recorded by RequestUserData; the
                        // camera's RcvServerResult is called and the loading window is scheduled
                        // to hide 0.3 s later.
                        if(m_szCurRequestScene == "_PlayList")
                        {
                            if (PlayListCam == null)
                            {
                                PlayListCam = GameObject.Find("MainCamera").GetComponent<PlayListCamera>();
                            }
                        	PlayListCam.RcvServerResult();
                            SetLoadingWindowTime(0.3f);
                        }
                            
                        if (m_szCurRequestScene == "_WordSettings")
                        {
                            if (WordSetCam == null)
                            {
                                WordSetCam = GameObject.Find("MainCamera").GetComponent<WordSetCamera>();
                            }
                            WordSetCam.RcvServerResult();
                            SetLoadingWindowTime(0.3f);
                        }
                        // For _InGame the data only has to be present before the scene, so its
                        // load starts now.
                        if (m_szCurRequestScene == "_InGame")
                        {
                            LoadScene("_InGame");
                        }
                        break;
                    }

                    //SVR_UPDATE_SONGDATA
                    case SVR_UPDATE_SONGDATA:
                    {
                        // Payload is only a result byte. On success the purchase is applied
                        // through SvrUpdateSongData, but only while the player is still on the
                        // _PlayList scene, using the GameInfo.g_iTargetIndex set before the
                        // request; any other result shows the disconnect notice.
                        if(GetByte() == SMSG_SUCCEED)
                        {
                            if(GameInfo.g_szSceneName == "_PlayList")
                            {
                                SvrUpdateSongData(GameInfo.g_iTargetIndex);
                            }
                        }
                        else
                        {
                            ShowSocketDisconnection();
                        }
                        break;
                    }

                    // Same handling as the song update reply, for the word set scene.
                    case SVR_UPDATE_LANGDATA:
                    {
                        if (GetByte() == SMSG_SUCCEED)
                        {
                            if (GameInfo.g_szSceneName == "_WordSettings")
                            {
                                SvrUpdateWordsetData(GameInfo.g_iTargetIndex);
                            }
                        }
                        else
                        {
                            ShowSocketDisconnection();
                        }
                        break;
                    }

                    case SVR_RANKING:
                    {
                        int iCnt;
                        // Ranking payload: song index byte, my rank int, my high score int, then
                        // MAX_RANKINGLIST entries of rank int, score int and a LEN_USERID-byte
                        // name, 1 + 8 + 10 × 29 = 299 bytes.
                        GameInfo.g_iRcvSongIdx = GetByte();

                        // 올바른 랭킹 리스트
                        if (GameInfo.g_iRqtSongIdx == GameInfo.g_iRcvSongIdx)
                        {
                            GameInfo.g_iMyRanking = GetInt();
                            GameInfo.g_iRankMyHighScore = GetInt();

                            GameInfo.g_xRankList = new List<RankList>();

                            for (iCnt = 0; iCnt < MAX_RANKINGLIST; iCnt++)
                            {
                                int iRank;
                                int iScore;
                                string szUser;

                                iRank = GetInt();
                                iScore = GetInt();
                                szUser = GetString(LEN_USERID);

                                RankList cList = new RankList(iRank, iScore, szUser);
                                GameInfo.g_xRankList.Add(cList);
                            }

                            LoadScene("_RankinglistSub");
                        }
                        // 다른 Song Rank List
                        else
                        {
                            // A reply for a song other than the last RequestRankingData argument
                            // is handled as a connection failure.
                            ShowSocketDisconnection();
                        }
                       
                        break;
                    }
                }
                
                // The remainder is located from the header's size, not from how much the handler
                // read, so unknown commands and unread fields are skipped whole.
                int restSize = (int)_readBuffer.Length - headerSize - size;
                if (restSize > 0)
                {
                    byte[] rest = new byte[restSize];
                    buffer.Seek(headerSize + size, SeekOrigin.Begin);
                    buffer.Read(rest, 0, restSize);
                    _readBuffer = new MemoryStream();
                    _readBuffer.Write(rest, 0, restSize);
                }
                else
                {
                    _readBuffer = new MemoryStream();
                }
            }
        }
        else
        {
            // Without the identify there is no way to find a packet boundary, so the whole buffer
            // is dropped.
            _readBuffer = new MemoryStream();
        }
    }

	/// <summary>
	/// Opens an IPv4 TCP connection with a blocking Connect on the main thread, then sends the
	/// login packet; a SocketException shows the disconnect notice.
	/// </summary>
	void ConnectToServer()
    {
        try
        {
            IPAddress ipAdd = IPAddress.Parse(_serverip);

            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            IPEndPoint svr_endpoint = new IPEndPoint(ipAdd, _port);

            _socket.Connect(svr_endpoint);

            if (_socket.Connected)
            {
                SendLoginInfo();
            }
        }
        catch (SocketException)
        {
            ShowSocketDisconnection();
        }
    }


    /// <summary>
    /// Shows server info message 1 and arms the 1.5 s timer that Update turns into a return to the
    /// login page.
    /// </summary>
    void ShowSocketDisconnection()
    {
        ShowServerInfo(1, true);
        m_fMoveMainPageTimer = 1.5f;
    }

    /// <summary>
    /// Heartbeat with no payload, eight bytes on the wire; like every other send it resets the
    /// heartbeat timer.
    /// </summary>
    void SendDummy()
    {
        if (m_bServer == false)
        {
            return;
        }
        
        command = CLT_DUMMY;
        SendData s = new SendData();

        bool bResult = s.Send(_socket, command);

        if (bResult == false)
        {
            ShowSocketDisconnection();
        }

        m_fSendDummyTimer = m_fSendDummyDefault;
    }

    void SendLoginInfo()                        //로그인 시에만 보냄
    {
        if (m_bServer == false)
        {
            return;
        }
        
        command = CLT_LOGIN;
        SendData s = new SendData();

        // Login payload is the key as an int followed by the user id padded to LEN_USERID bytes,
        // 25 bytes in total; int.Parse throws before anything is sent if the key isn't numeric.
        int iKey = int.Parse(m_szUserKey);
        s.AddToBuffer(iKey);
        s.AddToBuffer(m_szUserId, LEN_USERID);

        bool bResult = s.Send(_socket, command);

        if (bResult == false)
        {
            ShowSocketDisconnection();
        }

        m_fSendDummyTimer = m_fSendDummyDefault;
    }

    /// <summary>
    /// Offline counterpart of the SVR_USERDATA handler: fills GameInfo's user info, song list and
    /// language list from PlayerPrefs, using the per-index keys that the local purchase paths
    /// write. Songs default to 5 and languages to 7 when no count is stored.
    /// </summary>
    public void UpdateLocalUserData()
    {
        int iAry;

        // First Play for Local
        if(PlayerPrefs.GetInt("FirstPlay", 0) == 0)
        {
            // Runs once per install. Coins start at 0, word set 0 gets "2", the value
            // SvrUpdateWordsetData writes on purchase, and sets 1 to 19 get "1".
            PlayerPrefs.SetInt("UserCurCoin", 0);
            PlayerPrefs.SetInt("FirstPlay", 1);

            // Set First Wordset Data
            PlayerPrefs.SetString("WordsetBuy0", "2");
            for (iAry = 1; iAry < 20; iAry++)
            {
                PlayerPrefs.SetString("WordsetBuy" + iAry.ToString(), "1");
            }
        }

        GameInfo.g_xUserInfo.SetUserCurSong(PlayerPrefs.GetInt("UserCurSong", 0));
        GameInfo.g_xUserInfo.SetUserCurLang((byte)PlayerPrefs.GetInt("UserCurLang", 0));
        GameInfo.g_xUserInfo.SetCoin(PlayerPrefs.GetInt("UserCurCoin", 0));
        GameInfo.g_xUserInfo.SetTotalScore(PlayerPrefs.GetInt("TotalScore", 0));

        int iSongCount;
        byte iLangCount;
        byte iIndex;
        int iPlayCountEasy;
        int iPlayCountNormal;
        int iPlayCountHard;
        int iTotalRcvCoin;
        int iScore;

        // Counts are cast to byte, so stored values above 255 wrap.
        iSongCount = (byte)PlayerPrefs.GetInt("SongCount", 5);
        iLangCount = (byte)PlayerPrefs.GetInt("LangCount", 7);

        GameInfo.g_xListSong = new List<Song>();
        GameInfo.g_xListLang = new List<Lang>();

        for (iAry = 0; iAry < iSongCount; iAry++)
        {
            iIndex = (byte)iAry;
            iScore = PlayerPrefs.GetInt("SongScore" + iAry.ToString(), 0);
            iPlayCountEasy = PlayerPrefs.GetInt("PlayCountEasy" + iAry.ToString(), 0);
            iPlayCountNormal = PlayerPrefs.GetInt("PlayCountNormal" + iAry.ToString(), 0);
            iPlayCountHard = PlayerPrefs.GetInt("PlayCountHard" + iAry.ToString(), 0);
            iTotalRcvCoin = PlayerPrefs.GetInt("TotalRcvCoin" + iAry.ToString(), 0);

            Song newSong = new Song(iIndex, iScore, iPlayCountEasy, iPlayCountNormal, iPlayCountHard, iTotalRcvCoin);
            GameInfo.g_xListSong.Add(newSong);
        }

        for (iAry = 0; iAry < iLangCount; iAry++)
        {
            iIndex = (byte)iAry;
            Lang newLang = new Lang(iIndex);
            GameInfo.g_xListLang.Add(newLang);
        }

    }

    // Local Ranking List
    public void SvrRanking(int iSongIndex)
    {
        // Builds the ranking from the ten SongScoreRank<song>_<slot> PlayerPrefs entries. It sorts
        // them descending, writes them back in that order, and fills g_xRankList with ranks 1 to
        // 10 under the name Player; missing slots read as 0 and sort to the bottom.
        int iAry;
        int iOtherScore;
        int iScore;
        string szUserId;

        int[] iTmpRank = new int[MAX_RANKINGLIST];

        GameInfo.g_iMyRanking = 0;
        // Taken from slot 0 as stored before this call's sort.
        GameInfo.g_iRankMyHighScore = PlayerPrefs.GetInt("SongScoreRank" + iSongIndex.ToString() + "_" + "0");

        GameInfo.g_xRankList = new List<RankList>();

        for (iAry = 0; iAry < MAX_RANKINGLIST; iAry++)
        {
            iTmpRank[iAry] = PlayerPrefs.GetInt("SongScoreRank" + iSongIndex.ToString() + "_" + iAry.ToString() , 0);
        }

        // Sort
        for (iAry = 0; iAry < MAX_RANKINGLIST - 1; iAry++)
        {
            // Each pass swaps any larger later value into position iAry, leaving the largest
            // remaining value there. Example: 300, 0, 500 becomes 500, 0, 300 after the first pass
            // and 500, 300, 0 after the second.
            for (int j = iAry; j < MAX_RANKINGLIST; j++)
            {
                if(iTmpRank[iAry] < iTmpRank[j])
                {
                    iOtherScore = iTmpRank[iAry];

                    iTmpRank[iAry] = iTmpRank[j];
                    iTmpRank[j] = iOtherScore;
                }
            }
        }

        // update
        for (iAry = 0; iAry < MAX_RANKINGLIST; iAry++)
        {
            PlayerPrefs.SetInt("SongScoreRank" + iSongIndex.ToString() + "_" + iAry.ToString(), iTmpRank[iAry]);
        }

        // Show ranking
        for (iAry = 0; iAry < MAX_RANKINGLIST; iAry++)
        {
            // iOtherScore is reused here as the 1-based rank.
            iOtherScore = iAry + 1;
            iScore = PlayerPrefs.GetInt("SongScoreRank" + iSongIndex.ToString() + "_" + iAry.ToString(), 0);
            szUserId = "Player";

            RankList cList = new RankList(iOtherScore, iScore, szUserId);
            GameInfo.g_xRankList.Add(cList);
        }
        
        LoadScene("_RankinglistSub");
    }

    /// <summary>
    /// Applies a confirmed song purchase: unlocks the block for GameInfo.g_iTargetIndex, closes the
    /// Popup object, deducts GameInfo.g_iPrice and pushes the new totals to the server. In offline
    /// mode it stores the unlock, coins and current song in PlayerPrefs instead, because
    /// SendCurUserData returns early there.
    /// </summary>
    public void SvrUpdateSongData(int iTarget)
    {
        if (PlayListCam == null)
        {
            PlayListCam = GameObject.Find("MainCamera").GetComponent<PlayListCamera>();
        }

        PlayListCam.SetStageBlock(GameInfo.g_iTargetIndex);

        GameObject.Find("Popup").gameObject.SetActiveRecursively(false);

        GameInfo.AddCoin(-GameInfo.g_iPrice);           // Buy Item --> Decrease Coin

        SendCurUserData();

        // For Local Storage
        if(m_bServer == false)
        {
            PlayerPrefs.SetString("SongBuy" + GameInfo.g_iTargetIndex, "1");
            PlayerPrefs.SetInt("UserCurCoin", GameInfo.g_xUserInfo.GetCoin());
            PlayerPrefs.SetInt("UserCurSong", iTarget);
        }
        
        PlayListCam.ResetCoin();
    }

    /// <summary>
    /// Word set counterpart of SvrUpdateSongData; offline it marks the set with "2", stores iTarget
    /// as both UserCurLang and WordIndex, and refreshes the displayed name.
    /// </summary>
    public void SvrUpdateWordsetData(int iTarget)
    {
        if (WordSetCam == null)
        {
            WordSetCam = GameObject.Find("MainCamera").GetComponent<WordSetCamera>();
        }

        WordSetCam.ResetWordSetBlock(GameInfo.g_iTargetIndex);

        GameObject.Find("Popup").gameObject.SetActiveRecursively(false);

        GameInfo.AddCoin(-GameInfo.g_iPrice);
        WordSetCam.ResetCoin();

        SendCurUserData();

        // For Local Storage
        if(m_bServer == false)
        {
            PlayerPrefs.SetString("WordsetBuy" + GameInfo.g_iTargetIndex, "2");
            PlayerPrefs.SetInt("UserCurCoin", GameInfo.g_xUserInfo.GetCoin());
            PlayerPrefs.SetInt("UserCurLang", iTarget);
            PlayerPrefs.SetInt("WordIndex", iTarget);
            WordSetCam.ResetWordsetName();
        }
    }

    // Audio Manage
    public void PlayMenuBGM()
    {
        // Only starts when the playback position is 0, so calls while music plays don't restart
        // it; StopMenuBGM resets the position so the next call starts over.
        if(audio.time == 0)
        {
            // m_EffectSound must hold at least eight clips.
            audio.clip = m_EffectSound[7];
            audio.volume = GameInfo.g_fVolumeMusic;
            audio.Play();
            audio.loop = true;
        }
    }

    public void StopMenuBGM()
    {
        audio.time = 0f;
        audio.loop = false;
        audio.Stop();
    }

    public void PlayEffectSound(int iIndex, float fVolume)
    {
        m_gObjSoundPlayer.GetComponent<SoundPlayer>().SoundPlayerPlay(iIndex, fVolume);
    }

    /// <summary>
    /// Plays a one-shot copy of the clip at this object's position, independent of the looping
    /// music source.
    /// </summary>
    public void PlaySound(int iIndex, float fVolume)
    {
        AudioSource.PlayClipAtPoint(m_EffectSound[iIndex], transform.position, fVolume);
    }

    // -
    // Server Get Data
    public void RequestUserData(string szSceneName)
    {
        if (m_bServer == false)
        {
            return;
        }
        
        command = CLT_USERDATA;
        SendData s = new SendData();

        bool bResult = s.Send(_socket, command);

        if (bResult == false)
        {
            ShowSocketDisconnection();
        }

        m_fSendDummyTimer = m_fSendDummyDefault;

        // Recorded right after sending; the reply is handled on a later poll on the same thread,
        // so it is always set before ProcessMessage sees the reply.
        m_szCurRequestScene = szSceneName;
    }
    
    /// <summary>
    /// Payload is the song index byte followed by score, three play counts and total received coin
    /// as ints, 21 bytes, the same layout as one song record of the user data reply.
    /// </summary>
    public void RequestUpdateSongData(byte iIndex, int iScore, int iPlayCount0, int iPlayCount1, int iPlayCount2, int iTatalRcvCoin)
    {
        if (m_bServer == false)
        {
            return;
        }
        
        command = CLT_UPDATE_SONGDATA;
        SendData s = new SendData();

        s.AddToBuffer(iIndex);
        s.AddToBuffer(iScore);
        s.AddToBuffer(iPlayCount0);
        s.AddToBuffer(iPlayCount1);
        s.AddToBuffer(iPlayCount2);
        s.AddToBuffer(iTatalRcvCoin);

        bool bResult = s.Send(_socket, command);

        if (bResult == false)
        {
            ShowSocketDisconnection();
        }

        m_fSendDummyTimer = m_fSendDummyDefault;
    }

    /// <summary>
    /// Payload is the single language index byte; the reply is SVR_UPDATE_LANGDATA.
    /// </summary>
    public void RequestUpdateLangData(byte iIndex)
    {
        if (m_bServer == false)
        {
            return;
        }
        
        command = CLT_UPDATE_LANGDATA;
        SendData s = new SendData();

        s.AddToBuffer(iIndex);

        bool bResult = s.Send(_socket, command);

        if (bResult == false)
        {
            ShowSocketDisconnection();
        }

        m_fSendDummyTimer = m_fSendDummyDefault;
    }

    // For Server Update
    public void SendCurUserData()
    {
        if (m_bServer == false)
        {
            return;
        }
        
        // The current indexes are copied from GameInfo as bytes, so values over 255 wrap; the
        // packet carries song, language, coins and total score, 10 bytes.
        GameInfo.g_xUserInfo.SetUserCurSong((byte)GameInfo.g_iMusicIndex);
        GameInfo.g_xUserInfo.SetUserCurLang((byte)GameInfo.g_iWordIndex);
        
        command = CLT_UPDATE_USERDATA;
        SendData s = new SendData();

        s.AddToBuffer(GameInfo.g_xUserInfo.GetUserCurSong());
        s.AddToBuffer(GameInfo.g_xUserInfo.GetUserCurLang());
        s.AddToBuffer(GameInfo.g_xUserInfo.GetCoin());
        s.AddToBuffer(GameInfo.g_xUserInfo.GetTotalScore());

        bool bResult = s.Send(_socket, command);

        if (bResult == false)
        {
            ShowSocketDisconnection();
        }

        m_fSendDummyTimer = m_fSendDummyDefault;
    }

    /// <summary>
    /// Sends the same packet as the parameterless overload, with values supplied by the caller
    /// instead of taken from GameInfo.
    /// </summary>
    public void SendCurUserData(byte iSongIndex, byte iLangIndex, int iCoin, int iTotalScore)
    {
        if (m_bServer == false)
        {
            return;
        }
        
        command = CLT_UPDATE_USERDATA;
        SendData s = new SendData();

        s.AddToBuffer(iSongIndex);
        s.AddToBuffer(iLangIndex);
        s.AddToBuffer(iCoin);
        s.AddToBuffer(iTotalScore);

        bool bResult = s.Send(_socket, command);

        if (bResult == false)
        {
            ShowSocketDisconnection();
        }

        m_fSendDummyTimer = m_fSendDummyDefault;
    }

    /// <summary>
    /// Stores the requested song in GameInfo.g_iRqtSongIdx before sending so the SVR_RANKING
    /// handler can reject replies for other songs.
    /// </summary>
    public void RequestRankingData(byte iSongIdx)
    {
        if (m_bServer == false)
        {
            return;
        }
        
        command = CLT_RANKING;

        GameInfo.g_iRqtSongIdx = iSongIdx;
        SendData s = new SendData();

        s.AddToBuffer(iSongIdx);
        bool bResult = s.Send(_socket, command);

        if (bResult == false)
        {
            ShowSocketDisconnection();
        }

        m_fSendDummyTimer = m_fSendDummyDefault;
    }
    // -
    

    void Update()
    {
        // The login check and both timers below run in every mode; only the heartbeat is limited
        // to server mode.
        CheckRequestMessage();

        // Return To MsgBox
        if (m_fMoveMainPageTimer > 0)
        {
            m_fMoveMainPageTimer -= Time.deltaTime;

            // Fires on the frame the timer drops below zero. The web player navigates the page to
            // the site root; other players load the login scene, close the socket and destroy the
            // persistent objects, this one included.
            if (m_fMoveMainPageTimer < 0)
            {
                if (Application.isWebPlayer == true)
                {
                    Application.ExternalEval("location.href='/'");
                }
                else
                {
                    Application.LoadLevel("_MenuScene Login");

                    _socket.Close();
                    Destroy(m_gObjServerInfo.gameObject);
                    Destroy(m_gObjLoading.gameObject);
                    Destroy(m_gObjSoundPlayer.gameObject);
                    Destroy(gameObject);
                }

                m_fMoveMainPageTimer = 0;
            }
        }

        // Loading Window
        if(m_fLoadingWindowTime > 0)
        {
            m_fLoadingWindowTime -= Time.deltaTime;
            
            // Hides the window once the delay set by SetLoadingWindowTime has passed.
            if(m_fLoadingWindowTime < 0)
            {
                m_fLoadingWindowTime = 0;
                m_gObjLoading.gameObject.SetActiveRecursively(false);
            }
        }

        if (m_bServer == false)
        {
            return;
        }

        // sned heartbeat
        if (m_fSendDummyTimer > 0)
        {
            m_fSendDummyTimer -= Time.deltaTime;

            if (m_fSendDummyTimer < 0)
            {
                SendDummy();
                m_fSendDummyTimer = m_fSendDummyDefault;
            }
        }
    }

    // UI
    void LoadScene(string szSceneName)
    {
        // The loading window stays up until something hides it, such as the SetLoadingWindowTime
        // countdown.
        ShowLoadingWindow(true);
        Application.LoadLevelAsync(szSceneName);
    }
    
    public bool GetLoadingWindowVisible()
    {
        return m_gObjLoading.gameObject.active;
    }

    public void ShowLoadingWindow(bool bVisible)
    {
        ShowLoadingWindow(bVisible, "Untagged");
    }

    public void ShowLoadingWindow(bool bVisible, string szTag)
    {
        // Unity only accepts tags defined in the project's tag list, so szTag must be one of them.
        m_gObjLoading.tag = szTag;
        m_gObjLoading.gameObject.SetActiveRecursively(bVisible);
    }

    public void SetLoadingWindowTime(float fTime)
    {
        // Show off Loading Window
        m_fLoadingWindowTime = fTime;
    }
    
    public void ShowServerInfo(int iTag, bool bVisible)
    {
        ShowServerInfo(iTag, bVisible, 1);
    }

    /// <summary>
    /// Passes the message index through the window object's name and the line count through its
    /// tag, both as strings, so code reading the window must parse them back. Index 9 also plays
    /// effect clip 2, and hiding leaves name and tag unchanged.
    /// </summary>
    public void ShowServerInfo(int iTag, bool bVisible, int iInfoLineCount)
    {
        if(bVisible)
        {
            if(iTag == 9)
            {
                PlaySound(2, GameInfo.g_fVolumeEffect);  //EnterInGameEffect
            }
            // Every line count used here must exist as a tag in the project.
            m_gObjServerInfo.tag = iInfoLineCount.ToString();
            m_gObjServerInfo.name = iTag.ToString();
        }
        
        m_gObjServerInfo.gameObject.SetActiveRecursively(bVisible);
    }

    //get bytes
    public byte GetByte()
    {
        // Each reader takes the next bytes from buffer at its current position; a short read
        // returns 0, or an empty string, instead of throwing, so a truncated payload yields zeros.
        int iSize = sizeof(byte);
        byte[] b = new byte[iSize];
        int readSize = buffer.Read(b, 0, iSize);

        if (readSize != iSize)
            return 0;

        return b[0];
    }

    public short GetShort()
    {
        int size = sizeof(short);
        byte[] b = new byte[size];
        int readSize = buffer.Read(b, 0, size);

        if (readSize != size)
            return 0;

        // BitConverter uses the machine's byte order, the same one SendData writes with.
        return BitConverter.ToInt16(b, 0);
    }

    public int GetInt()
    {
        int size = sizeof(int);
        byte[] b = new byte[size];
        int readSize = buffer.Read(b, 0, size);

        if (readSize != size)
            return 0;

        return BitConverter.ToInt32(b, 0);
    }

    public float GetFloat()
    {
        int size = sizeof(float);
        byte[] b = new byte[size];
        int readSize = buffer.Read(b, 0, size);

        if (readSize != size)
            return 0;

        return BitConverter.ToSingle(b, 0);
    }

    /// <summary>
    /// Reads a fixed-width field of length bytes, decodes the first length - 1 as UTF-8 and cuts at
    /// the first NUL. The last char slot is never written by the decoder, so a NUL is always found.
    /// Example: "kim" sent with length 21 arrives as k, i, m and 18 zero bytes and comes back as
    /// "kim".
    /// </summary>
    public string GetString(int length)
    {
        int size = length;
        byte[] b = new byte[size];
        int readSize = buffer.Read(b, 0, size);

        if (readSize != size)
        {
            return String.Empty;
        }

        char[] ch = new char[size];
        Decoder d = Encoding.UTF8.GetDecoder();
        d.GetChars(b, 0, size - 1, ch, 0);
        String str = new String(ch);
        int i = ch.Length - 1;

        for (int j = 0; j < ch.Length; j++)
        {
            if (ch[j] == '\0')
            {
                i = j;
                break;
            }
        }

        str = str.Substring(0, i);

        return str;
    }

    /// <summary>
    /// Closes the socket when the application exits so the connection ends with the process.
    /// </summary>
    void OnApplicationQuit()
    {
        if (_socket != null && _socket.Connected)
        {
            _socket.Close();
            _socket = null;
        }
    }

    /// <summary>
    /// Builds one outgoing packet: AddToBuffer calls append payload fields in the order the server
    /// reads them, then Send prefixes the header and writes everything in one call. Each request
    /// creates its own instance.
    /// </summary>
    public class SendData
    {
        MemoryStream bufferMem = new MemoryStream();

        public SendData()
        {

        }

        public void Clear()
        {
            // Discards the payload collected so far.
            bufferMem = new MemoryStream();
        }

        public void AddToBuffer(byte data)
        {
            byte[] b = new byte[1];
            b[0] = data;
            bufferMem.Write(b, 0, b.Length);
        }

        public void AddToBuffer(short data)
        {
            byte[] b = BitConverter.GetBytes(data);
            bufferMem.Write(b, 0, b.Length);
        }

        public void AddToBuffer(int data)
        {
            byte[] b = BitConverter.GetBytes(data);
            bufferMem.Write(b, 0, b.Length);
        }

        public void AddToBuffer(float data)
        {
            byte[] b = BitConverter.GetBytes(data);            
            bufferMem.Write(b, 0, b.Length);
        }

        /// <summary>
        /// Writes exactly length bytes: up to length - 1 bytes of the UTF-8 encoding, zero padding
        /// and a final zero. Example: "kim" with length 21 gives 3 bytes followed by 18 zeros, and
        /// longer input is cut at 20 bytes.
        /// </summary>
        public void AddToBuffer(string data, int length)
        {
            byte[] b = Encoding.UTF8.GetBytes(data);
            byte[] padded = new byte[length];

            for (int i = 0; i < length - 1; i++)
            {
                if (i < b.Length)
                {
                    padded[i] = b[i];
                }
                else
                {
                    padded[i] = 0;
                }
            }

            padded[length - 1] = 0;   // end

            bufferMem.Write(padded, 0, padded.Length);
        }

        public bool Send(Socket sock, short iCmd)
        {
            MemoryStream msSend = new MemoryStream();

            // The header's size field is the payload length cast to short; an empty payload sends
            // just the 8-byte header.
            short iLength = (short)bufferMem.Length;

            //double packing
            byte[] b = BitConverter.GetBytes(headerIdentify);
            msSend.Write(b, 0, 4);
            b = BitConverter.GetBytes(iCmd);
            msSend.Write(b, 0, 2);

            b = BitConverter.GetBytes(iLength);
            msSend.Write(b, 0, 2);

            //packing
            if (iLength > 0)
            {
                msSend.Write(bufferMem.ToArray(), 0, iLength);
            }

            // Returns false only when Send throws a SocketException, which callers turn into the
            // disconnect notice.
            bool bResult = false;
            
            try
            {
                sock.Send(msSend.ToArray());
                bResult = true;
            }
            catch (SocketException )
            {
            }

            return bResult;
        }

    }

}

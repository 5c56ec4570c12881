/*
 * Drives the coin shop scene. Start reads word-set entries from an XML text resource in the
 * current language, asks the server client for user data, and builds three purchase blocks with
 * fixed prices and coin amounts under one parent object. Each frame, Update first closes the
 * loading window once the scene has finished loading. It then turns a press and a matching release
 * on a raycast object into a button action, and drags the scroll bar to move the block parent.
 * Purchases go through StoreLib.BuyItem, and its callback BuyResult credits the coins and
 * refreshes the display.
 */
using UnityEngine;
using System.Xml;

public class RubyShopCamera : MonoBehaviour
{
	string
		m_szMenuName;
	int
		m_iGameLevel;
	ServerClient
		netWork;
	XmlReader
		m_cXml;
	StoreLib
		Store;
	int 
		m_iWordSetCount;
	string[] 
		m_szWordSetInfo,
		m_szWordSetBuy,
		m_szWordSetTitle,
		m_szWordSetTheme,
		m_szWordSetPrice,
		m_szWordSetReturn0,
		m_szWordSetReturn1,
		m_szWordSetReturn2;
	string
		m_szPopupInfoMessage;
	public GameObject
		m_gObjRubyBlock_Prefab;
	bool
		m_bSceneLoading = true,
		m_bScroll;
	float
		m_fDownGabY,
		m_fMoveRateY,
		m_fMoveLength;
	GameObject
		m_gObjWordSetParent,
		m_gObjScrollBt;
	GameObject[]
		m_gObjWordSetP;
	GameObject
		m_gObjMainCoin,
		m_gObjWordsetName;
	public Material
		m_matPrice;

	void Awake ()
	{
		GameInfo.InitDefaultValue ("_WordSettings");
	}

	/// <summary>
	/// Finds MainCoin on first use and writes the user's coin count into it; it is public so other
	/// code can refresh the display.
	/// </summary>
	public void ResetCoin ()
	{
		if (null == m_gObjMainCoin)
		{
			m_gObjMainCoin = GameObject.Find ("MainCoin");
		}
		m_gObjMainCoin.GetComponent<TextMesh>().text = GameInfo.g_xUserInfo.GetCoin ().ToString ();
	}

	void Start ()
	{
		m_cXml  = GetComponent<XmlReader>();
		if (null == netWork)
		{
			netWork = GameObject.Find ("ServerClient").GetComponent <ServerClient>();
		}

		// Language 0 reads the Korean entries; any other value reads the English ones.
		if (0 == GameInfo.g_iLanguage)
		{
			ReadWordSetInfo ("GameDefaultSet", "WordSetInfo_Kor");
		}
		else
		{
			ReadWordSetInfo ("GameDefaultSet", "WordSetInfo_Eng");
		}
		// Replaces the count ReadWordSetInfo took from the file, so the chosen text must hold at
		// least three '/'-terminated entries for SetWordSetBlock to index.
		m_iWordSetCount = 3;
		m_gObjWordsetName = GameObject.Find ("WordsetName");

		if (null == netWork && null != GameObject.Find ("ServerClient"))
		{
			netWork = GameObject.Find ("ServerClient").GetComponent <ServerClient>();
		}
		if (null != netWork)
		{
			netWork.RequestUserData ("_RubyShop");
			netWork.PlayMenuBGM ();
		}

		SetRubyShop ();
	}

	void SetRubyShop ()
	{
		// This must run before SetWordSetBlock, because the block names embed m_szWordSetInfo.
		CheckServerInfo ();

		// 188 is the block spacing and 613 is the scroll bar's travel from 260 to -353. With three
		// blocks, 3*188-613 = -49, so ScrollMove never moves the list; four blocks would give 139
		// and a rate of about 0.227.
		m_fMoveLength = m_iWordSetCount*188f - 613f;
		m_fMoveRateY = m_fMoveLength/613f;
		SetWordSetBlock ();

		GameObject.Find ("_BtWordSettings").tag = "1";

		ResetCoin ();

		if (null != netWork)
		{
			netWork.SendCurUserData ();
		}
	}

	void CheckServerInfo ()
	{
		int
			i,
			iIndex;
		int
			iLang = GameInfo.g_xUserInfo.GetUserCurLang();

		// GameInfo.g_iWordIndex must be a valid index into the title array.
		m_gObjWordsetName.GetComponent<TextMesh>().text = m_szWordSetTitle[GameInfo.g_iWordIndex];

		if (null != GameInfo.g_xListLang)
		{
			for (i=0 ; i<GameInfo.g_xListLang.Count ; i++)
			{
				iIndex = GameInfo.g_xListLang[i].GetIndex();
				if (iIndex == iLang)
				{
					// The user's current language gets buy flag "2" and every other listed entry
					// gets "1". Each info string is then rebuilt in the same comma order
					// ReadWordSetInfo parses, ending in ",/". Each listed index must be below
					// m_iWordSetCount.
					m_szWordSetBuy[iIndex] = "2";
				}
				else
				{
					m_szWordSetBuy[iIndex] = "1";
				}
				m_szWordSetInfo[iIndex] =  
					m_szWordSetBuy [iIndex]
						+"," + m_szWordSetTitle [iIndex]
						+"," + m_szWordSetTheme [iIndex]
						+"," + m_szWordSetPrice [iIndex]
						+"," + m_szWordSetReturn0[iIndex]
						+"," + m_szWordSetReturn1[iIndex]
						+"," + m_szWordSetReturn2[iIndex]+",/";
			}
		}
	}

	void Update ()
	{
		CheckSceneLoading ();
		CheckButton ();

		// scroll 에서 사용한 값들은, ui용 카메라와 wordselect 용 카메라의 위치차를 조정하면서 맞춰준 것이라
		// camera 의 transform 값을 바꾸게 되면 이 값들도 다시 계산해줘야 한다.
		ScrollMove ();
	}

	void ScrollMove ()
	{
		// Down rate = 613f
		if (!m_bScroll)
		{
			return;
		}

		Vector3
			v3TouchPos = new Vector3 (0f, 0f, 0f);
		v3TouchPos = camera.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, -1f));
		// m_fDownGabY, captured on the press, keeps the grab offset so the bar does not jump to
		// the pointer.
		v3TouchPos = v3TouchPos + new Vector3 (0f, m_fDownGabY, 0f);
		if (v3TouchPos.y > 260f)
		{
			v3TouchPos.y = 260f;
		}
		if (v3TouchPos.y < -353f)
		{
			v3TouchPos.y = -353f;
		}
		m_gObjScrollBt.transform.position = 
			new Vector3 (m_gObjScrollBt.transform.position.x, 
			             v3TouchPos.y, 
			             m_gObjScrollBt.transform.position.z);
		if (m_fMoveLength > 0) // 보여지는 아이템이 3개가 넘어갈 경우(?)에만...
		{
			// With the bar at the top (260) the list y is 0; at the bottom (-353) it is
			// 613*m_fMoveRateY, which equals m_fMoveLength.
			m_gObjWordSetParent.transform.position = 
				new Vector3 (m_gObjWordSetParent.transform.position.x, 
				             (260f - m_gObjScrollBt.transform.position.y)*m_fMoveRateY, 
				             m_gObjWordSetParent.transform.position.z);
		}
	}

	/// <summary>
	/// A click is a press and a release on the same object. The press stores the hit name and runs
	/// the press action; the release runs the release action only if the object under the pointer
	/// has that same name. Nothing is handled while the loading window is visible. Returns true
	/// when a raycast hit something.
	/// </summary>
	bool CheckButton ()
	{
		RaycastHit hit = new RaycastHit ();
		bool bBtnAct = false;
		
		if (netWork.GetLoadingWindowVisible ())
		{
			return false;
		}
		// BT PRESSED
		if (Input.GetMouseButtonDown (0)) 
		{
			Ray ray = camera.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (ray, out hit, 5500f)) 
			{
				bBtnAct = true;
				m_szMenuName = hit.transform.name;
				if (m_szMenuName == "Bt_Pause")
				{
					return false;
				}
				if (hit.transform.tag == "Nor")
				{
					// Objects tagged "Nor" are marked "Down" when pressed.
					hit.transform.tag = "Down";
				}
				if (m_szMenuName == "_ScrollBt")
				{
					m_fDownGabY = hit.transform.position.y - camera.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, -1f)).y;
				}
				BtAction (m_szMenuName, true, hit);

				if (m_szMenuName.Length <= 1)
				{
					return false;
				}
			}
		}
		// BT RELEASED
		if(Input.GetMouseButtonUp (0))
		{
			// Releasing anywhere ends a scroll drag, even when the ray hits nothing.
			m_bScroll = false;

			Ray ray = camera.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (ray, out hit, 5500f)) 
			{
				bBtnAct = true;
				if (hit.transform.name == m_szMenuName)
				{	
					BtAction (m_szMenuName, false, hit);
				}
			}
		}
		return bBtnAct;
	}

	void BtAction (string szBtName, bool bPress)
	{
		BtAction (szBtName, bPress, new RaycastHit ());
	}

	/// <summary>
	/// At most one block carries tag "2", the selection mark; the chosen index is also stored in
	/// GameInfo and PlayerPrefs.
	/// </summary>
	public void ResetWordSetBlock (int iIndex)
	{
		for (int i=0 ; i<m_iWordSetCount ; i++)
		{
			if (m_gObjWordSetP[i].tag == "2")
			{
				m_gObjWordSetP[i].tag = "1";
			}
		}
		m_gObjWordSetP[iIndex].tag = "2";
		GameInfo.g_iWordIndex = iIndex;
		PlayerPrefs.SetInt("WordSetIndex",iIndex);
	}

	/// <summary>
	/// Press events start a scroll drag or select a block; release events change scenes or start
	/// purchases.
	/// </summary>
	void BtAction (string szBtName, bool bPress, RaycastHit hit)
	{
		if (bPress)
		{
			if (szBtName == "_ScrollBt")
			{
				m_bScroll = true;
			}
			if (szBtName == "_BtSelect")
			{
				netWork.PlaySound (1, GameInfo.g_fVolumeEffect);
				for (int i=0 ; i<m_iWordSetCount ; i++)
				{
					if (m_gObjWordSetP[i].tag == "2")
					{
						m_gObjWordSetP[i].tag = "1";
					}
				}
				hit.transform.parent.tag = "2";
				// Block names begin with their index followed by a comma, so only the first
				// character is read; this holds for indexes 0 to 9.
				GameInfo.g_iWordIndex = System.Convert.ToInt32 (hit.transform.parent.name[0].ToString());
				PlayerPrefs.SetInt ("WordSetIndex", GameInfo.g_iWordIndex);
				m_gObjWordsetName.GetComponent<TextMesh>().text = m_szWordSetTitle[GameInfo.g_iWordIndex];
				if (null == netWork)
				{
					netWork = GameObject.Find ("ServerClient").GetComponent <ServerClient>();
				}
				netWork.SendCurUserData ();
				PlayerPrefs.SetInt("WordSetIndex",System.Convert.ToInt32 (hit.transform.parent.name[0].ToString()));
			}
		}
		else
		{
			if (szBtName == "_BtWordSettings")
			{
				LoadScene ("_WordSettings");
			}
			if (szBtName == "_BtMainMenu")
			{
				LoadScene ("_GameStart");
			}
			if (szBtName == "_BtPlayList")
			{
				LoadScene ("_PlayList");
			}
			if (szBtName == "_BtRanking")
			{
				LoadScene ("_Rankinglist");
			}
			if (szBtName == "_BtRubyShop")
			{
				// In the web player a server info message is shown instead of loading the shop
				// scene.
				if (Application.isWebPlayer)
				{
					netWork.ShowServerInfo (9, true, 2);
				}
				else
				{
					LoadScene ("_RubyShop");
				}
			}
			if (szBtName == "_BtRubyBuy0")
			{
				if (null == Store)
				{
					Store = GameObject.Find ("Store").GetComponent <StoreLib>();
				}
				// The info window opened here stays up until BuyResult closes it.
				Store.BuyItem (0, new StoreLib.OnResultDelegate (BuyResult));
				netWork.ShowServerInfo (13, true);
			}
			if (szBtName == "_BtRubyBuy1")
			{
				if (null == Store)
				{
					Store = GameObject.Find ("Store").GetComponent <StoreLib>();
				}
				Store.BuyItem (1, new StoreLib.OnResultDelegate (BuyResult));
				netWork.ShowServerInfo (13, true);
			}
			if (szBtName == "_BtRubyBuy2")
			{
				if (null == Store)
				{
					Store = GameObject.Find ("Store").GetComponent <StoreLib>();
				}
				Store.BuyItem (2, new StoreLib.OnResultDelegate (BuyResult));
				netWork.ShowServerInfo (13, true);
			}
		}
	}

	/// <summary>
	/// StoreLib calls this when a purchase ends. It closes the pending window, and on success adds
	/// 100, 350 or 600 coins for items 0, 1 or 2; any other index adds 0. When not running on the
	/// server, the coin count is also saved to PlayerPrefs.
	/// </summary>
	void  BuyResult (bool succeed, int idx)
	{
		netWork.ShowServerInfo (0, false);
		if(!succeed)
		{
			return;
		}
		
		int
			iValue = 0;
		switch(idx)
		{
		case 0:
			iValue = 100;
			break;
		case 1:
			iValue = 350;
			break;
		case 2:
			iValue = 600;
			break;
		}
		GameInfo.g_xUserInfo.AddCoin (iValue);
		netWork.SendCurUserData ();
		ResetCoin ();
		
		if (!netWork.m_bServer)
		{
			PlayerPrefs.SetInt ("UserCurCoin", GameInfo.g_xUserInfo.GetCoin ());
		}
	}

	/// <summary>
	/// The loading window opened here is closed by CheckSceneLoading.
	/// </summary>
	void LoadScene (string szSceneName)
	{
		netWork.ShowLoadingWindow (true);
		Application.LoadLevelAsync (szSceneName);
	}

	void SetWordSetBlock ()
	{
		const
			float fStartY = 230f, fDeltaY = -188f, fDepth = 1200f;
		m_gObjWordSetP = new GameObject[m_iWordSetCount];
		m_gObjWordSetParent = GameObject.Find ("WordSetBlockParent");
		m_gObjScrollBt = GameObject.Find ("_ScrollBt");

		for (int i=0 ; i<m_iWordSetCount ; i++)
		{
			// Blocks land at y 230, 42 and -146 under WordSetBlockParent, so moving that parent
			// scrolls them all.
			m_gObjWordSetP[i] = Instantiate (m_gObjRubyBlock_Prefab, new Vector3 (0f, fStartY + (fDeltaY*i), fDepth), Quaternion.Euler (270f, 0f, 0f)) as GameObject;
			m_gObjWordSetP [i].transform.parent = m_gObjWordSetParent.transform;
			m_gObjWordSetP [i].name = i.ToString () + "," + m_szWordSetInfo[i];
			
			m_gObjWordSetP [i].transform.FindChild ("Price").renderer.material = m_matPrice;
			if (i == 0)
			{
				m_gObjWordSetP [i].transform.FindChild ("Price").GetComponent<TextMesh>().text = "$ 0.99";
				m_gObjWordSetP [i].transform.FindChild ("Get").GetComponent<TextMesh>().text = "100";
				// Each block's buy button is renamed with its index so BtAction can tell which
				// item to buy.
				m_gObjWordSetP [i].transform.FindChild ("_BtRubyBuy").name = "_BtRubyBuy0";
			}
			if (i == 1)
			{
				m_gObjWordSetP [i].transform.FindChild ("Price").GetComponent<TextMesh>().text = "$ 2.99";
				m_gObjWordSetP [i].transform.FindChild ("Get").GetComponent<TextMesh>().text = "350";
				m_gObjWordSetP [i].transform.FindChild ("_BtRubyBuy").name = "_BtRubyBuy1";
			}
			if (i == 2)
			{
				m_gObjWordSetP [i].transform.FindChild ("Price").GetComponent<TextMesh>().text = "$ 4.99";
				m_gObjWordSetP [i].transform.FindChild ("Get").GetComponent<TextMesh>().text = "600";
				m_gObjWordSetP [i].transform.FindChild ("_BtRubyBuy").name = "_BtRubyBuy2";
			}
		}
	}

	/// <summary>
	/// Finds the opening tag named szKeyWord. It splits the tag's content into '/'-terminated
	/// entries, then splits each entry into comma-terminated fields.
	/// </summary>
	void ReadWordSetInfo (string szFileName, string szKeyWord)
	{
		int
			i,
			iFind,
			iKeywordCount = 0,
			iPivot0 = 0,
			iPivot1 = 0,
			iGab = 0,
			iCur = 0;

		string
			szContentsAll;
		TextAsset txt = Resources.Load ("_Text/"+szFileName) as TextAsset;
		m_cXml.SetXmlfile (txt.text);
		
		while (m_cXml.Read ())
		{
			if (m_cXml.GetIsOpeningTag () == true)
			{
				if (m_cXml.GetTagName () == szKeyWord)
				{
					szContentsAll = m_cXml.GetContentName ();
					for (i=0 ; i<szContentsAll.Length ; i++)
					{
						if (szContentsAll[i].ToString() == "/")
						{
							iKeywordCount++;
						}
					}
					if (szKeyWord == "WordSetInfo_Eng" || szKeyWord == "WordSetInfo_Kor")
					{
						// Only the two word-set keywords fill the arrays; any other keyword is
						// scanned and discarded.
						m_szWordSetInfo = new string [iKeywordCount];
						m_iWordSetCount = iKeywordCount;
					}
					for (i=0 ; i<iKeywordCount ; i++)
					{				
						iFind = szContentsAll.IndexOf ("/", iGab);
						if (szKeyWord == "WordSetInfo_Eng" || szKeyWord == "WordSetInfo_Kor")
						{
							// Entry i runs from just after the previous '/' up to, but not
							// including, the next one.
							m_szWordSetInfo[i] = szContentsAll.Substring (iPivot0, (iFind - iPivot0));
						}
						iGab = iFind + 1;
						iPivot0 = iGab;
					}
				}
			}
		}
		
		if (szKeyWord == "WordSetInfo_Eng" || szKeyWord == "WordSetInfo_Kor")
		{
			m_szWordSetBuy = new string [m_iWordSetCount];
			m_szWordSetTitle = new string [m_iWordSetCount];
			m_szWordSetTheme = new string [m_iWordSetCount];
			m_szWordSetPrice = new string [m_iWordSetCount];
			m_szWordSetReturn0 = new string [m_iWordSetCount];
			m_szWordSetReturn1 = new string [m_iWordSetCount];
			m_szWordSetReturn2 = new string [m_iWordSetCount];
			for (i=0 ; i<m_iWordSetCount ; i++)
			{
				szContentsAll = m_szWordSetInfo [i];
				iKeywordCount = 0;
				iPivot0 = 0;
				iPivot1 = 0;
				iCur = 0;
				for (iCur=0 ; iCur<szContentsAll.Length ; iCur++)
				{
					if (szContentsAll[iCur].ToString() == ",")
					{
						iKeywordCount++;
					}
				}
				
				// Each field must end in a comma, and text after the last comma is dropped. For
				// example, "1,Title,Theme,10,5,6,7," has seven commas and fills buy, title, theme,
				// price, return0, return1 and return2 in order. An entry with fewer commas leaves
				// the later arrays null at that index.
				for (iCur=0 ; iCur<iKeywordCount ; iCur++)
				{
					iPivot1 = szContentsAll.IndexOf (",", iPivot1);
					if (iCur == 0)
					{
						m_szWordSetBuy[i] = szContentsAll.Substring (iPivot0, (iPivot1 - iPivot0));
					}
					if (iCur == 1)
					{
						m_szWordSetTitle[i] = szContentsAll.Substring (iPivot0, (iPivot1 - iPivot0));
					}
					if (iCur == 2)
					{
						m_szWordSetTheme[i] = szContentsAll.Substring (iPivot0, (iPivot1 - iPivot0));
					}
					if (iCur == 3)
					{
						m_szWordSetPrice [i] = szContentsAll.Substring (iPivot0, (iPivot1 - iPivot0));
					}
					if (iCur == 4)
					{
						m_szWordSetReturn0 [i] = szContentsAll.Substring (iPivot0, (iPivot1 - iPivot0));
					}
					if (iCur == 5)
					{
						m_szWordSetReturn1 [i] = szContentsAll.Substring (iPivot0, (iPivot1 - iPivot0));
					}
					if (iCur == 6)
					{
						m_szWordSetReturn2 [i] = szContentsAll.Substring (iPivot0, (iPivot1 - iPivot0));
					}
					iPivot1++;
					iPivot0 = iPivot1;
				}
			}
		}
	}

	/// <summary>
	/// m_bSceneLoading starts true, so on the first frame with no level loading, both windows are
	/// hidden. After that the flag is false and the method returns at once.
	/// </summary>
	void CheckSceneLoading ()
	{
		if (!m_bSceneLoading)
		{
			return;
		}
		if ((false == Application.isLoadingLevel) && (true == m_bSceneLoading))
		{
			netWork.ShowServerInfo (0, false);
			netWork.ShowLoadingWindow (false);
		}
		m_bSceneLoading = Application.isLoadingLevel;
	}
}

/*
 * Runs the word-set selection screen. It loads the set list from an XML text resource and merges
 * purchase state from the server or from PlayerPrefs. It then spawns one block per set under a
 * scrolling parent and turns pointer input into scrolling, selection, a purchase popup and scene
 * loads. Start reads the set data, then either requests user data from ServerClient or calls
 * RcvServerResult itself; RcvServerResult rebuilds each set's info string, sizes the scroll range
 * and creates the blocks. Update runs CheckButton, which raycasts on press and release and routes
 * hit names to BtAction, then ScrollMove and TouchMove. Block state travels through each block's
 * tag and name.
 */
using UnityEngine;

public class WordSetCamera : MonoBehaviour {

	private string m_szMenuName;
	private int m_iGameLevel;
	private ServerClient netWork;
	
	private XmlReader m_cXml;
	private int 	m_iWordSetCount;
	/// <summary>
	/// One comma-separated entry per set, cut from the XML text at each '/'. It is split into the
	/// parallel arrays below and later rebuilt from them.
	/// </summary>
	private string[] 	m_szWordSetInfo;
	private string[] 	m_szWordSetBuy;
	private string[] 	m_szWordSetTitle;
	private string[] 	m_szWordSetTheme;
	private string[] 	m_szWordSetPrice;
	private string[] 	m_szWordSetReturn0;
	private string[] 	m_szWordSetReturn1;
	private string[] 	m_szWordSetReturn2;
	
	public GameObject m_gObjPopup;
	public GameObject m_gObjWordSetP_Prefab;
	/// <summary>
	/// True from a press on _ScrollBt until the button is released.
	/// </summary>
	private bool	m_bScroll;
	/// <summary>
	/// Offset between the scroll bar and the pointer at press time, so the bar does not jump to the
	/// pointer.
	/// </summary>
	private float 	m_fDownGabY;
	private float 	m_fMoveRateY;
	private float 	m_fMoveLength;
	private GameObject	m_gObjWordSetParent;
	private GameObject	m_gObjScrollBt;
	private GameObject[] m_gObjWordSetP;
	private GameObject m_gObjMainCoin;
	private GameObject m_gObjWordsetName;
	
	/// <summary>
	/// Set once a drag or fling starts moving the list; while it is true, BtAction ignores buttons.
	/// </summary>
	private bool 	m_bTouchScroll;
	private Vector3 m_vMouseDownPos;
	private Vector3 m_vMouseUpPos;
	/// <summary>
	/// Scroll-bar step per frame for a fling; it decays toward zero by 20 per second.
	/// </summary>
	private float 	m_fTouchMovePower;
	private float	m_fDownTime;
	private bool	m_bMouseDown;
	/// <summary>
	/// Trailing pointer position that drag scrolling catches up to.
	/// </summary>
	private Vector3 m_vMouseMovePos;
	
	/// <summary>
	/// Runs before Start, so whatever GameInfo.InitDefaultValue sets is in place when Start reads
	/// GameInfo.
	/// </summary>
	void Awake()
	{
		GameInfo.InitDefaultValue("_WordSettings");
	}
	
	public void ShowPopupNeed()
	{
		m_gObjPopup.gameObject.SetActiveRecursively(false);
		netWork.PlaySound(2,GameInfo.g_fVolumeEffect);
		netWork.ShowServerInfo(14,true,2);
	}
	
	public void ResetWordsetName()
	{
		// GameInfo.g_iWordIndex must be below the number of sets.
		m_gObjWordsetName.GetComponent<TextMesh>().text= m_szWordSetTitle[GameInfo.g_iWordIndex];
	}
	
	public void ResetCoin()
	{
		if(m_gObjMainCoin==null) 
			m_gObjMainCoin = GameObject.Find("MainCoin");
		
		m_gObjMainCoin.GetComponent<TextMesh>().text = GameInfo.g_xUserInfo.GetCoin().ToString();
	}
	
	
	// Use this for initialization
	void Start () {
		
		m_cXml = this.GetComponent<XmlReader>();
		
		// Language 0 reads the Korean tag and any other value reads the English one.
		if(GameInfo.g_iLanguage == 0 )
			ReadWordSetInfo("GameDefaultSet","WordSetInfo_Kor");
		else 
			ReadWordSetInfo("GameDefaultSet","WordSetInfo_Eng");
		
		m_gObjWordsetName = GameObject.Find("WordsetName");
		
		if(netWork==null && GameObject.Find("ServerClient"))
		{
			netWork = GameObject.Find("ServerClient").GetComponent<ServerClient>();	
		}
		// netWork is used here without a check, so a ServerClient object must exist in the scene.
		netWork.PlayMenuBGM();
		
		// In server mode RcvServerResult is not called here; offline it runs at once and the
		// loading window is hidden.
		if(netWork.m_bServer==true)
			netWork.RequestUserData("_WordSettings");
		else 
		{
			RcvServerResult();	
			netWork.ShowLoadingWindow(false);
		}
	}
	
	/// <summary>
	/// Order matters: CheckServerInfo needs the arrays from ReadWordSetInfo, and SetWordSetBlock
	/// needs the rebuilt info strings.
	/// </summary>
	public  void RcvServerResult()
	{
		if(netWork.m_bServer==true)
		{
			CheckServerInfo();
		}
		else
		{
			netWork.UpdateLocalUserData();
			CheckServerInfo();
		}
		
		// The scroll bar travels 613 units, from 260 down to -353, and blocks are 188 apart. With
		// 5 sets: 940-613=327, rate 327/613≈0.53. With 3 or fewer the length is zero or
		// below and the list never moves.
		m_fMoveLength = m_iWordSetCount * 188 - 613;
		m_fMoveRateY = m_fMoveLength/613.0f;
		SetWordSetBlock();
		
		GameObject.Find("_BtWordSettings").tag = "1";
		ResetCoin();
		
		netWork.SendCurUserData();
	}

	/// <summary>
	/// With a server, the set matching the user's current language index gets "2" and every other
	/// listed set gets "1". Offline, each state comes from the PlayerPrefs key "WordsetBuy" plus
	/// the list position, defaulting to "1". Each loop breaks at its first step in the other mode,
	/// so only one of them runs. Sets not in g_xListLang keep their XML entry, and each GetIndex
	/// value must be below the set count.
	/// </summary>
	private void CheckServerInfo()
	{
		int iLangIndex = GameInfo.g_xUserInfo.GetUserCurLang();
		
		int i,index;
		m_gObjWordsetName.GetComponent<TextMesh>().text= m_szWordSetTitle[GameInfo.g_iWordIndex];
		
		if(GameInfo.g_xListLang!=null)
		{
			for(i=0;i<GameInfo.g_xListLang.Count ; i++)
			{
				if(netWork.m_bServer==false)break;
				index = GameInfo.g_xListLang[i].GetIndex();
				if(index == iLangIndex)
					m_szWordSetBuy[index] =  "2";
				else 
					m_szWordSetBuy[index] = "1";
						
				// Rebuilt without the leading index, which SetWordSetBlock prepends;
				// WordSetBlock.SetInfo then parses the result.
				m_szWordSetInfo[index] = m_szWordSetBuy[index] + ","
									   + m_szWordSetTitle[index] + ","
									   + m_szWordSetTheme[index] + ","
									   + m_szWordSetPrice[index] + ","
									   + m_szWordSetReturn0[index] + ","
									   + m_szWordSetReturn1[index] + ","
									   + m_szWordSetReturn2[index] + ",/";
			}
			for(i=0;i<GameInfo.g_xListLang.Count ; i++)
			{
				if(netWork.m_bServer==true)break;
				index = GameInfo.g_xListLang[i].GetIndex();
				m_szWordSetBuy[index] =  PlayerPrefs.GetString("WordsetBuy"+i.ToString(),"1");
					
				m_szWordSetInfo[index] = m_szWordSetBuy[index] + ","
									   + m_szWordSetTitle[index] + ","
									   + m_szWordSetTheme[index] + ","
									   + m_szWordSetPrice[index] + ","
									   + m_szWordSetReturn0[index] + ","
									   + m_szWordSetReturn1[index] + ","
									   + m_szWordSetReturn2[index] + ",/";
			}
		}	
	}
	
	void Update () {
		
		CheckButton();
		ScrollMove();
		// Each frame moves the bar by the fling power. E.g. power 10 loses 20 per second and stops
		// after 0.5 s.
		if(m_fTouchMovePower!=0)
		{
			TouchMove(m_fTouchMovePower);
			if(m_fTouchMovePower > 0)
			{
				m_fTouchMovePower -= Time.deltaTime*20.0f;
				if(m_fTouchMovePower < 0)
				{
					m_fTouchMovePower = 0;	
				}
			}
			if(m_fTouchMovePower < 0)
			{
				m_fTouchMovePower += Time.deltaTime*20.0f;
				if(m_fTouchMovePower > 0)
				{
					m_fTouchMovePower = 0;	
				}
			}
			// An open popup stops the fling at once.
			if(m_gObjPopup.gameObject.active)
				m_fTouchMovePower =0;
		}
		
		if(m_bMouseDown==true)
		{
			if(Input.mousePosition.y!=m_vMouseMovePos.y)
			{
				// Moves half of the remaining pointer gap each frame, inverted. E.g. the pointer
				// moves up 100, so fMove is -50 and the trailing point moves 50; the next frame's
				// step is -25. The first call after a press does nothing, because TouchMove needs
				// m_bTouchScroll, which is set only after it.
				float fMove = (Input.mousePosition.y-m_vMouseMovePos.y)*-0.5f;
				TouchMove(fMove);
				m_bTouchScroll = true;
				m_vMouseMovePos.y -= fMove;
				// Snaps the trailing point to the pointer once the gap is under 0.5, so the
				// halving ends.
				if(Vector3.Distance(m_vMouseMovePos,Input.mousePosition)<0.5f)
				{
					m_vMouseMovePos = Input.mousePosition;
				}
			}
		}
		
	}
	
	//스크롤 바 움직임
	private void ScrollMove()
	{
		if(m_bScroll==false)
			return;
		Vector3 vCPos = new Vector3(0,0,0);
		vCPos = camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,-1.0f));
		vCPos += new Vector3(0,m_fDownGabY,0);
		
		//일단 (-353,260) 까지 움직이도록.
		if(vCPos.y > 260)
			vCPos.y=260;
		if(vCPos.y <-353)
			vCPos.y=-353;
		//스크롤 바 움직여줌.
		m_gObjScrollBt.transform.position=new Vector3(m_gObjScrollBt.transform.position.x,
			vCPos.y,m_gObjScrollBt.transform.position.z);
		
		// When all sets fit, the bar still moves but the list stays put.
		if(m_fMoveLength > 0)
		m_gObjWordSetParent.transform.position = new Vector3(m_gObjWordSetParent.transform.position.x,
						 (260-m_gObjScrollBt.transform.position.y)*m_fMoveRateY,
						 m_gObjWordSetParent.transform.position.z);	
	}
	
	/// <summary>
	/// Same clamp and list mapping as ScrollMove, but it moves by a relative step; it only acts
	/// during touch scrolling.
	/// </summary>
	private void TouchMove(float fMove)
	{
		if(m_bTouchScroll==false)
			return;
		
		float fPosY = m_gObjScrollBt.transform.position.y + fMove;
		Vector3 vCPos = new Vector3(0,fPosY,0);
		//일단 (-353,260) 까지 움직이도록.
		if(vCPos.y > 260)
			vCPos.y=260;
		if(vCPos.y <-353)
			vCPos.y=-353;
		//스크롤 바 움직여줌.
		m_gObjScrollBt.transform.position=new Vector3(m_gObjScrollBt.transform.position.x,
			vCPos.y,m_gObjScrollBt.transform.position.z);
		
		if(m_fMoveLength > 0)
		m_gObjWordSetParent.transform.position = new Vector3(m_gObjWordSetParent.transform.position.x,
						 (260-m_gObjScrollBt.transform.position.y)*m_fMoveRateY,
						 m_gObjWordSetParent.transform.position.z);	
	}
	
	/// <summary>
	/// Returns whether the ray on press or release hit anything; input is ignored while the loading
	/// window shows.
	/// </summary>
	private bool CheckButton()
	{
		if(netWork.GetLoadingWindowVisible())return false;
		
		RaycastHit hit;
		hit = new RaycastHit();
		bool bHit = false;
		
		if(Input.GetMouseButtonDown(0))
		{
			Ray ray = camera.ScreenPointToRay(Input.mousePosition);
			m_bMouseDown= true;
			m_vMouseDownPos = Input.mousePosition;
			m_vMouseMovePos = Input.mousePosition;
			m_vMouseUpPos = m_vMouseDownPos;
			m_bTouchScroll = false;
			m_fDownTime = Time.time;
			
			//레이 쏴서 닿은물체 처리.
			if(Physics.Raycast(ray,out hit,5500))
			{
				bHit= true;
				m_szMenuName = hit.transform.name;
				
				if(m_szMenuName=="Bt_Pause")
					return false;
				
				//클릭한 물체 이미지 바꿔주는 부분.
				if(hit.transform.tag == "Nor")
		              hit.transform.tag = "Down";
				
				//스크롤바를 동시에 움직일때 마우스와 스크롤바가 붙어 다니는 것을 방지하기 위함임.
				if(m_szMenuName=="_ScrollBt")
				{
					m_fDownGabY = hit.transform.position.y 
					- camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,-1.0f)).y;
				}
					
				
				BtAction(m_szMenuName,true,hit);
				
               	// Names of one character or less end the check here, which skips the release
               	// handling for this frame.
               	if(m_szMenuName.Length <=1)
					return false;
			}
			
			//클릭한 물체 없었을때는 그냥 false 리턴 시켜줌.
		}
		
		// A release triggers BtAction only if its ray hits an object with the same name as the one
		// pressed.
		if(Input.GetMouseButtonUp(0))
		{
			//마우스가 떼지면 스크롤바 드레이깅 풀어줌.
			m_bScroll = false;
			
			Ray ray = camera.ScreenPointToRay(Input.mousePosition);
			m_vMouseUpPos = Input.mousePosition;
			
			float fTouchLength = Vector3.Distance(m_vMouseDownPos,m_vMouseUpPos) ;
			float fCurTime=0;
			
			m_bMouseDown = false;
				
			//마우스 드레이깅 풀어줌.
			m_bScroll = false;
				
			//레이 쏴서 닿은물체 처리.
			if(Physics.Raycast(ray,out hit,5500))
			{
				bHit= true;
				//전과 같은 레이캐스트일때는 BtAction 실행함.
				if(hit.transform.name==m_szMenuName)
				{
	                BtAction(m_szMenuName,false,hit);
				}
			}
			
			//이동 거리가 50 보다 크고 스크롤바를 누르지 않았고 
			//메세지 창이 나오지 않았을때 단순 터치 처리.
			if(fTouchLength > 50
				&&(m_szMenuName!="_ScrollBt")
				&&m_gObjPopup.gameObject.active!=true
				)
			{
				m_bTouchScroll = true;
				
				fCurTime = Time.time-m_fDownTime;
				// Speed is distance over press time, turned into a per-frame step. E.g. 200 pixels
				// in 0.2 s gives 1000, about 16 at 60 frames per second. A swipe whose press sits
				// above its release gives a positive step, which moves the bar up; swipes longer
				// than 0.25 s give no fling.
				m_fTouchMovePower = fTouchLength/(Time.time - m_fDownTime);
				if(m_vMouseDownPos.y > m_vMouseUpPos.y)
				{
					m_fTouchMovePower *= Time.deltaTime;
				}
				else
				{
					m_fTouchMovePower *= -Time.deltaTime;
				}
				
				if(fCurTime>0.25f)
					m_fTouchMovePower=0;
			}
		}
		return bHit;
	}
	
	/// <summary>
	/// Every block gets "1" and the chosen one gets "2"; each WordSetBlock sees its tag change and
	/// redraws itself. All tags are then saved by block position, e.g. with 3 sets and index 1 the
	/// tags are "1","2","1".
	/// </summary>
	public void ResetWordSetBlock(int iIndex)
	{
		int i;
		for(i=0 ; i<m_iWordSetCount; i++)
		{
			m_gObjWordSetP[i].tag = "1";
		}
		m_gObjWordSetP[iIndex].tag = "2";
		GameInfo.g_iWordIndex = iIndex;
		
		PlayerPrefs.SetInt("WordSetIndex",iIndex);
		for(i=0 ; i<m_iWordSetCount; i++)
		{
			PlayerPrefs.SetString("WordsetBuy"+i.ToString(),m_gObjWordSetP[i].tag);
		}
	}
	
	//각 버튼에 맞는 액션 처리하는 함수.
	//버튼 누를 대 bPress는 true, 뗄때 false
	private void BtAction(string szBtName,bool bPress)
	{
		BtAction(szBtName,bPress,new RaycastHit());
	}
	private void BtAction(string szBtName,bool bPress,RaycastHit hit)
	{
		// A drag that moved the list cancels both press and release actions.
		if(m_bTouchScroll==true)
			return;
		if(bPress==true)
		{
			if(szBtName=="_ScrollBt")
				m_bScroll = true;
			
			//클릭하면 WordSetBlock 전체 갈아줌.
			//클릭한 블록의 Index 를 PlayerPref로 보내서 넘김.
			if(szBtName=="_BtSelect")
			{
				netWork.PlaySound(1,GameInfo.g_fVolumeEffect);
				// The block index is the first character of the parent's name, which
				// SetWordSetBlock starts with the index; e.g. "3,1,..." gives 3. Only one digit is
				// read.
				ResetWordSetBlock(System.Convert.ToInt32(hit.transform.parent.name[0].ToString()));
				GameInfo.g_iWordIndex = System.Convert.ToInt32(hit.transform.parent.name[0].ToString());
				m_gObjWordsetName.GetComponent<TextMesh>().text= m_szWordSetTitle[GameInfo.g_iWordIndex];
				PlayerPrefs.SetInt("WordSetIndex",GameInfo.g_iWordIndex);
				
				if(netWork == null)
					netWork = GameObject.Find("ServerClient").GetComponent<ServerClient>();
				
				netWork.SendCurUserData();
				
				PlayerPrefs.SetInt("WordSetIndex",System.Convert.ToInt32(hit.transform.parent.name[0].ToString()));
			}
			
			if(szBtName=="_BtBuy")
			{
				netWork.PlaySound(1,GameInfo.g_fVolumeEffect);
			}
				
			return;
		}
		
		//각 버튼을 떼어 냈을때 액션 처리해줌.
		if(szBtName=="_BtMainMenu")
		{
			LoadScene("_GameStart");
		}
		
		if(szBtName=="_BtPlayList")
		{
			LoadScene("_PlayList");
		}
		
		if(szBtName=="_BtRanking")
		{
			LoadScene("_Rankinglist");
		}
		
		if(szBtName=="_BtRubyShop")
		{
			// In the web player a server info message is shown instead of loading the shop scene.
			if(Application.isWebPlayer)
			{
				netWork.ShowServerInfo(9,true,2);	
			}
			else 
			{
				LoadScene("_RubyShop");
			}
		}
		
		if(szBtName=="_BtBuy")
		{
			// The purchase data comes from the block's text meshes. The Coin text must be numeric,
			// which holds in state 0, the only state that shows _BtBuy.
			GameInfo.g_iTargetIndex = System.Convert.ToInt32(hit.transform.parent.name[0].ToString());
			GameInfo.g_szTitleSub = hit.transform.parent.transform.FindChild("TitleSub").GetComponent<TextMesh>().text;
			GameInfo.g_szTitle =  hit.transform.parent.transform.FindChild("Title").GetComponent<TextMesh>().text;
			GameInfo.g_iPrice = System.Convert.ToInt32(hit.transform.parent.transform.FindChild("Coin").GetComponent<TextMesh>().text);
			GameInfo.g_szPopupMessage = string.Empty;
			m_gObjPopup.tag="1";
			m_gObjPopup.gameObject.SetActiveRecursively(true);
		}
		
		if(GameInfo.g_bLiteVersion)
		{
			//차단막 부분.
			if(szBtName=="_BtGetFullVersionClose")
			{
				hit.transform.parent.gameObject.SetActiveRecursively(false);
				PlayerPrefs.SetString("FullVersionIndex"+hit.transform.parent.tag.ToString(),"1");
			}
			if(szBtName=="_BtGetFullVersion")
			{
				Application.OpenURL("market://details?id=com.solrolin.RhythmVoca");
			}
		}
	}
	
	/// <summary>
	/// The scene load runs in the background behind the loading window.
	/// </summary>
	private void LoadScene(string szSceneName)
	{
		netWork.PlayEffectSound(3,GameInfo.g_fVolumeEffect);
		netWork.ShowLoadingWindow(true);
		Application.LoadLevelAsync(szSceneName);
	}
	
	
	
	//스테이지 블락 생성
	private void SetWordSetBlock()
	{
		m_gObjWordSetP = new GameObject[m_iWordSetCount];
		
		m_gObjWordSetParent = GameObject.Find("WordSetBlockParent");
		m_gObjScrollBt = GameObject.Find("_ScrollBt");
		
		
		for(int i = 0 ; i < m_iWordSetCount ; i++)
		{
			m_gObjWordSetP[i] = Instantiate(m_gObjWordSetP_Prefab,
                               new Vector3(0,230-188*i,1200), 
					           Quaternion.Euler(270,0,0)) as GameObject;
			m_gObjWordSetP[i].transform.parent = m_gObjWordSetParent.transform; 
			m_gObjWordSetP[i].name =   i.ToString()+","
									   +m_szWordSetInfo[i] ;
		}
	}
	
	/// <summary>
	/// Loads the text asset from Resources/_Text and passes it to the XmlReader component. In an
	/// opening tag that matches szKeyWord, each '/' ends one set. E.g.
	/// "1,A,B,100,x,y,z,/2,C,D,200,x,y,z,/" gives two entries, the first being "1,A,B,100,x,y,z,".
	/// Each entry is then split at commas into the parallel arrays.
	/// </summary>
	private void ReadWordSetInfo(string szFileName,string szKeyWord)
	{
		TextAsset textAss= Resources.Load("_Text/"+szFileName) as TextAsset;
   		m_cXml.SetXmlfile(textAss.text);
		
		int i,ii;
		int iHead=0;
		int iTail=0;
		int iCount=0;
		string szData;
		
		//다음 노드가 없을때까지 돌림
		while(m_cXml.Read())
		{
			if(m_cXml.GetIsOpeningTag()&&m_cXml.GetTagName()==szKeyWord)
			{
				szData = m_cXml.GetContentName();
				
				for(i=0;i<szData.Length;i++)
				{
					if(szData[i].ToString()=="/")
					{
						iCount++;
					}
				}
				
				// The lite version keeps only the first set.
				if(GameInfo.g_bLiteVersion)
					iCount = 1;
				
				//스트링 배열, 카운트 값 생성
				if(szKeyWord=="WordSetInfo_Eng"||
				   szKeyWord=="WordSetInfo_Kor")
				{
					m_szWordSetInfo = new string[iCount];
					m_iWordSetCount = iCount;
				}
				
				//스트링 배열에 데이터 넣는 부분.
				for(i=0;i<iCount;i++)
				{
					iTail = szData.IndexOf("/",iTail);
					
					if(szKeyWord=="WordSetInfo_Eng"||
				       szKeyWord=="WordSetInfo_Kor")
						m_szWordSetInfo[i] =  szData.Substring(iHead,iTail-iHead);
						
					iTail +=1;
			    	iHead = iTail;
				}
			}
			
		}
		
		if(szKeyWord=="WordSetInfo_Eng"||
		   szKeyWord=="WordSetInfo_Kor")
		{
			m_szWordSetBuy = new string[m_iWordSetCount];
			m_szWordSetTitle = new string[m_iWordSetCount];
			m_szWordSetTheme = new string[m_iWordSetCount];
			m_szWordSetPrice = new string[m_iWordSetCount];
			m_szWordSetReturn0 = new string[m_iWordSetCount];
			m_szWordSetReturn1 = new string[m_iWordSetCount];
			m_szWordSetReturn2 = new string[m_iWordSetCount];
			for(ii=0;ii<m_iWordSetCount;ii++)
			{
				string szInfo = m_szWordSetInfo[ii];
				iCount=0;
				iHead=0;
				iTail=0;
				
				for(i=0;i<szInfo.Length;i++)
				{
					if(szInfo[i].ToString()==",")
					{
						iCount++;
					}
				}
				
				// A field is read only if a comma follows it, so the seventh field needs its
				// trailing comma.
				for(i=0;i<iCount;i++)
				{
					iTail = szInfo.IndexOf(",",iTail);
					if(i==0)
					{
						m_szWordSetBuy[ii] = szInfo.Substring(iHead,iTail-iHead);
					}
					if(i==1)
					{
						m_szWordSetTitle[ii] = szInfo.Substring(iHead,iTail-iHead);
					}
					if(i==2)
					{
						m_szWordSetTheme[ii] = szInfo.Substring(iHead,iTail-iHead);
					}
					if(i==3)
					{
						m_szWordSetPrice[ii] = szInfo.Substring(iHead,iTail-iHead);
					}
					if(i==4)
					{
						m_szWordSetReturn0[ii] = szInfo.Substring(iHead,iTail-iHead);
					}
					if(i==5)
					{
						m_szWordSetReturn1[ii] = szInfo.Substring(iHead,iTail-iHead);
					}
					if(i==6)
					{
						m_szWordSetReturn2[ii] = szInfo.Substring(iHead,iTail-iHead);
					}
					iTail += 1;
					iHead = iTail;
				}
				
			}
		}
	}
}

/*
 * Builds a scrollable screen with one row per stage and turns a tap on a row into a ranking
 * request. Start reads stage entries from a text resource (ReadStageInfo splits the tag's text at
 * '/', InputTextInfo splits each entry at ','), marks owned songs from GameInfo, sizes the scroll
 * range, and one frame later instantiates the rows under RankinglistParent. Each frame Update
 * hides the loading window once the level has loaded, handles press and release through raycasts,
 * and moves the list by dragging the scroll button, dragging the screen, or a decaying fling.
 * Whenever the list moves, its y is derived from the scroll button's y, so every kind of movement
 * goes through the button position first.
 */
using UnityEngine;
using System;
using System.Collections;

public class RankingListCamera : MonoBehaviour {
	string m_szMenuName;
	int m_iGameLevel;
	ServerClient netWork;
	XmlReader m_cXml;
	AppRankingSystem				appRank;
	int   m_iStageCount;
	string[] m_szStageInfo;
	string[] m_szStageBuy;
	string[] m_szStageTitle;
	string[] m_szStageTheme;
	string[] m_szStagePrice;
	string[] m_szStageReturn0;
	string[] m_szStageReturn1;
	string[] m_szStageReturn2;
	
	public GameObject m_gObjRankinglist_Prefab;
	
	/// <summary>
	/// True while the press began on the scroll button; ScrollMove then makes the button follow the
	/// pointer until release.
	/// </summary>
	bool	m_bScroll = false;
	/// <summary>
	/// World-space y offset from the pointer to the scroll button at press, added back while
	/// dragging so the button keeps the point where it was grabbed instead of jumping to the
	/// pointer.
	/// </summary>
	float	m_fDownGabY;
	/// <summary>
	/// List units moved per unit of scroll-button travel.
	/// </summary>
	float	m_fMoveRateY;
	float	m_fMoveLength;
	GameObject m_gObjListParent;
	GameObject m_gObjScrollBt;
	GameObject[] m_gObjRankingList;
	GameObject m_gObjMainCoin;
	
			
	public Material		m_MatTextColorBr;
		
	/// <summary>
	/// Raised once the held pointer moves or a fling starts; while raised, BtAction ignores every
	/// press and release, so a drag does not also trigger a button. Cleared at each new press.
	/// </summary>
	bool	m_bTouchScroll = false;
	Vector3	m_vMouseDownPos;
	Vector3	m_vMouseUpPos;
	/// <summary>
	/// Fling speed added to the button y each frame; Update shrinks it toward zero by 20 per
	/// second.
	/// </summary>
	float	m_fTouchMovePower;
	float	m_fDownTime;
	bool	m_bMouseDown;
	/// <summary>
	/// The pointer position already applied to the list; Update closes half of the remaining gap
	/// each frame.
	/// </summary>
	Vector3	m_vMouseMovePos;
	
	/// <summary>
	/// Stays true until the first frame with no level loading; see CheckSceneLoading.
	/// </summary>
	bool 	m_bSceneLoading = true;
	
	void Awake () {
		GameInfo.InitDefaultValue("_Rankinglist");
	}
	
	/// <summary>
	/// Finds MainCoin itself when called before Start has cached it.
	/// </summary>
	public void ResetCoin() {
		if(m_gObjMainCoin == null)
			m_gObjMainCoin = GameObject.Find("MainCoin");
		
		m_gObjMainCoin.GetComponent<TextMesh>().text = GameInfo.g_xUserInfo.GetCoin().ToString();
	}
	
	IEnumerator Start () {
		m_cXml = GetComponent<XmlReader>();
		m_gObjMainCoin = GameObject.Find("MainCoin");
		GameObject.Find ("_BG_Title").renderer.material.mainTextureOffset = new Vector2 (0f,0.5f);
		// Needs m_cXml from the line above, and must run before CheckServerInfo and the scroll
		// length, which use the arrays and the stage count it sets.
		ReadStageInfo ("GameDefaultSet" , "StageInfo");
		
		if(netWork == null)
			netWork = GameObject.Find("ServerClient").GetComponent<ServerClient>();
		netWork.PlayMenuBGM();
		
		CheckServerInfo ();
		
		// Rows are 188 units apart and the visible window is 613 tall, so 20 stages give
		// 20*188-613 = 3147 units of hidden list; zero or less means the list fits and never
		// moves.
		m_fMoveLength = m_iStageCount * 188f - 613f;
		
		// The button's track runs from 260 down to -353, 613 units, so a full slide of the button
		// moves the list the whole hidden length: 3147/613 is about 5.13 units of list per unit of
		// button.
		m_fMoveRateY = m_fMoveLength / 613f;
		
		// Yielding a plain number waits one frame, so the rows are built a frame after the reads
		// above.
		yield return 10;
		
		SetStageBlock ();
		
		GameObject.Find ("_BtRanking").tag = "1";
		
		ResetCoin();
	}
	
	/// <summary>
	/// Marks owned songs and copies their scores; song indexes past the stage count are skipped
	/// rather than index out of range.
	/// </summary>
	void CheckServerInfo () {
		// Must run after ReadStageInfo, which creates m_szStageBuy and sets m_iStageCount.
		GameInfo.SetScoreArray (m_iStageCount);
		if(GameInfo.g_xListSong != null) {
			for ( int i = 0 ; i < GameInfo.g_xListSong.Count ; i ++){
				int song_index = GameInfo.g_xListSong[i].GetIndex();
				int song_score = GameInfo.g_xListSong[i].GetScore();
				if(song_index >= m_szStageBuy.Length) continue;
				m_szStageBuy[song_index] = "1";
				GameInfo.g_iScoreArray[song_index] = song_score;
			}
		}
	}
	
	void Update(){
		CheckSceneLoading();
		CheckButton();
		ScrollMove ();
		
		// Fling: the power is applied as button travel each frame and decays by 20 per second
		// without crossing zero. A start of 3 at 60 frames per second loses about 0.33 a frame and
		// stops after 9 frames.
		if(m_fTouchMovePower != 0) {
			TouchMove(m_fTouchMovePower);
			
			if(m_fTouchMovePower > 0f)
			{
				m_fTouchMovePower -= Time.deltaTime*20;
				
				if(m_fTouchMovePower < 0f)
				{
					m_fTouchMovePower = 0f;
				}
			}
			
			if(m_fTouchMovePower < 0f)
			{
				m_fTouchMovePower += Time.deltaTime*20;
				
				if(m_fTouchMovePower > 0f)
				{
					m_fTouchMovePower = 0f;
				}
			}
		}
		
		// Drag: each frame the button moves by half the pointer movement not yet applied, negated
		// so the list follows the finger while the button moves against it. Moving the pointer up
		// 10 pixels gives -5, then -2.5 and so on, until the tracked position is within 0.5 of the
		// pointer and snaps to it.
		if(m_bMouseDown)
		{
			if(Input.mousePosition.y != m_vMouseMovePos.y)
			{
				float fTouchMovePower2 = (Input.mousePosition.y - m_vMouseMovePos.y)*-0.5f;
				// TouchMove does nothing until m_bTouchScroll is set, which happens just below, so
				// the first step of a drag only arms scrolling.
				TouchMove(fTouchMovePower2);
				
				m_bTouchScroll = true;
				
				m_vMouseMovePos.y -= fTouchMovePower2;
					
				if(Vector3.Distance(m_vMouseMovePos,Input.mousePosition) < 0.5f){
					m_vMouseMovePos = Input.mousePosition;
				}
			}
		}
	}
	
	/// <summary>
	/// While the scroll button is held, places it at the pointer's world y plus the grab offset,
	/// clamped to the track from 260 to -353, then sets the list y to (260 - button y) times the
	/// rate. The button at 260 puts the list at 0; at -353 it puts the list at 613 times the rate,
	/// the full hidden length. When the stages fit (length zero or less), only the button moves.
	/// </summary>
	void ScrollMove() {
		if(!m_bScroll) return;
		
		Vector3 vBasePosition = new Vector3(0,0,0);
		vBasePosition = camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,-1));
		
		vBasePosition += new Vector3 (0,m_fDownGabY,0);
		
		if(vBasePosition.y > 260f) vBasePosition.y = 260f;
		if(vBasePosition.y < -353) vBasePosition.y = -353;
		m_gObjScrollBt.transform.position = new Vector3(m_gObjScrollBt.transform.position.x,vBasePosition.y,m_gObjScrollBt.transform.position.z);
		
		if(m_fMoveLength > 0f) {
			m_gObjListParent.transform.position = new Vector3(m_gObjListParent.transform.position.x,
				(260f - m_gObjScrollBt.transform.position.y)*m_fMoveRateY,m_gObjListParent.transform.position.z);
		}
	}
	
	/// <summary>
	/// Shifts the scroll button by fMove within the same 260 to -353 track and derives the list y
	/// from it as ScrollMove does, so drags and flings stop at the ends. Positive values move the
	/// button up and the list down.
	/// </summary>
	void TouchMove(float fMove) {
		if(m_bTouchScroll == false) return;
		
		float fTouchY = m_gObjScrollBt.transform.position.y + fMove;
		Vector3 vTouchPosition = new Vector3 (0,fTouchY,0);
		
		if(vTouchPosition.y > 260f) vTouchPosition.y = 260f;
		if(vTouchPosition.y < -353) vTouchPosition.y = -353;
		
		m_gObjScrollBt.transform.position = new Vector3(m_gObjScrollBt.transform.position.x,vTouchPosition.y,m_gObjScrollBt.transform.position.z);
		
		if(m_fMoveLength > 0f) {
			m_gObjListParent.transform.position = new Vector3(m_gObjListParent.transform.position.x,
				(260f - m_gObjScrollBt.transform.position.y)*m_fMoveRateY,m_gObjListParent.transform.position.z);
		}
	}
	
	/// <summary>
	/// Returns true when a ray within 5500 units hit something, and false early while the loading
	/// window is shown, for Bt_Pause, or for a hit object whose name has one character or fewer.
	/// Press and release are matched by name: the release action runs only if the release ray hits
	/// an object with the name stored at press.
	/// </summary>
	bool CheckButton() {
		if(netWork.GetLoadingWindowVisible()) return false;
		
		RaycastHit hit = new RaycastHit ();
		bool bTouch = false;
		
		if(Input.GetMouseButtonDown(0)) {
			Ray ray = camera.ScreenPointToRay (Input.mousePosition);
			
			// Every press resets drag state and clears m_bTouchScroll before BtAction, so an
			// earlier drag does not block a new tap.
			m_bMouseDown = true;
			m_vMouseDownPos = Input.mousePosition;
			m_vMouseMovePos = Input.mousePosition;
			m_vMouseUpPos = m_vMouseDownPos;
			m_bTouchScroll = false;
			m_fDownTime = Time.time;
			
			if (Physics.Raycast (ray, out hit,5500f)) {
				bTouch = true;
				
				m_szMenuName	= hit.transform.name;
				
				if(m_szMenuName == "Bt_Pause") return false;
				
				if(hit.transform.tag == "Nor")
					hit.transform.tag = "Down";
				
				if(m_szMenuName == "_ScrollBt") {
					m_fDownGabY = hit.transform.position.y - camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,-1)).y;
				}
				
				BtAction(m_szMenuName,true,hit);
				
				if(m_szMenuName.Length <= 1) return false;
			}
		}
		
		if(Input.GetMouseButtonUp(0)) {
			m_bScroll = false;
			
			m_vMouseUpPos = Input.mousePosition;
			float fTouchMove = Vector3.Distance(m_vMouseDownPos,m_vMouseUpPos);
			float fTouchTime = 0f;
			
			m_bMouseDown = false;
			m_bScroll = false;
			
			Ray ray = camera.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (ray, out hit,5500f)) {
				bTouch = true;
				
				if(hit.transform.name == m_szMenuName) {
					BtAction(m_szMenuName,false,hit);
				}
			}
			
			// A release more than 50 pixels from the press, and not on the scroll button, starts a
			// fling. The power is pixels per second times this frame's delta time, positive when
			// the pointer moved down: 200 pixels in 0.2 s at 60 fps gives 1000 × 0.0167, about
			// 16.7. A press held longer than 0.25 s gets no fling.
			if(fTouchMove > 50f && m_szMenuName != "_ScrollBt") {
				m_bTouchScroll = true;
				fTouchTime = Time.time - m_fDownTime;
				m_fTouchMovePower = fTouchMove / (Time.time - m_fDownTime);
				if(m_vMouseDownPos.y > m_vMouseUpPos.y) m_fTouchMovePower *= Time.deltaTime;
				else m_fTouchMovePower *= -Time.deltaTime;
				
				if(fTouchTime > 0.25f)
				{
					m_fTouchMovePower = 0f;
				}
			}
		}
		
		return bTouch;
	}
	
	/// <summary>
	/// A press only arms scroll-button dragging; a release performs the action. Scene buttons go
	/// through LoadScene, and in the web player the shop button instead calls ShowServerInfo(9,
	/// true, 2).
	/// </summary>
	void BtAction (string szBtName , bool bPress , RaycastHit hit) {
		if(m_bTouchScroll == true) return;
		
		int iStageIndex = 0;
		
		if(bPress)
		{
			if(szBtName == "_ScrollBt") {
				m_bScroll = true;
			}
		}
		else
		{
			if( szBtName == "_BtMainMenu")
			{
				LoadScene("_GameStart");
			}
			if( szBtName == "_BtPlayList")
			{
				LoadScene("_PlayList");
			}
			if( szBtName == "_BtWordSettings")
			{
				LoadScene("_WordSettings");
			}
			if( szBtName == "_BtRubyShop")
			{
				if(Application.isWebPlayer)
					netWork.ShowServerInfo(9,true,2);
				else
					LoadScene("_RubyShop");
			}
			// A ranking row is recognised by layer 10 and its parent. Its name is the stage index
			// given by SetStageBlock, so a name that is not a number would make Convert.ToInt32
			// throw.
			if(hit.transform.gameObject.layer == 10 && hit.transform.parent.name == "RankinglistParent") {
				iStageIndex = Convert.ToInt32(hit.transform.name);
				
					GameInfo.g_szRankTitle = m_szStageTitle[iStageIndex];
					netWork.PlayEffectSound(2,GameInfo.g_fVolumeEffect);
					
					if(netWork == null)
						netWork = GameObject.Find("ServerClient").GetComponent<ServerClient>();
					
					// With a server connection the request goes through ServerClient. Otherwise
					// the code is the stage index in two digits (index 3 gives RV_S03), passed
					// with 0 and 10 to AppRankingSystem with OnRankingList as the callback, and
					// WaitForRanking starts as a time limit.
					if(netWork.m_bServer) {
						netWork.RequestRankingData((byte)Convert.ToInt32(hit.transform.name));
					} else {
						string code = "RV_S"+String.Format("{0:00}",Convert.ToInt32(hit.transform.name));
						// The byte cast keeps only the low eight bits, so index 256 would become
						// 0.
						GameInfo.g_iRcvSongIdx = (byte)Convert.ToInt32(hit.transform.name);
						if( appRank == null ) appRank = GetComponent<AppRankingSystem>();
						appRank.RankingList( code, 0, 10, OnRankingList);
						StartCoroutine("WaitForRanking");
					}
			}
			
			// Lite-only buttons. Closing a full-version prompt hides its parent and stores "1" in
			// PlayerPrefs under FullVersionIndex followed by the parent's tag; the other button
			// opens an external page.
			if(GameInfo.g_bLiteVersion == true) {
				if(szBtName == "_BtGetFullVersionClose") {
					hit.transform.parent.gameObject.SetActiveRecursively(false);
					PlayerPrefs.SetString("FullVersionIndex"+hit.transform.parent.tag.ToString(),"1");
				}
				
				if(szBtName == "_BtGetFullVersion") {
					Application.OpenURL("market://details?id=com.solrolin.RhythmVoca");
				}
			}
		}
	}
	 
	/// <summary>
	/// Ten seconds after a request, it stops the request and calls ShowServerInfo(14, true, 2).
	/// OnRankingList does not stop it; Unity ends it only if this component is destroyed first, for
	/// example when the scene loaded by OnRankingList replaces this one.
	/// </summary>
	IEnumerator WaitForRanking() {
		yield return new WaitForSeconds(10);
		if( appRank == null ) appRank = GetComponent<AppRankingSystem>();
		appRank.StopRequest();
		netWork.ShowServerInfo(14,true,2);
	}
	
	/// <summary>
	/// Entry 0 holds the player's own rank and score; entries from 1 up to Count form the listed
	/// ranking, with the name taken from lang. A failed request brings no list: WaitForRanking then
	/// shows its notice.
	/// </summary>
	public void OnRankingList( bool isError, int Count, int[] rank, string[] uid, string[] lang , int[] Score, string[] data, float[] fPercent ){
		if(isError) return;
		GameInfo.g_iMyRanking	= rank[0];
		GameInfo.g_iRankMyHighScore = Score[0];
		// The list is replaced, not appended, and Count itself is excluded: Count 4 adds indexes 1
		// to 3.
		GameInfo.g_xRankList = new System.Collections.Generic.List<RankList>();
		for ( int  index = 1 ; index < Count; index ++ ){
			int iRank	= rank[index];				//랭킹
			int iScore	= Score[index];				//Score
			string szName = lang[index];	//User 이름
			RankList xRankList = new RankList (iRank, iScore, szName);
			GameInfo.g_xRankList.Add (xRankList);
		}
		LoadScene("_RankinglistSub");
	}
	
	/// <summary>
	/// Rows are placed 188 units apart from y 230 (row 0 at 230, row 2 at -146) under
	/// RankinglistParent, so moving that parent scrolls all of them. Each row is named by its
	/// index, which BtAction parses back to pick the title and the ranking request.
	/// </summary>
	void SetStageBlock () {
		
		m_gObjRankingList = new GameObject[m_iStageCount];
		m_gObjListParent = GameObject.Find ("RankinglistParent");
		m_gObjScrollBt = GameObject.Find ("_ScrollBt");
		
		for(int i = 0 ; i < m_iStageCount ; i++)
		{
			m_gObjRankingList[i] = Instantiate(m_gObjRankinglist_Prefab,new Vector3(-4,230-188*i,1200),
											  Quaternion.Euler(270,0,0)) as GameObject;
			
			m_gObjRankingList[i].transform.parent = m_gObjListParent.transform;
			m_gObjRankingList[i].name = i.ToString();
			
			m_gObjRankingList[i].transform.FindChild("Title").GetComponent<TextMesh>().text = m_szStageTitle[i];
			m_gObjRankingList[i].transform.FindChild("Title").renderer.material = m_MatTextColorBr;
		}
	}
	
	/// <summary>
	/// Splits each stage entry at its commas: the text before comma k becomes field k, in the order
	/// m_szStageBuy, title, theme, price, then the three return fields. Text after the last comma
	/// and fields past the seventh are dropped, and fields with no comma after them stay null. For
	/// example, "0,Song,Pop,100,1,2,3," fills all seven fields, while "0,Song" gives only the buy
	/// field. InfoCount must not exceed the length of m_szStageInfo.
	/// </summary>
	void InputTextInfo (string szKeyWord , int InfoCount) {
		int iGabStart = 0;
		int iGabStart2 = 0;
		int nCount1 = 0;
		
		if(szKeyWord == "StageInfo") {
			m_iStageCount = InfoCount;
			m_szStageBuy = new string[m_iStageCount];
			m_szStageTitle = new string[m_iStageCount];
			m_szStageTheme = new string[m_iStageCount];
			m_szStagePrice = new string[m_iStageCount];
			m_szStageReturn0 = new string[m_iStageCount];
			m_szStageReturn1 = new string[m_iStageCount];
			m_szStageReturn2 = new string[m_iStageCount];
			
			for( int j = 0 ; j < m_iStageCount ; j++)
			{
				string szContents = m_szStageInfo[j];
				
				nCount1 = 0;
				iGabStart2 = 0;
				iGabStart = 0;
				int k = 0;
				
				for( k = 0 ; k < szContents.Length ; k++){
					if(szContents[k].ToString() == ",") nCount1 ++;
				}
				
				for( k = 0 ; k < nCount1 ; k++ ){
					iGabStart2 = szContents.IndexOf(",",iGabStart2);
					
					if(k == 0) {
						m_szStageBuy[j] = szContents.Substring(iGabStart,iGabStart2-iGabStart);
					}
					
					if(k == 1) {
						m_szStageTitle[j] = szContents.Substring(iGabStart,iGabStart2-iGabStart);
					}
					if(k == 2) {
						m_szStageTheme[j] = szContents.Substring(iGabStart,iGabStart2-iGabStart);
					}
					if(k == 3) {
						m_szStagePrice[j] = szContents.Substring(iGabStart,iGabStart2-iGabStart);
					}
					if(k == 4) {
						m_szStageReturn0[j] = szContents.Substring(iGabStart,iGabStart2-iGabStart);
					}
					if(k == 5) {
						m_szStageReturn1[j] = szContents.Substring(iGabStart,iGabStart2-iGabStart);
					}
					if(k == 6) {
						m_szStageReturn2[j] = szContents.Substring(iGabStart,iGabStart2-iGabStart);
					}
					
					iGabStart2 ++;
					iGabStart = iGabStart2;
				}
			}	
		}
	}
	
	/// <summary>
	/// Loads the text asset _Text/ plus the file name from Resources and scans it with the
	/// XmlReader. Inside the tag named szKeyWord, each '/' ends one entry, so "a/b/" yields a and
	/// b, and any text after the last '/' is dropped. The lite version keeps only the first entry,
	/// and the count goes on to InputTextInfo even when no tag matched.
	/// </summary>
	void ReadStageInfo (string szFileName, string szKeyWord) {
		int nCount = 0;
		int iGabStart = 0;
		int iGabStart2 = 0;
		string szContents;
		
		TextAsset SetData;
		
		// A missing asset makes Resources.Load return null, and the next line then throws.
		SetData = (TextAsset)Resources.Load("_Text/"+szFileName);
		
		m_cXml.SetXmlfile(SetData.text);
		
		while(m_cXml.Read()) {
			if(m_cXml.GetIsOpeningTag() == true && m_cXml.GetTagName() == szKeyWord){
				szContents = m_cXml.GetContentName();
				for(int i = 0 ; i < szContents.Length ; i ++){
					if(szContents[i].ToString() == "/") nCount ++;
				}

				if(GameInfo.g_bLiteVersion == true) {
					nCount = 1;
				}

				if(szKeyWord == "StageInfo") m_szStageInfo = new string[nCount];
				
				for(int j = 0 ; j < nCount ; j ++){
					iGabStart2 = szContents.IndexOf("/",iGabStart2);

					if(szKeyWord == "StageInfo") m_szStageInfo[j] = szContents.Substring(iGabStart,iGabStart2-iGabStart);
					
					iGabStart2 ++;
					iGabStart = iGabStart2;
				}
			}
		}
		
		InputTextInfo (szKeyWord , nCount);
	}
	
	/// <summary>
	/// On the first frame with no level loading, it hides the server notice and the loading window;
	/// the flag then becomes false and later calls return at once. While a level is still loading,
	/// it checks again on the next frame.
	/// </summary>
	void CheckSceneLoading () {
		if(m_bSceneLoading == false) return;
		
		if(!Application.isLoadingLevel && m_bSceneLoading == true) {
			netWork.ShowServerInfo(0,false);
			netWork.ShowLoadingWindow(false);
		}
		
		m_bSceneLoading = Application.isLoadingLevel;
	}
	
	/// <summary>
	/// Showing the loading window also makes CheckButton return early while it stays visible.
	/// </summary>
	void LoadScene(string szSceneName) {
		netWork.PlayEffectSound(3,GameInfo.g_fVolumeEffect);
		netWork.ShowLoadingWindow(true);
		
		Application.LoadLevelAsync(szSceneName);
	}
}

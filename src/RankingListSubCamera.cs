/*
 * Shows the ranking list loaded on the previous screen: the title and user id from GameInfo, then
 * one row per entry of GameInfo.g_xRankList, up to ten, stopping at the first entry with rank or
 * score 0. Input, dragging, flings and the scroll button work as on the stage list screen, but the
 * button's track runs from 55 down to -301 and the hidden length is fixed. No ranking is requested
 * here; the buttons only change scene, and back returns to _Rankinglist.
 */
using UnityEngine;
using System.Collections;

public class RankingListSubCamera : MonoBehaviour {
	string m_szMenuName;
	int m_iGameLevel;
	
	string[] m_szStageInfo;
	string[] m_szStageBuy;
	string[] m_szStageTitle;
	string[] m_szStageTheme;
	string[] m_szStagePrice;
	string[] m_szStageReturn0;
	string[] m_szStageReturn1;
	string[] m_szStageReturn2;
	
	public GameObject m_gObjRanSublist_Prefab;
	
	bool	m_bScroll = false;
	/// <summary>
	/// Pointer-to-button y offset taken at press, so the button keeps its grab point while dragged.
	/// </summary>
	float	m_fDownGabY;
	float	m_fMoveRateY;
	float	m_fMoveLength;
	GameObject m_gObjListParent;
	GameObject m_gObjScrollBt;
	GameObject[] m_gObjRankingList;
	string m_szPopupInfoMessage;
	GameObject m_gObjMainCoin;
	
	public Material		m_MatTextColorBr;
	public Material		m_MatTextColorId;
	
	ServerClient netWork;
	
	/// <summary>
	/// Set by a drag or fling; blocks BtAction until the next press clears it.
	/// </summary>
	bool	m_bTouchScroll = false;
	Vector3	m_vMouseDownPos;
	Vector3	m_vMouseUpPos;
	/// <summary>
	/// Fling speed, decayed toward zero by Update.
	/// </summary>
	float	m_fTouchMovePower;
	float	m_fDownTime;
	bool	m_bMouseDown;
	Vector3	m_vMouseMovePos;
	
	bool 	m_bSceneLoading = true;
	
	void Awake () {
		GameInfo.InitDefaultValue("_Rankinglist");
	}
	
	public void ResetCoin() {
		if(m_gObjMainCoin == null)
			m_gObjMainCoin = GameObject.Find("MainCoin");
		
		m_gObjMainCoin.GetComponent<TextMesh>().text = GameInfo.g_xUserInfo.GetCoin().ToString();
	}
	
	IEnumerator Start () {
		if(netWork == null)
			netWork = GameObject.Find("ServerClient").GetComponent<ServerClient>();
		netWork.PlayMenuBGM();
		
		m_gObjMainCoin = GameObject.Find("MainCoin");
		
		// Texture offset 0 here, against 0.5 on the stage list screen.
		GameObject.Find ("_BG_Title").renderer.material.mainTextureOffset = new Vector2 (0f,0f);
		
		GameObject.Find ("MainTitle").GetComponent<TextMesh>().text = GameInfo.g_szRankTitle;
		GameObject.Find ("MainTitle").renderer.material = m_MatTextColorBr;
		
		if(netWork.m_bServer)
			GameObject.Find ("MainUserId").GetComponent<TextMesh>().text = GameInfo.g_szUserId;
		else
			GameObject.Find ("MainUserId").GetComponent<TextMesh>().text = "Player";
		
		GameObject.Find ("MainUserId").renderer.material = m_MatTextColorId;		
		
		// Fixed hidden length for ten rows; over the button's 356-unit track (55 to -301) the list
		// moves 787/356, about 2.21 units per unit of button travel.
		m_fMoveLength = 787f;
		
		m_fMoveRateY = m_fMoveLength / 356f;
		
		// Waits one frame before building the rows.
		yield return 10;
		
		SetStageBlock ();
		
		GameObject.Find ("_BtRanking").tag = "1";
		
		ResetCoin();
		
	}
	
	void Update(){
		CheckSceneLoading();
		CheckButton();
		ScrollMove ();
		
		// The fling decays by 20 per second toward zero without crossing it, as on the stage list
		// screen.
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
		
		// A drag applies half the remaining pointer movement per frame, reversed, and snaps once
		// within 0.5 pixels; the first step only raises m_bTouchScroll.
		if(m_bMouseDown)
		{
			if(Input.mousePosition.y != m_vMouseMovePos.y)
			{
				float fTouchMovePower2 = (Input.mousePosition.y - m_vMouseMovePos.y)*-0.5f;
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
	/// The list y is (55 - button y) times about 2.21: the button at 55 gives 0, and at -301 gives
	/// 356 × 2.21, about 787, the full length.
	/// </summary>
	void ScrollMove() {
		if(!m_bScroll) return;
		
		Vector3 vBasePosition = new Vector3(0,0,0);
		vBasePosition = camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,-1));
		
		vBasePosition += new Vector3 (0,m_fDownGabY,0);
		
		if(vBasePosition.y > 55f) vBasePosition.y = 55f;
		if(vBasePosition.y < -301) vBasePosition.y = -301;
		m_gObjScrollBt.transform.position = new Vector3(m_gObjScrollBt.transform.position.x,vBasePosition.y,m_gObjScrollBt.transform.position.z);
		
		if(m_fMoveLength > 0f) {
			m_gObjListParent.transform.position = new Vector3(m_gObjListParent.transform.position.x,
				(55f - m_gObjScrollBt.transform.position.y)*m_fMoveRateY,m_gObjListParent.transform.position.z);
		}
	}
	
	/// <summary>
	/// Uses the same clamp to 55 and -301, so flings stop at the ends of the track.
	/// </summary>
	void TouchMove(float fMove) {
		if(m_bTouchScroll == false) return;
		
		float fTouchY = m_gObjScrollBt.transform.position.y + fMove;
		Vector3 vTouchPosition = new Vector3 (0,fTouchY,0);
		
		if(vTouchPosition.y > 55f) vTouchPosition.y = 55f;
		if(vTouchPosition.y < -301) vTouchPosition.y = -301;
		
		m_gObjScrollBt.transform.position = new Vector3(m_gObjScrollBt.transform.position.x,vTouchPosition.y,m_gObjScrollBt.transform.position.z);
		
		if(m_fMoveLength > 0f) {
			m_gObjListParent.transform.position = new Vector3(m_gObjListParent.transform.position.x,
				(55f - m_gObjScrollBt.transform.position.y)*m_fMoveRateY,m_gObjListParent.transform.position.z);
		}
	}
	
	/// <summary>
	/// A release runs BtAction only on the object pressed, matched by name. A release more than 50
	/// pixels away within 0.25 s, not begun on the scroll button, starts a fling.
	/// </summary>
	bool CheckButton() {
		if(netWork.GetLoadingWindowVisible()) return false;
		
		RaycastHit hit = new RaycastHit ();
		bool bTouch = false;
		
		if(Input.GetMouseButtonDown(0)) {
			Ray ray = camera.ScreenPointToRay (Input.mousePosition);
			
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
			
			Ray ray = camera.ScreenPointToRay (Input.mousePosition);
			
			m_vMouseUpPos = Input.mousePosition;
			float fTouchMove = Vector3.Distance(m_vMouseDownPos,m_vMouseUpPos);
			float fTouchTime = 0f;
			m_bMouseDown = false;
			m_bScroll = false;
			
			if (Physics.Raycast (ray, out hit,5500f)) {
				bTouch = true;
				
				if(hit.transform.name == m_szMenuName) {
					BtAction(m_szMenuName,false,hit);
				}
			}
			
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
	/// Ignored after a drag. A press arms the scroll button or sounds the back button; a release
	/// changes scene.
	/// </summary>
	void BtAction (string szBtName , bool bPress , RaycastHit hit) {
		if(m_bTouchScroll == true) return;
		
		if(bPress)
		{
			if(szBtName == "_ScrollBt") {
				m_bScroll = true;
			}
			// Back gives its sound on press; LoadScene in this class plays none, unlike on the
			// stage list screen.
			if(szBtName == "_BtBack") {
				netWork.PlayEffectSound(0,GameInfo.g_fVolumeEffect);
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
			if( szBtName == "_BtBack")
			{
				LoadScene("_Rankinglist");
			}
			if( szBtName == "_BtRubyShop")
			{
				if(Application.isWebPlayer)
					netWork.ShowServerInfo(9,true,2);
				else
					LoadScene("_RubyShop");
			}
		}
	}
	
	/// <summary>
	/// Builds at most ten rows, 87.5 units apart from y 50 (row 3 at -212.5), under
	/// RankinglistParent, and stops at the first entry whose rank or score is 0.
	/// </summary>
	void SetStageBlock () {
		
		
		m_gObjRankingList = new GameObject[10];
		m_gObjListParent = GameObject.Find ("RankinglistParent");
		m_gObjScrollBt = GameObject.Find ("_ScrollBt");
		
		for(int i = 0 ; i < GameInfo.g_xRankList.Count ; i++)
		{
			if (GameInfo.g_xRankList == null) break;
			if (GameInfo.g_xRankList[i].GetRank() == 0) break;
			if (GameInfo.g_xRankList[i].GetScore() == 0) break;
			
			m_gObjRankingList[i] = Instantiate(m_gObjRanSublist_Prefab,new Vector3(0,50-87.5f*i,1200),
											  Quaternion.Euler(270,0,0)) as GameObject;
			
			m_gObjRankingList[i].transform.parent = m_gObjListParent.transform;
			// Each row is tagged with its index string.
			m_gObjRankingList[i].tag = i.ToString();
			
			
		}
		
	}
	
	/// <summary>
	/// Hides the loading window once the scene has finished loading, then stops checking.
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
	/// Shows the loading window, which stops CheckButton reacting, then loads the scene
	/// asynchronously.
	/// </summary>
	void LoadScene(string szSceneName) {
		netWork.ShowLoadingWindow(true);
		
		Application.LoadLevelAsync(szSceneName);
	}
}

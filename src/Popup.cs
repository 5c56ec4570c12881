/*
 * Purchase confirmation popup. On enable it finds the server client and camera components, fills
 * the target, price and message texts from GameInfo, and plays a sound. Each frame CheckButton
 * raycasts from this object's camera. A button acts only when the release hits the object with the
 * same name as the press. "Yes" sends a buy request chosen by this object's tag if there are
 * enough coins, and otherwise asks the cameras to show the need popup. "No" hides the popup.
 */
using UnityEngine;

public class Popup : MonoBehaviour {
	
	
	PlayListCamera PlayListCam;
	WordSetCamera WordSetCam;
	ServerClient netWork;
	
	public Material m_matCy;
	public Material m_matOr;
	public Material m_matW;
	
	private string m_szTarget;
	private string m_szPrice;
	private string m_szMessage;
	
	private GameObject m_gObjTextTarget;
	private GameObject m_gObjTextPrice;
	private GameObject m_gObjTextMessage;
	
	private bool m_bWaitServer;
	
	private string m_szMenuName;
	
	void OnEnable()
	{
		// Resetting on enable clears any lock or press left from a previous purchase request.
		m_bWaitServer = false;
		m_szMenuName = string.Empty;
		// The lookups are cached, so later enables reuse the components found the first time.
		if(netWork == null)
		{
			netWork = GameObject.Find("ServerClient").GetComponent<ServerClient>();
		}
		if(PlayListCam == null)
		{
			// Both camera components are looked up on the same object and either may be missing,
			// which is why BtAction checks them for null.
			PlayListCam	= GameObject.Find("MainCamera").GetComponent<PlayListCamera>();
		}
		if(WordSetCam == null)
		{
			WordSetCam 	= GameObject.Find("MainCamera").GetComponent<WordSetCamera>();
		}
		
		SetInfo();
		
		netWork.PlaySound(14, GameInfo.g_fVolumeEffect);
	}
	
	// Use this for initialization
	void Start () {
	
		
	}
	
	// Update is called once per frame
	void Update () {
	
		CheckButton();
		
	}
	
	void SetInfo()
	{
		m_szTarget = GameInfo.g_szTitle;
		m_szPrice  = GameInfo.g_iPrice.ToString();

		m_szMessage = GameInfo.g_szPopupMessage;

		// The three text objects are found by child name each time the popup is enabled.
		m_gObjTextTarget  = transform.FindChild("PopupTextTarget").gameObject;
		m_gObjTextPrice   = transform.FindChild("PopupTextPrice").gameObject;
		m_gObjTextMessage = transform.FindChild("PopupTextMessage").gameObject;
		
		m_gObjTextTarget.GetComponent<TextMesh>().text = m_szTarget;
		m_gObjTextPrice.GetComponent<TextMesh>().text  = m_szPrice;
		m_gObjTextMessage.GetComponent<TextMesh>().text= m_szMessage;
		
		m_gObjTextTarget.renderer.material		= m_matCy;
		m_gObjTextPrice.renderer.material  		= m_matW;
		m_gObjTextMessage.renderer.material 	= m_matOr;
	}       
	
	bool CheckButton()
	{
		if(m_bWaitServer)
			return false;
		
		RaycastHit sHit     = new RaycastHit();
		
		bool	   bTouch   = false;
		
		if(Input.GetMouseButtonDown(0))
		{
			Ray finger = camera.ScreenPointToRay(Input.mousePosition);				
			// Cleared on every press, so a press that hits nothing cannot match a later release on
			// a named button.
			m_szMenuName = string.Empty;
			
			if ( Physics.Raycast(finger, out sHit, 5500) ) 
			{				
				bTouch = true;
				
				m_szMenuName = sHit.transform.name;
				
				// Hits on the pause button are ignored.
				if(m_szMenuName == "Bt_Pause")
					return false;

				// Setting the tag to "Down" lets a tag-driven renderer such as PlaneUI show the
				// pressed look.
				if(sHit.transform.tag == "Nor")
					sHit.transform.tag = "Down";
				
				BtAction(m_szMenuName, true, sHit);
				
			 	// A hit on an object whose name has one character or fewer returns early and skips
			 	// the release check for this frame.
			 	if(m_szMenuName.Length <= 1)
					return false;
			}
			
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			Ray finger = camera.ScreenPointToRay(Input.mousePosition);

			if ( Physics.Raycast(finger, out sHit, 5500) ) 
			{
				bTouch = true;
				
				if(sHit.transform.name == m_szMenuName)
				{
					BtAction(m_szMenuName, false, sHit);
				}
			}
		}
		
		return bTouch;
	}
	
	void BtAction(string szBtName, bool bPress, RaycastHit hit)
	{
		if(bPress)
		{
			if(szBtName == "PopupBtYes")	netWork.PlaySound(1, GameInfo.g_fVolumeEffect);
			if(szBtName == "PopupBtNo")		netWork.PlaySound(0, GameInfo.g_fVolumeEffect);
		}
		else
		{
			if(szBtName == "PopupBtYes")
			{
				// A purchase goes ahead only when the coin balance covers the price; otherwise the
				// cameras show the need popup.
				if(GameInfo.g_xUserInfo.GetCoin() >= GameInfo.g_iPrice)
				{
					SendBuyAction(tag);
				}
				else
				{
					if(PlayListCam != null)
						PlayListCam.ShowPopupNeed();
					
					if(WordSetCam != null)
						WordSetCam.ShowPopupNeed();
					
				}
				    
			}
			if(szBtName == "PopupBtNo")
			{
				gameObject.SetActiveRecursively(false);
			}	
		}
	}
	
	void SendBuyAction(string szTag)
	{
		// Tag "0" buys song data and "1" buys word-set data; any other tag does nothing. With a
		// server connection the request is sent and input is blocked until the popup is enabled
		// again. Otherwise the local update is called directly.
		if(szTag == "0")
		{
			if(netWork.m_bServer)
			{
				m_bWaitServer = true;
				// The target index is narrowed to a byte, so it must be in 0 to 255 to arrive
				// unchanged.
				netWork.RequestUpdateSongData((byte)GameInfo.g_iTargetIndex, 0, 0, 0, 0, 0);
			}
			else
				netWork.SvrUpdateSongData(GameInfo.g_iTargetIndex);
		}
		
		if(szTag == "1")
		{
			if(netWork.m_bServer)
			{
				m_bWaitServer = true;
				netWork.RequestUpdateLangData((byte)GameInfo.g_iTargetIndex);
			}
			else
				netWork.SvrUpdateWordsetData(GameInfo.g_iTargetIndex);
		}
	}
}

/*
 * Shows the "more needed" notice, using entries 11 and 12 of GameInfo.g_szServerInfo, and closes
 * on either button. Input uses the same press and release raycast matching as the purchase popup.
 * A button acts only when the release hits the object with the name recorded at press. Both
 * buttons hide the popup.
 */
using UnityEngine;

public class PopupNeed : MonoBehaviour {
	
	
	PlayListCamera PlayListCam;
	WordSetCamera WordSetCam;
	ServerClient netWork;
	
	GameObject m_gObjTextMessage0;
	GameObject m_gObjTextMessage1;
	
	bool m_bWaitServer;
	
	string m_szMenuName;
	
	void OnEnable()
	{
		m_bWaitServer = false;
		
		if(netWork == null)
		{
			netWork = GameObject.Find("ServerClient").GetComponent<ServerClient>();
		}
		
		if(PlayListCam == null)
		{
			PlayListCam			= GameObject.Find("MainCamera").GetComponent<PlayListCamera>();
		}
		if(WordSetCam == null)
		{
			WordSetCam		= GameObject.Find("MainCamera").GetComponent<WordSetCamera>();
		}
		
		SetInfo();
	}
	
	void SetInfo()
	{
		m_gObjTextMessage0 		= transform.FindChild("PopupTextMessage0").gameObject;
		m_gObjTextMessage1 		= transform.FindChild("PopupTextMessage1").gameObject;
		
		// The two message lines always come from the fixed entries 11 and 12.
		m_gObjTextMessage0.GetComponent<TextMesh>().text = GameInfo.g_szServerInfo[11];
		m_gObjTextMessage1.GetComponent<TextMesh>().text = GameInfo.g_szServerInfo[12];
	}
	
	// Use this for initialization
	void Start () {
	
		
	}
	
	// Update is called once per frame
	void Update () {
	
		CheckButton();
		
	}
	
	bool CheckButton()
	{
		if(m_bWaitServer)
			return false;
		
		RaycastHit sHit     = new RaycastHit();
		
		bool	   bTouch   = false;
		
		if(Input.GetMouseButtonDown(0))
		{
			// The ray starts from this object's own camera and reaches up to 5500 units.
			Ray finger = camera.ScreenPointToRay(Input.mousePosition);				
			
			if ( Physics.Raycast(finger, out sHit, 5500) ) 
			{				
				bTouch = true;
				
				// The name is kept for the release comparison. It is not cleared when a press
				// misses, so a release can match the name from an earlier press.
				m_szMenuName = sHit.transform.name;
				
				if(m_szMenuName == "Bt_Pause")
					return false;
				
				// Setting the tag to "Down" lets a tag-driven renderer show the pressed look.
				if(sHit.transform.tag == "Nor")
					sHit.transform.tag = "Down";
				
				BtAction(m_szMenuName, true, sHit);
				
			 	// Objects named with one character or fewer skip the release check for this frame.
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
				
				// Only a release over the same object that was pressed counts as a click.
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
			// On press, "No" plays sound 0 and "Yes" plays sound 1.
			if(szBtName == "PopupNeedBtNo")	netWork.PlaySound(0, GameInfo.g_fVolumeEffect);
			if(szBtName == "PopupNeedBtYes")	netWork.PlaySound(1, GameInfo.g_fVolumeEffect);
		}
		else
		{
			if(szBtName == "PopupNeedBtNo")
			{
				gameObject.SetActiveRecursively(false);
			}
			if(szBtName == "PopupNeedBtYes")
			{
				// "Yes" plays sound 1 again on release, then hides the popup just like "No".
				netWork.PlaySound(1, GameInfo.g_fVolumeEffect);
				gameObject.SetActiveRecursively(false);
			}	
		}
	}
}

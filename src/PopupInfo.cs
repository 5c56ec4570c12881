/*
 * Shows server info text picked by this object's name, which must be an integer index into
 * GameInfo.g_szServerInfo. Tag "2" also shows the next entry on the second line. Tag "1" keeps the
 * popup open, and any other tag hides it 1.5 s after enabling. Renaming the object while it is
 * active reloads the text.
 */
using UnityEngine;

public class PopupInfo : MonoBehaviour {
	
	GameObject m_gObjTextMessage0;
	GameObject m_gObjTextMessage1;
	
	int m_iMainIndex;
	int m_iSubIndex;
	
	float m_fDestroyTime;
	
	string szOriName = null;
	
	ServerClient	netWork;
	// Use this for initialization
	void OnEnable()
	{
		szOriName = name;
		SetInfo();
		
		m_fDestroyTime = 1.5f;
	}
	void Start () {
	
		
	}
	
	// Update is called once per frame
	void Update () {
	
		// A changed name means a new index, so the text is rebuilt.
		if(name != szOriName)
		{
			SetInfo();
			szOriName = name;
		}
		
		if(tag == "1")
			return;
		
		if(m_fDestroyTime > 0)
		{
			m_fDestroyTime -= Time.deltaTime;
			
			// Example: at 60 fps the 1.5 s timer goes below zero after about 90 frames and hides
			// the popup once.
			if(m_fDestroyTime < 0)
			{
				m_fDestroyTime = 0;
				gameObject.SetActiveRecursively(false);	
			}
		}
		
	}
	
	void SetInfo()
	{
		// The name must parse as an integer, or Convert.ToInt32 throws.
		m_iMainIndex = System.Convert.ToInt32(name);
		
		// Example: name "4" with tag "2" shows entries 4 and 5.
		if(tag == "2")
			m_iSubIndex = m_iMainIndex + 1;

		m_gObjTextMessage0 = transform.FindChild("PopupTextMessage0").gameObject;
		m_gObjTextMessage1 = transform.FindChild("PopupTextMessage1").gameObject;
		
		m_gObjTextMessage0.GetComponent<TextMesh>().text = GameInfo.g_szServerInfo[m_iMainIndex];

		if(tag == "2")
		m_gObjTextMessage1.GetComponent<TextMesh>().text = GameInfo.g_szServerInfo[m_iSubIndex];
	}
}

/*
 * Fills the result panel from MainCamera's word set name, title and game level. The chosen level's
 * label uses the left atlas column, and the other two labels use the right column.
 */
using UnityEngine;

public class GameResult : MonoBehaviour 
{
	private MainCamera mainCam;
	
	private string	m_szTitleSub;
	private string	m_szTitle;
	private int		m_iGameLevel;
	
	private GameObject[] m_gObjGameLevel = new GameObject[3];
	
	// Use this for initialization
	void Start () 
	{
		// OnEnable runs before Start, so mainCam may already be set.
		if(mainCam == null)
		{
			mainCam = GameObject.Find("MainCamera").GetComponent<MainCamera>();		
		}
		
		m_szTitleSub = mainCam.g_szWordsetName;
		m_szTitle = mainCam.g_szTitle;
				
		m_iGameLevel = mainCam.g_iGameLevel;
		
		transform.FindChild("Result_TitleSub").GetComponent<TextMesh>().text = m_szTitleSub;
		transform.FindChild("Result_Title").GetComponent<TextMesh>().text = m_szTitle;
		
		m_gObjGameLevel[0] = transform.FindChild("ResultGameLevelEasy").gameObject;
		m_gObjGameLevel[1] = transform.FindChild("ResultGameLevelNormal").gameObject;
		m_gObjGameLevel[2] = transform.FindChild("ResultGameLevelHard").gameObject;
		
		// Index i matches the game level 0 to 2. For example, with level 1 chosen, Normal gets
		// offset (0, 0.5), while Easy gets (0.5, 0.75) and Hard gets (0.5, 0.25).
		for(int i = 0 ; i < m_gObjGameLevel.Length ; i++)
		{
			if(i == m_iGameLevel)
			{
				m_gObjGameLevel[i].renderer.material.mainTextureOffset = new Vector2(0, 0.75f - (i * 0.25f));
			}
			else
			{
				m_gObjGameLevel[i].renderer.material.mainTextureOffset = new Vector2(0.5f, 0.75f - (i * 0.25f));
			}			
		}
	}
	
	// 아마도 처음로딩에서는 mainCam이 없을, 한순간이만 있어서 AWake로 처리 안했다..
	void OnEnable()
	{
		if(mainCam == null)
		{
			mainCam = GameObject.Find("MainCamera").GetComponent<MainCamera>();		
		}		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}

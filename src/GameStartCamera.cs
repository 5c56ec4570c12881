/*
 * Runs the start menu. Each frame it hides the loading and server panels once the scene has
 * finished loading, then turns mouse clicks into button actions by raycasting from this camera. A
 * button fires only when press and release land on the same object, whose name is kept in
 * m_szMenuName at press time. A press plays a click sound. A release opens the option or guide
 * window, opens a store page, or starts an async load of the play list scene.
 */
using UnityEngine;


public class GameStartCamera : MonoBehaviour {


	string m_szMenuName;
	public GameObject m_gObjOptionWindow;
	public GameObject m_gObjGuide;		//가이드 화면
	float m_fDownGabX;
	ServerClient netWork;
	public GameObject m_gObjLogo;
	public GameObject[] m_gObjBt;

	/// <summary>
	/// Starts true so the first frame after loading ends hides the loading UI; once false,
	/// CheckSceneLoading returns at once forever.
	/// </summary>
	bool m_bSceneLoading = true;


	void Awake()
	{

		if( GameInfo.g_szSceneName != "_WebLogin" )
		{
			// The logo stays only when arriving from the web login scene; Update shows the buttons
			// only after the logo is inactive.
			m_gObjLogo.gameObject.active = false;
		}

		GameInfo.InitDefaultValue( "_GameStart" );

		//서버랑 통신할 스크립트 가져오기
		if( netWork == null ) netWork = GameObject.Find( "ServerClient" ).GetComponent<ServerClient>();
	}

	void Start ()
	{
		netWork.PlayMenuBGM();
	}
	
	void CheckSceneLoading()
	{
		if( !m_bSceneLoading ) return;
    	if (!Application.isLoadingLevel && m_bSceneLoading)
		{
			netWork.ShowServerInfo(0,false);

			netWork.ShowLoadingWindow( false );
		}
		m_bSceneLoading = Application.isLoadingLevel;
	}


	void Update ()
	{
		CheckSceneLoading();
		CheckButton();

		// The first button's inactive state marks that the buttons have not yet been shown, so
		// this runs until they are all turned on.
		if ( m_gObjBt.Length != 0 && m_gObjLogo.gameObject.active == false && m_gObjBt[0].gameObject.active == false )
		{
			for( int i=0 ; i<m_gObjBt.Length ; i++ )
			{
				m_gObjBt[i].gameObject.active = true;
			}
		}

		if( GameInfo.g_bLiteVersion == false )
		{
			m_gObjBt[3].gameObject.active = false;
			m_gObjBt[4].gameObject.active = false;
		}
	}

	private bool CheckButton()
	{
		// While the option or guide window is open, clicks are left to that window.
		if( m_gObjOptionWindow.gameObject.active || m_gObjGuide.gameObject.active )	return false;

		RaycastHit hit = new RaycastHit();
		bool bCheck = false;

		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = camera.ScreenPointToRay(Input.mousePosition);

			if (Physics.Raycast(ray, out hit, 5500))
			{
				bCheck = true;
				m_szMenuName = hit.transform.name;

				if (hit.transform.tag == "Nor")
				{
					hit.transform.tag = "Down";
				}
				
				BtAction(m_szMenuName, true, hit);
				if (m_szMenuName.Length <= 1) return false;
			}
		}

		if (Input.GetMouseButtonUp(0))
		{
			Ray ray = camera.ScreenPointToRay(Input.mousePosition);

			if (Physics.Raycast(ray, out hit, 5500))
			{
				bCheck = true;
				// Release counts only over the object named at press time, so dragging off a
				// button cancels it.
				if (hit.transform.name == m_szMenuName)
				{
					BtAction(m_szMenuName, false, hit);
				}
			}
		}

		return bCheck;
	}

	private void BtAction(string szBtName, bool bPress, RaycastHit hit)
	{
		if (bPress)
		{
			if (szBtName == "_BtPlay")
			{
				netWork.PlayEffectSound(1, GameInfo.g_fVolumeEffect);
			}
			if (szBtName == "_BtOption")
			{
				netWork.PlayEffectSound(1, GameInfo.g_fVolumeEffect);
			}
			if (szBtName == "_BtGuide")
			{
				netWork.PlayEffectSound(1, GameInfo.g_fVolumeEffect);
			}
		}
		else
		{
			if (szBtName == "_BtPlay")
			{
				LoadScene("_PlayList");
			}
			if (szBtName == "_BtOption")
			{
				m_gObjOptionWindow.gameObject.SetActiveRecursively( true );
			}
			if (szBtName == "_BtGuide")
			{
				m_gObjGuide.gameObject.SetActiveRecursively( true );
			}
			if (szBtName == "_BtGetFullVersion")
			{
				Application.OpenURL("market://details?id=com.solrolin.RhythmVoca");
			}
		}
	}

	void LoadScene(string szSceneName)
	{
		netWork.PlayEffectSound(3, GameInfo.g_fVolumeEffect);
		netWork.ShowLoadingWindow( true );
		Application.LoadLevelAsync(szSceneName);
	}
}

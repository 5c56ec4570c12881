/*
 * Shows the guide as a sequence of textures on the InfoPlane child, using the Korean array when
 * the language index is 0 and the English array otherwise. Clicks are raycast from the main camera
 * and act on release over the pressed object. Next advances one page, or closes the guide on the
 * last page. Skip closes it at once. Each enable restarts at page 0.
 */
using UnityEngine;

public class Guide : MonoBehaviour {

	public Texture[] m_TexGuideKor;
	public Texture[] m_TexGuideEng;


	GameObject m_gObjInfoPlane;
	int m_iCurGuideIndex;


	private string m_szMenuName;
	private GameObject m_gObjMainCamera;
	private ServerClient netWork;

	void OnEnable()
	{
		//gObj 정적으로 가져오기
		m_gObjInfoPlane = transform.FindChild( "InfoPlane" ).gameObject;
		m_gObjMainCamera = GameObject.Find( "MainCamera" );

		SetCurInfoImg( 0 );	//이미지 0으로 초기화 한다.

		//서버랑 통신할 스크립트 가져오기
		if( netWork == null ) netWork = GameObject.Find( "ServerClient" ).GetComponent<ServerClient>();

	}

	/// <summary>
	/// Callers keep iTexIndex inside the current language's array; BtAction checks
	/// CheckCurGuideIndex before advancing.
	/// </summary>
	private void SetCurInfoImg( int iTexIndex )
	{
		m_iCurGuideIndex = iTexIndex;

		if( GameInfo.g_iLanguage == 0 )
		{
			m_gObjInfoPlane.renderer.material.mainTexture = m_TexGuideKor[m_iCurGuideIndex];
		}
		else
		{
			m_gObjInfoPlane.renderer.material.mainTexture = m_TexGuideEng[m_iCurGuideIndex];
		}
	}

	void Start ()
	{
	
	}
	
	void Update ()
	{
		CheckButton();
	}

	private bool CheckButton()
	{
		// Input is ignored while the loading window is visible.
		if( netWork.GetLoadingWindowVisible() ) return false;

		RaycastHit hit = new RaycastHit();
		bool bCheck = false;

		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = m_gObjMainCamera.camera.ScreenPointToRay(Input.mousePosition);

			if (Physics.Raycast(ray, out hit, 5500))
			{
				bCheck = true;
				m_szMenuName = hit.transform.name;

				//클릭한 버튼의 텍스쳐를 바꾸어 준다.
				if (hit.transform.tag == "Nor")
				{
					hit.transform.tag = "Down";
				}
				
				BtAction(m_szMenuName, true, hit);
				
				//이름 체크
				if (m_szMenuName.Length <= 1) return false;
			}
		}

		//Mouse Up
		if (Input.GetMouseButtonUp(0))
		{
			Ray ray = m_gObjMainCamera.camera.ScreenPointToRay(Input.mousePosition);

			// The release ray is cast again so the action fires only if the cursor is still over
			// the pressed button.
			if (Physics.Raycast(ray, out hit, 5500))
			{
				bCheck = true;
				//이름 같으면 액션 실행
				if (hit.transform.name == m_szMenuName)
				{
					BtAction(m_szMenuName, false, hit);
				}
			}
		}

		return bCheck;
	}

	/// <summary>
	/// True while a later page exists: with 5 textures it is true for indices 0 to 3, so Next on
	/// index 4 closes the guide.
	/// </summary>
	private bool CheckCurGuideIndex()
	{
		if( GameInfo.g_iLanguage == 0)
		{
			if( m_iCurGuideIndex < (m_TexGuideKor.Length - 1) ) return true;
		}
		else
		{
			if( m_iCurGuideIndex < (m_TexGuideEng.Length - 1) ) return true;
		}

		return false;
	}
	
	private void BtAction(string szBtName, bool bPress, RaycastHit hit)
	{
		//누르는 순간
		if (bPress)
		{
			if (szBtName == "_BtNext")
			{
			}
			if (szBtName == "_BtSkip")
			{
			}
		}
		//누르고 땔떼 
		else
		{
			if (szBtName == "_BtNext")
			{
				netWork.PlaySound( 1, GameInfo.g_fVolumeEffect );
				//다음 가이드로 넘어가거나 버튼을 끈다.
				if( CheckCurGuideIndex() ) SetCurInfoImg( m_iCurGuideIndex + 1 );
				else gameObject.SetActiveRecursively( false );
			}
			if (szBtName == "_BtSkip")
			{
				netWork.PlaySound( 0, GameInfo.g_fVolumeEffect );
				gameObject.SetActiveRecursively( false );
			}
		}
	}
}

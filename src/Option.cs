/*
 * Runs the options window with three volume sliders, a Korean/English toggle, and Done and Cancel
 * buttons. On enable it copies the global settings into local fields and places each slider knob
 * from its volume. Pressing a knob starts a drag that ScrollMove follows each frame. On release,
 * knob positions become volumes in PlayerPrefs and a sample clip plays at the new volume. Done
 * also copies the values into GameInfo and restarts the menu music.
 */
using UnityEngine;
using Rhythm.DefineSpace;

public class Option : MonoBehaviour 
{
	string m_szMenuName;
	
	float m_fVolumeMusic;
	float m_fVolumeEffect;
	float m_fVolumeVoice;

	public AudioClip[] m_OptionSound;

	private ServerClient netWork;
	/// <summary>
	/// Slider pressed most recently, or -1 for none; it picks the sample clip played on release.
	/// </summary>
	int m_iDownIndex = -1;
	int m_iLanguage;

	GameObject m_gObjMainCamera;
	float m_fDownGabX;
	GameObject[] m_gObjScrollBt = new GameObject[3];
	bool[] m_bScroll = new bool[3];		//지금 마우스를 누르고 있는지 확인

	GameObject[] m_gObjLanguage = new GameObject[2];

	Vector3 m_vTemp = new Vector3( 0, 0, 0);

	void OnEnable()
	{
		m_bScroll[0] = false;
		m_bScroll[1] = false;
		m_bScroll[2] = false;

		//메인 카메라 정적으로 가져오기
		m_gObjMainCamera = GameObject.Find( "MainCamera" );

		//각 포지션에 버튼 매핑
		m_gObjScrollBt[0] = transform.FindChild( "_BtSoundMusic" ).gameObject;
		m_gObjScrollBt[1] = transform.FindChild( "_BtSoundEffect" ).gameObject;
		m_gObjScrollBt[2] = transform.FindChild( "_BtSoundVoice" ).gameObject;
		m_gObjLanguage[0] = transform.FindChild( "_LanguageKor" ).gameObject;
		m_gObjLanguage[1] = transform.FindChild( "_LanguageEng" ).gameObject;

		m_iLanguage = GameInfo.g_iLanguage;
		m_fVolumeMusic = GameInfo.g_fVolumeMusic;
		m_fVolumeEffect = GameInfo.g_fVolumeEffect;
		m_fVolumeVoice = GameInfo.g_fVolumeVoice;

		//스크롤바 포지션 세팅
		SetScrollPos( m_fVolumeMusic, m_gObjScrollBt[0] );
		SetScrollPos( m_fVolumeEffect, m_gObjScrollBt[1] );
		SetScrollPos( m_fVolumeVoice, m_gObjScrollBt[2] );


		//서버랑 통신할 스크립트 가져오기
		if( GameObject.Find( "ServerClient" ) && netWork == null ) netWork = GameObject.Find( "ServerClient" ).GetComponent<ServerClient>();
		
		SetLanguage( m_iLanguage );
	}

	/// <summary>
	/// Stops any sample clip still playing when the window closes.
	/// </summary>
	void OnDisable()
	{
		m_gObjMainCamera.audio.Stop();
	}

	private void SetScrollPos( float fTargetValue, GameObject gObjTarget )
	{
		// Maps a 0..1 volume onto a 316-unit track from -158 to 158; for example 0.5 gives
		// 3.16*50-158 = 0.
		gObjTarget.transform.position = new Vector3( (3.16f * fTargetValue * 100f) - 158f, gObjTarget.transform.position.y, gObjTarget.transform.position.z );
	}
	
	private void SetLanguage( int iLanguage )
	{
		//영어 일때
		if( iLanguage == (int)eLanguage.LANGUAGE_ENG )
		{
			m_gObjLanguage[0].renderer.material.mainTextureOffset = new Vector2( 0.5f, 0.5f );
			m_gObjLanguage[1].renderer.material.mainTextureOffset = new Vector2( 0f, 0f );
		}

		//한국어 일때
		if( iLanguage == (int)eLanguage.LANGUAGE_KOR )
		{
			m_gObjLanguage[0].renderer.material.mainTextureOffset = new Vector2( 0f, 0.5f );
			m_gObjLanguage[1].renderer.material.mainTextureOffset = new Vector2( 0.5f, 0f );
		}
	}


	void Start ()
	{
		SetLanguage( m_iLanguage );
	}
	
	void Update ()
	{
		CheckButton();
		ScrollMove();
	}

	private bool CheckButton()
	{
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
				// A press on Bt_Pause is dropped before the tag change and BtAction.
				if( m_szMenuName == "Bt_Pause" ) return false;

				//클릭한 버튼의 텍스쳐를 바꾸어 준다.
				if (hit.transform.tag == "Nor")
				{
					hit.transform.tag = "Down";
				}
				
				// Offset from cursor to knob at press time; with the knob at x=40 and the cursor
				// at x=30 it is 10, so the knob keeps that gap while dragging.
				m_fDownGabX = hit.transform.position.x - m_gObjMainCamera.camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -1.0f)).x;
				BtAction(m_szMenuName, true, hit);
				
				//이름 체크
				if (m_szMenuName.Length <= 1) return false;
			}
		}

		//Mouse Up
		if (Input.GetMouseButtonUp(0))
		{
			// Every release ends all drags and writes the knob positions through SetCurValue, so
			// PlayerPrefs change even if Cancel is pressed later.
			m_bScroll[0] = false;
			m_bScroll[1] = false;
			m_bScroll[2] = false;

			{
				SetCurValue();
			}

			// Plays the released slider's sample at its just-stored volume, then clears the index
			// so a later release without a slider press plays nothing.
			if( m_iDownIndex >= 0 )
			{
				switch( m_iDownIndex )
				{
				case 0:
					m_gObjMainCamera.audio.clip = m_OptionSound[m_iDownIndex];
					m_gObjMainCamera.audio.volume = m_fVolumeMusic;
					m_gObjMainCamera.audio.Play();
					break;
				case 1:
					m_gObjMainCamera.audio.clip = m_OptionSound[m_iDownIndex];
					m_gObjMainCamera.audio.volume = m_fVolumeEffect;
					m_gObjMainCamera.audio.Play();
					break;
				case 2:
					m_gObjMainCamera.audio.clip = m_OptionSound[m_iDownIndex];
					m_gObjMainCamera.audio.volume = m_fVolumeVoice;
					m_gObjMainCamera.audio.Play();
					break;
				default :
					break;
				}
				m_iDownIndex = -1;
			}
			Ray ray = m_gObjMainCamera.camera.ScreenPointToRay(Input.mousePosition);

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

	private void ScrollMove()
	{
		for( int i = 0 ; i < 3 ; i++ )
		{
			if( !m_bScroll[i] ) continue;
			// Only a pressed slider moves: cursor world x plus the press offset, clamped to the
			// -158..158 track.
			m_vTemp = m_gObjMainCamera.camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -1.0f));
			m_vTemp += new Vector3( m_fDownGabX, 0, 0 );
			if( m_vTemp.x > 158f ) m_vTemp.x = 158f;
			if( m_vTemp.x < -158f ) m_vTemp.x = -158f;

			if( m_szMenuName == "_BtSoundMusic" || m_szMenuName == "_BtSoundEffect" || m_szMenuName == "_BtSoundVoice" )
				m_gObjScrollBt[i].transform.position = new Vector3( m_vTemp.x, m_gObjScrollBt[i].transform.position.y, m_gObjScrollBt[i].transform.position.z );
		}
	}

	private void BtAction(string szBtName, bool bPress, RaycastHit hit)
	{
		//누르는 순간
		if (bPress)
		{
			if (szBtName == "_BtSoundMusic")
			{
				m_bScroll[0] = true;
				m_iDownIndex = (int)eOptionSoundCategory.OPTION_MUSIC;
			}
			if (szBtName == "_BtSoundEffect")
			{
				m_bScroll[1] = true;
				m_iDownIndex = (int)eOptionSoundCategory.OPTION_SFX;
			}
			if (szBtName == "_BtSoundVoice")
			{
				m_bScroll[2] = true;
				m_iDownIndex = (int)eOptionSoundCategory.OPTION_VOICE;
			}
			if (szBtName == "_LanguageKor")
			{
				// The choice stays in the local field and the button textures; GameInfo gets it
				// only on Done.
				m_iLanguage = (int)eLanguage.LANGUAGE_KOR;
				SetLanguage( m_iLanguage );
				m_iDownIndex = -1;
			}
			if (szBtName == "_LanguageEng")
			{
				m_iLanguage = (int)eLanguage.LANGUAGE_ENG;
				SetLanguage( m_iLanguage );
				m_iDownIndex = -1;
			}
			if (szBtName == "_BtDone")
			{
				netWork.PlaySound( 1, GameInfo.g_fVolumeEffect );
			}
			if (szBtName == "_BtCancel")
			{
				netWork.PlaySound( 0, GameInfo.g_fVolumeEffect );
			}
		}
		//누르고 땔떼 
		else
		{
			if (szBtName == "_BtCancel")
			{
				gameObject.SetActiveRecursively(false);
			}
			if (szBtName == "_BtDone")
			{
				// Saving comes first so GameInfo holds the new volumes and language before the
				// music is stopped and restarted.
				SaveValue();
				gameObject.SetActiveRecursively(false);

				netWork.StopMenuBGM();
				netWork.PlayMenuBGM();
			}
		}
	}

	private void SetCurValue()
	{
		PlayerPrefs.SetInt("LanguageIndex", m_iLanguage );
		for( int i = 0 ; i < m_gObjScrollBt.Length ; i++ )
		{
			float fValue = 1.0f;
			// Inverse of SetScrollPos: x=-158 gives 0, x=0 gives 0.5 and x=158 gives 1; the clamp
			// covers knobs placed off the track.
			fValue = (m_gObjScrollBt[i].transform.position.x + 158.0f) / 316.0f;

			if( fValue < 0f ) fValue = 0f;
			if( fValue > 1f ) fValue = 1f;

			if( i == 0 ) 
			{
				PlayerPrefs.SetFloat("VolumeMusic", fValue );
				m_fVolumeMusic = fValue;
			}
			if( i == 1 ) 
			{
				PlayerPrefs.SetFloat("VolumeEffect", fValue );
				m_fVolumeEffect = fValue;
			}
			if( i == 2 ) 
			{
				PlayerPrefs.SetFloat("VolumeVoice", fValue );
				m_fVolumeVoice = fValue;
			}
		}
		
	}

	private void SaveValue()
	{
		//저장 추가
		GameInfo.g_iLanguage = m_iLanguage;
		PlayerPrefs.SetInt("LanguageIndex", m_iLanguage );
		for( int i = 0 ; i < m_gObjScrollBt.Length ; i++ )
		{
			float fValue = 1.0f;
			fValue = (m_gObjScrollBt[i].transform.position.x + 158.0f) / 316.0f;

			if( fValue < 0f ) fValue = 0f;
			if( fValue > 1f ) fValue = 1f;

			if( i == 0 ) 
			{
				PlayerPrefs.SetFloat("VolumeMusic", fValue );
				GameInfo.g_fVolumeMusic = fValue;
			}
			if( i == 1 ) 
			{
				PlayerPrefs.SetFloat("VolumeEffect", fValue );
				GameInfo.g_fVolumeEffect = fValue;
			}
			if( i == 2 ) 
			{
				PlayerPrefs.SetFloat("VolumeVoice", fValue );
				GameInfo.g_fVolumeVoice = fValue;
			}
		}

		// Skipped when no ServerClient object was found on enable.
		if( netWork != null ) netWork.ResetServerText();
	}
}

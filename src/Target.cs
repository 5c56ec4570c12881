/*
 * Drives a falling note target. On enable it parses its settings from its own space-separated name
 * and places itself in one of three lanes; each physics step then moves it down at its speed while
 * the main camera's game is running. Visibility is switched by height, against either a fixed view
 * distance or a threshold from the name. A negative threshold instead destroys the target once it
 * falls below it. Once its tag is "DestroyTime", Update counts down its delay, then destroys it
 * and lowers the camera's block count.
 */
using UnityEngine;
using System;

public class Target : MonoBehaviour
{
	float m_fDestroyTime;
	
	int   m_iBlockKind;
	int   m_iPosKind;
	float m_fSpeed;
	float m_fStartY;
	float m_fPositionY;
	bool  m_bEnable;
	bool  m_bPosVisible;
	bool  m_bPosDestroy;
	
	private MainCamera mainCam;
					
	private GameObject m_gObjSubPlane;					// subTarget
	private GameObject m_gObjSubHead;
	
	public Material		m_matSharedMat;
	
	Transform m_transThis;
	private Rigidbody m_RigidThis = new Rigidbody();
	
	private int m_iVisibleLength;
	
	void Start()
	{
		// Low-render mode lowers the height above which targets are hidden, from 1500 to 1000.
		if ( GameInfo.g_bLowRender )
			m_iVisibleLength = 1000;
		else  m_iVisibleLength = 1500; 
	}
	
	void OnEnable()
	{
		if ( m_transThis == null ) m_transThis = transform;
		
		m_bEnable = true;
		
		m_bPosVisible = false;
		m_bPosDestroy = false;
		
		// Lanes 0, 1 and 2 sit at x -98, 0 and 98, all at depth 800; speed defaults to 400 unless
		// the name overrides it.
		float fGab = 98f;
		m_fDestroyTime = 0;
		m_fSpeed	   = 400f;
		
		SetOption();
		mainCam = GameObject.Find("MainCamera").GetComponent<MainCamera>();
		switch ( m_iPosKind )
		{
			case 0: m_transThis.position = new Vector3(-fGab, m_fStartY, 800);	break;
			case 1:	m_transThis.position = new Vector3(0,m_fStartY, 800);		break;
			case 2:	m_transThis.position = new Vector3(fGab,m_fStartY, 800);	break;
		}
	}
	
	private void SetRendererEnable( bool bEnable )
	{
		// Caching the last state avoids walking every child renderer each frame when nothing has
		// changed.
		if ( m_bEnable == bEnable )
			return ;
		
		Transform[] transArray = gameObject.GetComponentsInChildren<Transform>();
		foreach( Transform child in transArray )
		{
			child.renderer.enabled = bEnable;
		}
		m_bEnable = bEnable;
	}
	
	private void SetOption()
	{
		int iTargetIndex = 0;
		int iCount = 0;
		int i = 0;
		int j = 0;
		i = 0;
		// Every field needs a trailing space, and fields 3 and 4 are skipped. For "1 2 900 0 0 350
		// -120 " this gives kind 1, lane 2, start y 900, speed 350 and position y -120, which sets
		// the destroy flag with a threshold of 120.
		for( i = 0 ; i < name.Length ; i++ )
			if ( name[i].ToString() == " " ) iCount++;

		i = 0;
		for( ; i < iCount ; i++ )
		{
			j = name.IndexOf( " ", j );
			if ( i == 0 ) m_iBlockKind = Convert.ToInt32( name.Substring(iTargetIndex, j-iTargetIndex) );
			if ( i == 1 ) m_iPosKind = Convert.ToInt32( name.Substring(iTargetIndex, j-iTargetIndex) );
			if ( i == 2 ) m_fStartY = (float)Convert.ToDouble( name.Substring(iTargetIndex, j-iTargetIndex) );
			if ( i == 5 ) m_fSpeed = (float)Convert.ToDouble( name.Substring(iTargetIndex, j-iTargetIndex) );
			if ( i == 6 ) m_fPositionY = (float)Convert.ToDouble( name.Substring(iTargetIndex, j-iTargetIndex) );
			
			j++;
			iTargetIndex = j;
		}
		
		// The tag becomes the block kind, so Update's countdown stays idle until the tag is
		// changed to "DestroyTime".
		tag = m_iBlockKind.ToString();
		if ( m_fPositionY > 0 )
			m_bPosVisible = true;	
		if ( m_fPositionY < 0 )
		{
			m_bPosDestroy = true;
			m_fPositionY *= -1;
		}
		
		if ( m_iBlockKind == 1 )
			m_fDestroyTime = 0.8f;
		else m_fDestroyTime = 0f;
		
		if ( m_iBlockKind == 1 )
		{
			m_gObjSubPlane = m_transThis.FindChild("TargetPlane").gameObject;
			m_gObjSubHead = m_transThis.FindChild("TargetHead").gameObject;
			m_gObjSubHead.transform.position = m_gObjSubPlane.transform.position;
		}
		
		//-----------------HeadPlane Init
		iCount = 0;
		switch( m_iBlockKind )
		{
			case 0:
				if ( m_RigidThis == null )    m_RigidThis = gameObject.GetComponent<Rigidbody>();
				if ( m_RigidThis != null ) m_RigidThis.isKinematic = true;
				renderer.sharedMaterial = m_matSharedMat;
				break;
			case 1:
				if ( m_RigidThis == null ) 	m_RigidThis = m_transThis.FindChild("TargetPlane").gameObject.GetComponent<Rigidbody>();
				if ( m_RigidThis != null ) m_RigidThis.isKinematic = true;
				m_gObjSubPlane.renderer.sharedMaterial = m_matSharedMat;
				m_gObjSubHead.renderer.sharedMaterial = m_matSharedMat;
				break;
			case 2:
				if ( m_RigidThis == null )    m_RigidThis = gameObject.GetComponent<Rigidbody>();
				if ( m_RigidThis != null ) m_RigidThis.isKinematic = true;
				renderer.sharedMaterial = m_matSharedMat;
				break;
		}
	}
	
	void Update()
	{
		if ( mainCam.CheckGameStopAction() == true )
			return ;
		
		if ( !m_bPosDestroy && !m_bPosVisible )
		{
			if ( m_transThis.position.y > m_iVisibleLength )
				SetRendererEnable( false );
			else SetRendererEnable( true );
		}
		
		if ( m_transThis.position.y < 40 )						// pos is under 40, move enable
		{
			// Below y 40 the rigidbody stops being kinematic, handing motion over to physics.
			if ( m_RigidThis != null && m_RigidThis.isKinematic == true ) m_RigidThis.isKinematic = false;
		}
		
		if ( tag != "DestroyTime" ) return ;
		
		m_fDestroyTime -= Time.deltaTime;
		if ( m_fDestroyTime > 0 ) return;
		
		// Kind 1 disappears without the camera's destroy effect.
		if ( m_iBlockKind != 1 )
			mainCam.ShowDestroyEffect( transform.position);

		Destroy(gameObject);
		mainCam.m_iCurBlockCount--;
	}
	
	void FixedUpdate()
	{
		if ( mainCam.CheckGameStopAction() == true )
			return ;
		if ( mainCam.m_bPauseStart == true )		return;
		if ( mainCam.m_bGameResult == true ) 	return;
		if ( mainCam.GetSoundPlayTime() == 0 )	return ;
		
		m_transThis.Translate( -Vector3.up * m_fSpeed * Time.deltaTime );
		
		if ( m_bPosDestroy == true )
			if ( m_fPositionY > m_transThis.position.y )
				Destroy( gameObject );
		
		if ( m_bPosVisible == true )
		{
			if ( m_transThis.position.y > m_fPositionY )
				SetRendererEnable( false );			
			else SetRendererEnable( true );
		}
	}
}

/*
 * Turns taps or left clicks on show-time blocks into hits. A ray from this camera that strikes
 * layer 12 reads the block's slot index from its name and spawns an animated effect with the
 * texture matching that block. It then awards points and schedules the slot's respawn through the
 * parent's ShowTimeManagement, and destroys the block. Touch handling is skipped in the web
 * player, the editor and the Windows player; mouse handling is skipped on Android and iPhone.
 */
using UnityEngine;
using System;

public class ShowTimeCamera : MonoBehaviour
{
	/// <summary>
	/// Only fingerIds 0 to 4 are tracked; higher ids are ignored.
	/// </summary>
	private const int m_iMaxTouchCount = 5;
	
	private ShowTimeManagement scShowTime;
	private MainCamera mainCam;
	public GameObject m_gObjShowTimeEffect;
	public Texture[]	m_AniTex;
	public GameObject m_gObjScore;
	
	private Touch[] m_Touch;
	private bool[] m_bBefMouseDown;
	private bool[] m_bCurMouseDown;
	
	void OnEnable()
	{
		// The ShowTimeManagement must sit on the parent; it supplies texture indices and respawn
		// timers for hit blocks.
		scShowTime = transform.parent.GetComponent<ShowTimeManagement>();
		mainCam = GameObject.Find("MainCamera").GetComponent<MainCamera>();
	}
	
	void Start ()
	{
		m_Touch = new Touch[m_iMaxTouchCount];
		m_bBefMouseDown = new bool[m_iMaxTouchCount];
		m_bCurMouseDown = new bool[m_iMaxTouchCount];
	}
	
	void Update ()
	{
		MoblieKeyInput();
		KeyInput();
	}
	
	private void MoblieKeyInput()
	{
		if ( Application.isWebPlayer || Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer )
			return;
		
		for ( int i = 0 ; i < m_iMaxTouchCount ; i++ )
		{
			// Keeps last frame's down state per finger so only a fresh press, down now and not
			// before, fires a raycast; a held finger hits at most once.
			m_bBefMouseDown[i] = m_bCurMouseDown[i];
			m_bCurMouseDown[i] = false;
		}
		
		foreach( Touch touch in Input.touches )
		{
			if ( touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled )
			{
				if ( touch.fingerId > m_iMaxTouchCount - 1 )
					continue;
				
				m_bCurMouseDown[touch.fingerId] = true;
				m_Touch[touch.fingerId] = touch;
			}					
		}
		
		for ( int i = 0 ; i < m_iMaxTouchCount ; i++ )
		{
			if ( m_bBefMouseDown[i] == false && m_bCurMouseDown[i] == true )
			{
				TouchRaycast( i );
			}
		}
	}
	
	private void TouchRaycast( int iIndex )
	{
		int iTargetIndex;
		int iTexIdx;
		GameObject	gObj = null;
		
		RaycastHit hit = new RaycastHit();
		Ray ray = camera.ScreenPointToRay( m_Touch[iIndex].position );
		if ( Physics.Raycast( ray, out hit, 5000 ) )
		{
			if ( hit.transform.gameObject.layer == 12 ) 
			{
				iTargetIndex = Convert.ToInt32( hit.transform.name );
				iTexIdx = scShowTime.GetBlockTexIdx( iTargetIndex );
				
				gObj = Instantiate( m_gObjShowTimeEffect , hit.transform.position, Quaternion.Euler(270,0,0) ) as GameObject;
				gObj.renderer.material.mainTexture = m_AniTex[iTexIdx];
				// The effect's name holds its Animation settings: a 4 by 4 sheet, 10 frames at
				// 0.02 s each, mode 0 so it destroys itself after the last frame.
				gObj.name = "4,4,10,0.02,0,";
				
				// The score is chosen from the block's x scale before the block is destroyed,
				// because SetBlockStatus reads hit again.
				SetBlockStatus( iTargetIndex, (int)hit.transform.localScale.x, hit );
				Destroy( hit.transform.gameObject );
			}
		}
	}
	
	private void KeyInput()
	{
		if ( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
			return;
		
		int		iTargetIndex;
		int		iTexIdx;
		GameObject	gObj = null;
		RaycastHit	hit = new RaycastHit();
		if ( Input.GetMouseButtonDown(0) ) 
		{
			//Find MousePos ObjectTag------------------------------
			Ray ray = camera.ScreenPointToRay( Input.mousePosition );
			if ( Physics.Raycast( ray, out hit, 5000 ) )
			{
				if ( hit.transform.gameObject.layer == 12 ) 
				{
					iTargetIndex = Convert.ToInt32( hit.transform.name );
					iTexIdx = scShowTime.GetBlockTexIdx( iTargetIndex );
					
					gObj = Instantiate( m_gObjShowTimeEffect , hit.transform.position, Quaternion.Euler(270,0,0) ) as GameObject;
					gObj.renderer.material.mainTexture = m_AniTex[iTexIdx];
					gObj.name = "4,4,10,0.02,0,";
					
					SetBlockStatus( iTargetIndex, (int)hit.transform.localScale.x, hit );
					Destroy( hit.transform.gameObject );
				}
			}
		}
	}
	
	void SetBlockStatus( int iTargetIdx, int iScaleX, RaycastHit hit )
	{
		GameObject gObj = null;
		
		// Smaller blocks pay more and respawn sooner: scale 64 gives 300 points and 1 s, 128 gives
		// 200 and 1.5 s, and 192 gives 100 and 2 s. Any other scale awards nothing and leaves the
		// slot's reset timer untouched, so ShowTimeManagement does not refill that slot.
		switch( iScaleX )
		{
			case 64:
				gObj = Instantiate( m_gObjScore , hit.transform.position, Quaternion.identity ) as GameObject;
				gObj.name = "300";
				scShowTime.SetResetTimer( iTargetIdx, 1.0f );
				if ( mainCam != null ) mainCam.AddShowTimeScore( 300 );
				break;
			case 128:
				gObj = Instantiate( m_gObjScore , hit.transform.position, Quaternion.identity ) as GameObject;
				gObj.name = "200";
				scShowTime.SetResetTimer( iTargetIdx, 1.5f );
				if ( mainCam != null ) mainCam.AddShowTimeScore( 200 );
				break;
			case 192:
				gObj = Instantiate( m_gObjScore , hit.transform.position, Quaternion.identity ) as GameObject;
				gObj.name = "100";
				scShowTime.SetResetTimer( iTargetIdx, 2.0f );
				if ( mainCam != null ) mainCam.AddShowTimeScore( 100 );
				break;
		}
	}
}

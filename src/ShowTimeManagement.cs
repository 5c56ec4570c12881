/*
 * Runs the show-time round by keeping up to nine blocks on screen, each named by its slot index. A
 * slot respawns when its reset timer expires, at a random spot clear of the other blocks. A time
 * bar shrinks over a fixed nine seconds. ShowTimeCamera reads each slot's texture index and, after
 * a hit, calls SetResetTimer to schedule the refill.
 */
using UnityEngine;
using System;

public class ShowTimeManagement : MonoBehaviour
{
	const int MAX_BLOCKCOUNT = 9;
	
	private bool[] 			m_bNeedCreate;
	private float[] 			m_fResetTimer;
	private Vector3[] 		m_vBlockPos;
	private float[] 	  		m_fBlockScale;
	private int[]			m_iBlockTexIdx;
	
	private GameObject 		m_gObjTimeBar;						
	private GameObject[]	 	m_gObjBlockArray;						
	public GameObject 		m_gObjBlockPrefab;
	
	private bool				m_bFirstBlock;
	private float				m_fMaxPlayTime;
	public float 				m_fCurPlayTime;
	
	void OnEnable()
	{
		m_bNeedCreate = new bool[MAX_BLOCKCOUNT];
		m_fResetTimer = new float[MAX_BLOCKCOUNT];
		m_vBlockPos = new Vector3[MAX_BLOCKCOUNT];
		m_fBlockScale = new float[MAX_BLOCKCOUNT];
		m_iBlockTexIdx = new int[MAX_BLOCKCOUNT];
		// A tiny positive timer makes every slot expire on the first CreateBlock pass, so all nine
		// blocks are requested at once.
		for ( int i = 0 ; i < MAX_BLOCKCOUNT ; i++ )
			m_fResetTimer[i] = 0.001f;
		
		m_bFirstBlock = true;
		m_fMaxPlayTime	= 9;
		m_fCurPlayTime	= 9;
		
		m_gObjTimeBar = GameObject.Find("_TimeBar");
	}
	
	void Start ()
	{
	}
	
	public void SetResetTimer( int idx, float fTime )
	{
		// Indices at or past the slot count are ignored.
		if ( idx >= m_fResetTimer.Length )
			return ;
		
		m_fResetTimer[idx] = fTime;
	}
	
	public int GetBlockTexIdx( int idx )
	{
		return m_iBlockTexIdx[idx];
	}
	
	void Update ()
	{
		CreateBlock();
		
		// time Update.
		if ( m_fCurPlayTime > 0 ) m_fCurPlayTime -= Time.deltaTime;
		else m_fCurPlayTime = 0;
			
		// The bar keeps its left edge fixed. Its width is 510 times the remaining fraction, and
		// its centre moves left by half the width it has lost; after all 9 s it has width 0 at x
		// -255.
		m_gObjTimeBar.renderer.material.mainTextureScale = new Vector2(m_fCurPlayTime * (1/m_fMaxPlayTime), 1 );
		m_gObjTimeBar.transform.localScale = new Vector3( (m_fCurPlayTime/m_fMaxPlayTime) * 5.1f * 100 , 1f, 29f );
		m_gObjTimeBar.transform.position = new Vector3( (m_fMaxPlayTime - m_fCurPlayTime) * 0.5f * -(5.1f * 100/9) , 272,  transform.position.z - 10f );
	}
	
	private void CreateBlock()
	{
		// While all nine blocks exist, the reset timers do not tick.
		if ( CheckObjCountWithTag( "ShowTimeBlock", false ) >= MAX_BLOCKCOUNT )
			return;
			
		int i;
		GameObject gObj = null;	
		Vector3 vInsPos = new Vector3(0, 0, 0);
		float fRandScale;
		
		for( i = 0 ; i < MAX_BLOCKCOUNT ; i++ )
		{
			if ( m_fResetTimer[i] > 0 )
			{
				m_fResetTimer[i] -= Time.deltaTime;
				// Only a timer that drops below zero flags its slot; a timer at exactly 0 stays
				// idle until SetResetTimer sets it again.
				if ( m_fResetTimer[i] < 0 )
				{
					m_bNeedCreate[i] = true;
					m_fResetTimer[i] = 0f;
				}
					
			}
		}
		
		for( i = 0 ; i < MAX_BLOCKCOUNT ; i++ )
		{
			if ( m_bFirstBlock == true )
				fRandScale = (((i/3)+1) * 0.5f) ;
			else  fRandScale = UnityEngine.Random.Range( 1, 4 ) * 0.5f;		// 0.5 ~ 1.5
			
			// not need positions, but first block create
			vInsPos = FindPos( fRandScale );
			
			if ( m_bNeedCreate[i] == false )  continue;
			
			// A y of 1000 is FindPos's failure marker; the slot stays flagged and tries a new spot
			// next frame.
			if ( vInsPos.y != 1000 )
			{
				m_vBlockPos[i]	  = vInsPos;
				m_fBlockScale[i]  = fRandScale;
				m_iBlockTexIdx[i] = UnityEngine.Random.Range( 0, 4 );
				gObj = Instantiate( m_gObjBlockPrefab, vInsPos, Quaternion.Euler(270,0,0) ) as GameObject;
				gObj.name = i.ToString();
				gObj.transform.localScale *= (m_fBlockScale[i]);
				// The texture index picks one of four vertical bands of the atlas, at offset 0,
				// 0.25, 0.5 or 0.75.
				gObj.renderer.material.mainTextureOffset = new Vector2(0,0.25f * m_iBlockTexIdx[i]);
				m_bNeedCreate[i] = false;
			}
		}
		
		m_bFirstBlock = false;
	}
	
	private Vector3 FindPos( float fRandScale )
	{
		// pos....
		Vector3 vRandPos = new Vector3( UnityEngine.Random.Range( 0f, 401f ) - 200f , 
										  UnityEngine.Random.Range( 0f, 381f ) - 200f, 
										transform.position.z - 100 );
		// findObject Tag
		if ( !CheckObjInputPoint( "ShowTimeBlock", vRandPos, fRandScale ) ) 
			return new Vector3(0, 1000, 0);	
	
		return vRandPos;
	}
	
	private bool CheckObjInputPoint( string szTag, Vector3 vRandPos, float fRandScale )
	{
		float 	fDist = 0;
		int iBlockIdx;
		GameObject[] targetObjs = GameObject.FindGameObjectsWithTag( szTag );
		foreach( GameObject gObj in targetObjs )
		{
			fDist = Vector3.Distance( gObj.transform.position, vRandPos );
			
			// check targetPos distance (shortest)
			if ( fDist < 120 )
				return false;
				
			iBlockIdx =  Convert.ToInt32(gObj.transform.name);	
			// The name is converted back to the slot index to get that block's scale; two blocks
			// of scale 1.5 need 180 units of clearance, more than the fixed 120.
			if ( fDist < (m_fBlockScale[iBlockIdx] * 60 + fRandScale * 60) )					// compare image size
				return false;
		}
		
		return true;
	}
	
	private int CheckObjCountWithTag( string szTag, bool bCheckExist )
	{
		int iCount = 0;
		GameObject[] targetObjs = GameObject.FindGameObjectsWithTag( szTag );
		foreach( GameObject gObj in targetObjs )
		{
			iCount++;
			if ( bCheckExist == true )
				return iCount;
		}
		
		return iCount;
	}
	
	private void InitBlock()
	{
		if ( m_gObjBlockArray != null ) return;
		
		m_gObjBlockArray = new GameObject[12];
		for ( int i = 0 ; i < m_gObjBlockArray.Length ; i++ )
		{
			m_gObjBlockArray[i] = Instantiate( m_gObjBlockPrefab, 
												   transform.position + new Vector3(0,0,-100), 
												   Quaternion.Euler(-90,0,0) ) as GameObject;
			m_fResetTimer[i] = 0.02f;
		}
	}
}

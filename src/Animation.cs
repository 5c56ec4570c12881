/*
 * Plays a sprite-sheet animation by stepping the material's texture offset across a grid of
 * frames. Start reads the grid size, frame count, seconds per frame and end mode from the object's
 * name, and Update advances one frame each time that many seconds pass.
 */
using UnityEngine;
using System;

public class Animation : MonoBehaviour
{
	private int		m_iWidthCount;
	private int		m_iHeightCount;
	private int		m_iLimiteFrame;
	private float	m_fAniSpeed;
	private int		m_iMode;
	
	private int		m_iCurIndex;
	private float	m_fTimeValue;
	private Vector2 m_vAniOffset = new Vector2(0,0);
	
	void Start()
	{	
		int 	iTargetIndex = 0;
		int		iCount = 0;
		int		i = 0;
		int		j = 0;
		
		i = 0;
		// Each field must end with a comma, so a name like "4,4,10,0.02,0," yields width 4, height
		// 4, 10 frames, 0.02 s per frame and mode 0.
		for( i = 0 ; i < name.Length ; i++ )
			if ( name[i].ToString() == "," ) iCount++;
		
		i = 0;
		for( ; i < iCount ; i++ )
		{
			j = name.IndexOf( ",", j );
			if ( i == 0 ) m_iWidthCount  = Convert.ToInt32( name.Substring(iTargetIndex, j-iTargetIndex) );
			if ( i == 1 ) m_iHeightCount = Convert.ToInt32( name.Substring(iTargetIndex, j-iTargetIndex) );
			if ( i == 2 ) m_iLimiteFrame = Convert.ToInt32( name.Substring(iTargetIndex, j-iTargetIndex) );
			if ( i == 3 ) m_fAniSpeed 	 = (float)Convert.ToDouble( name.Substring(iTargetIndex, j-iTargetIndex) );
			if ( i == 4 ) m_iMode 		 = Convert.ToInt32( name.Substring(iTargetIndex, j-iTargetIndex) );
			
			j++;
			iTargetIndex = j;
		}
		
		m_iCurIndex = 0;
		m_fTimeValue = 0;
		
		renderer.material.mainTextureScale = new Vector2( ( 1 / (float)m_iWidthCount ), ( 1 / (float)m_iHeightCount ) );
		// Frames run left to right from the top row: with a 4 by 4 grid, index 5 gives x 0.25 and
		// y 0.5, the second column of the second row.
		m_vAniOffset.x = ( m_iCurIndex % m_iWidthCount) * ( 1 / (float)m_iWidthCount );
		m_vAniOffset.y = ( m_iCurIndex / m_iWidthCount) * - ( 1 / (float)m_iHeightCount ) + 1 - (1 / (float)m_iHeightCount);
		renderer.material.mainTextureOffset = m_vAniOffset;
	}
	
	void Update ()
	{
		m_fTimeValue += Time.deltaTime;
		if ( m_fTimeValue > m_fAniSpeed )
		{
			m_fTimeValue = 0;
			if ( m_iCurIndex < m_iLimiteFrame - 1)		m_iCurIndex++;
			else
			{
				// On the last frame mode 0 destroys the object, mode 1 loops to frame 0, and any
				// other mode holds the last frame.
				if ( m_iMode == 0 ) Destroy( gameObject );
				if ( m_iMode == 1 ) m_iCurIndex = 0;
			}
		}
		
		m_vAniOffset.x = (m_iCurIndex % m_iWidthCount) * (1 / (float)m_iWidthCount);
		m_vAniOffset.y = ( (m_iCurIndex) / m_iWidthCount) * - (1 / (float)m_iHeightCount) + 1 - (1 / (float)m_iHeightCount);
		renderer.material.mainTextureOffset = m_vAniOffset;
	}
}

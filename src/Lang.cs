/*
 * Holds a single language index, stored as a byte and returned as int.
 */
using UnityEngine;

public class Lang
{
	private byte     m_iIndex;
	
	public Lang( byte iIndex )
	{
		this.m_iIndex = iIndex;
	}

	public int GetIndex()
	{
		return m_iIndex;
	}
}

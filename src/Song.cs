/*
 * Per-song record holding an index, best score, total coins received, and one play count for each
 * of the easy, normal and hard levels of GameInfo.GAME_LEVEL.
 */
using UnityEngine;

public class Song
{
	private byte     m_iIndex;
	private int    m_iScore;
	private int    m_iPlayCount0;
	private int    m_iPlayCount1;
	private int    m_iPlayCount2;
	private int    m_iTotalRcvCoin;
	
	public Song( byte iIndex, int iScore, int iPlayCount0,
			int iPlayCount1, int iPlayCount2, int iTotalRcvCoin)
	{
		this.m_iIndex = iIndex;
		this.m_iScore = iScore;
		this.m_iPlayCount0 = iPlayCount0;
		this.m_iPlayCount1 = iPlayCount1;
		this.m_iPlayCount2 = iPlayCount2;
		this.m_iTotalRcvCoin = iTotalRcvCoin;
	}
	
	public int GetPlayCount( int iGameLevel )
	{
		// A level outside the three known ones reads as a play count of 0.
		switch( iGameLevel )
		{
			case (int)GameInfo.GAME_LEVEL.LEVEL_EASY:
				return m_iPlayCount0;
			case (int)GameInfo.GAME_LEVEL.LEVEL_NORMAL:
				return m_iPlayCount1;
			case (int)GameInfo.GAME_LEVEL.LEVEL_HARD:
				return m_iPlayCount2;
		}
		return 0;
	}
	
	public void SetPlayCount( int iGameLevel, int iPlayCount )
	{
		// Unknown levels are ignored, leaving all counts unchanged.
		switch( iGameLevel )
		{
			case (int)GameInfo.GAME_LEVEL.LEVEL_EASY:
				m_iPlayCount0 = iPlayCount;
				break;
			case (int)GameInfo.GAME_LEVEL.LEVEL_NORMAL:
				m_iPlayCount1 = iPlayCount;
				break;
			case (int)GameInfo.GAME_LEVEL.LEVEL_HARD:
				m_iPlayCount2 = iPlayCount;
				break;
		}
	}
	
	public int GetIndex()
	{
		return m_iIndex;
	}
	
	public int GetScore()
	{
		return m_iScore;
	}
	public int GetTotalRcvCoin()
	{
		return m_iTotalRcvCoin;
	}
	
    /// <summary>
    /// Overwrites the score without comparing it to the stored one; UserData.GetTotalScore sums
    /// these values.
    /// </summary>
    public void SetScore(int iHighScore)
    {
    	m_iScore = iHighScore;
    }
    
    public void SetTotalRcvCoin( int iTotalRcvCoin )
    {
    	m_iTotalRcvCoin = iTotalRcvCoin;
    }
}

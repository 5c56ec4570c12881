/*
 * Holds the player's current song and language indices and coin count; the total score is not
 * stored but summed from GameInfo.g_xListSong.
 */
using UnityEngine;

public class UserData
{
    private byte     m_iCurSongIdx;
    private byte      m_iCurLangIdx;
    
    private int         m_iCoin;
    
    public UserData()
    {
    }
    
    public void SetUserCurSong(int iCurSong)
    {
        // The int overloads cast to byte, so values wrap; 300 becomes 44.
        SetUserCurSong((byte)iCurSong);
    }
    
    public void SetUserCurLang(int iCurLang)
    {
        SetUserCurLang((byte)iCurLang);
    }

    public void SetUserCurSong(byte iCurSong)
    {
        this.m_iCurSongIdx = iCurSong;
    }

    public void SetUserCurLang(byte iCurLang)
    {
        this.m_iCurLangIdx = iCurLang;
        // Setting the language here also updates the global word index GameInfo.g_iWordIndex.
        GameInfo.g_iWordIndex = m_iCurLangIdx;
    }
    
    public void SetCoin( int iCoin )
    {
        this.m_iCoin = iCoin;
    }

   	public void AddCoin( int iAddCoin )
   	{
   		m_iCoin += iAddCoin;
   	}
    
    public void SetTotalScore( int iTotalScore )
    {
    }

    public byte GetUserCurSong()
    {
        return m_iCurSongIdx;
    }
    
    public byte GetUserCurLang()
    {
        return m_iCurLangIdx;
    }

    public int GetCoin()
    {
        return m_iCoin;
    }

    public int GetTotalScore()
    {
    		int iTotalScore = 0;
    		// An empty song list gives 0.
    		for ( int i = 0; i < GameInfo.g_xListSong.Count; i ++ )
    		{
    			iTotalScore += GameInfo.g_xListSong[i].GetScore();
    		}
    		return iTotalScore;
    }
}

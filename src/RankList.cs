/// <summary>
/// Ranking entry pairing a rank and score with a user id, all fixed at construction and only read
/// through getters.
/// </summary>
public class RankList
{
	private int 	m_iRank;	
	private int		m_iScore;
	private string	m_szUserId;
	
	public RankList( int iRank, int iScore, string szUserId )
	{
		this.m_iRank = iRank;
		this.m_iScore = iScore;
		this.m_szUserId = szUserId;
	}
	
	public int GetRank()
	{
		return m_iRank;
	}
	
	public int GetScore()
	{
		return m_iScore;
	}
	
	public string GetUserId()
	{
		return m_szUserId;
	}
}

// Stand-in for the leaderboard plug-in (not its code): it keeps each board's best score of the
// local player and answers on a later frame, as the plug-in answers when its service replies.
using System.Collections.Generic;
using UnityEngine;

public class AppRankingSystem : MonoBehaviour
{
	public delegate void OnUpdateRankingResult(bool isError);
	public delegate void OnRankingListResult(bool isError, int Count, int[] rank, string[] uid, string[] lang, int[] Score, string[] data, float[] fPercent);

	const string m_szPlayer = "Player";
	static Dictionary<string, int> s_dicBest = new Dictionary<string, int>();

	OnUpdateRankingResult m_onUpdate;
	OnRankingListResult m_onList;
	string m_szBoard;
	int m_iStart;
	int m_iCount;

	public void UpdateRanking(string szBoard, int iScore, OnUpdateRankingResult onResult)
	{
		int iBest;
		if (!s_dicBest.TryGetValue(szBoard, out iBest) || iScore > iBest)
			s_dicBest[szBoard] = iScore;
		m_onUpdate = onResult;
	}

	public void RankingList(string szBoard, int iStart, int iCount, OnRankingListResult onResult)
	{
		m_szBoard = szBoard;
		m_iStart = iStart;
		m_iCount = iCount;
		m_onList = onResult;
	}

	public void StopRequest()
	{
		m_onList = null;
		m_onUpdate = null;
	}

	void Update()
	{
		if (m_onUpdate != null)
		{
			OnUpdateRankingResult onUpdate = m_onUpdate;
			m_onUpdate = null;
			onUpdate(false);
		}
		if (m_onList != null)
		{
			OnRankingListResult onList = m_onList;
			m_onList = null;
			AnswerList(onList);
		}
	}

	/// <summary>Entry 0 is the player's own rank and score; the board's entries from start follow.</summary>
	void AnswerList(OnRankingListResult onList)
	{
		List<int> listScore = new List<int>();
		int iBest;
		bool bRanked = s_dicBest.TryGetValue(m_szBoard, out iBest);
		if (bRanked)
			listScore.Add(iBest);
		int iCount = 1;
		for (int i = m_iStart; i < listScore.Count && iCount <= m_iCount; i++)
			iCount++;
		int[] rank = new int[iCount];
		int[] score = new int[iCount];
		string[] name = new string[iCount];
		rank[0] = bRanked ? 1 : 0;
		score[0] = bRanked ? iBest : 0;
		name[0] = m_szPlayer;
		for (int i = 1; i < iCount; i++)
		{
			rank[i] = m_iStart + i;
			score[i] = listScore[m_iStart + i - 1];
			name[i] = m_szPlayer;
		}
		onList(false, iCount, rank, (string[])name.Clone(), name, score, new string[iCount], new float[iCount]);
	}
}

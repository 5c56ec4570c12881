/*
 * Shows a stage panel whose index, title, theme and per-level coin rewards are parsed from the
 * object's comma-separated name. It first sets the coin text to the song's total received coins
 * from GameInfo.g_xListSong. Each frame it compares GameInfo.g_iGameLevel with the level it last
 * showed, and on a change redraws the reward and the five play-count marks. It also pulses the
 * alpha of the StageP_effect plane.
 */
using UnityEngine;

public class StageP : MonoBehaviour
{
	GameObject
		m_gObjSubPlane;
	float
		m_fAlpha;
	int
		m_iThisIndex,
		m_iStageReturn0,
		m_iStageReturn1,
		m_iStageReturn2,
		m_iPlayCount,
		m_iCurGameLevel;
	string
		m_szStageTitle,
		m_szStageTheme;
	GameObject[] 
		m_gObjPlayCount = new GameObject [5];

	void Start ()
	{
		m_fAlpha = 1f;
		
		m_gObjSubPlane = transform.FindChild ("StageP_effect").gameObject;
		m_gObjSubPlane.renderer.material.mainTextureOffset = new Vector2 (0f, 0.75f);

		SetInfo ();
		transform.FindChild ("Title").GetComponent<TextMesh>().text = m_szStageTitle;
		transform.FindChild ("TitleSub").GetComponent<TextMesh>().text = m_szStageTheme;
		transform.FindChild ("Coin").GetComponent<TextMesh>().text = "0";
		if (null != GameInfo.g_xListSong)
		{
			for (int i=0 ; i<GameInfo.g_xListSong.Count ; i++)
			{
				if (GameInfo.g_xListSong[i].GetIndex() == m_iThisIndex)
				{
					transform.FindChild ("Coin").GetComponent<TextMesh>().text = GameInfo.g_xListSong[i].GetTotalRcvCoin ().ToString ();
				}
			}
		}

		// -1 matches no level, so the first Update always refreshes.
		m_iCurGameLevel = -1;
		for (int i=0 ; i<5 ; i++)
		{
			m_gObjPlayCount [i] = transform.FindChild ("PlayCount"+i.ToString ()).gameObject;
			m_gObjPlayCount[i].gameObject.active = false;
		}
	}

	void Update ()
	{

		if (GameInfo.g_iGameLevel != m_iCurGameLevel)
		{
			// Normal , Fast , Blind
			m_iCurGameLevel = GameInfo.g_iGameLevel;
			SetReturnCoin (m_iCurGameLevel);
			SetCurPlayCount ();
		}

		// The alpha reverses at 0 and 1 at a rate of 0.5 per second, so a full fade takes two
		// seconds; until the first bound is reached it moves at 1 per second.
		if (m_gObjSubPlane.renderer.material.color.a >= 1.0f)
		{
			m_fAlpha = -0.5f;
		}
		if (m_gObjSubPlane.renderer.material.color.a <= 0.0f)
		{
			m_fAlpha = 0.5f;
		}
		m_gObjSubPlane.renderer.material.color += new Color (0f, 0f, 0f, m_fAlpha*Time.deltaTime);
	}

	void SetReturnCoin (int iCurGameLevel)
	{
		// Levels other than 0, 1 and 2 leave the coin text unchanged.
		switch (iCurGameLevel)
		{
		case 0:
			transform.FindChild ("Coin").GetComponent<TextMesh>().text = m_iStageReturn0.ToString ();
			break;
		case 1:
			transform.FindChild ("Coin").GetComponent<TextMesh>().text = m_iStageReturn1.ToString ();
			break;
		case 2:
			transform.FindChild ("Coin").GetComponent<TextMesh>().text = m_iStageReturn2.ToString ();
			break;
		}
	}

	void SetInfo ()
	{
		int
			i,
			iKeyWordCount = 0,
			iPivot = 0,
			iPivot0 = 0;
		string
			szContents;
		szContents = this.name;

		for (i=0 ; i<szContents.Length ; i++)
		{
			if (szContents[i].ToString () == ",")
			{
				iKeyWordCount++;
			}
		}
		
		// Field 0 is the index, 2 the title, 3 the theme, and 5, 6 and 7 the rewards for levels 0,
		// 1 and 2; fields 1 and 4 are skipped. Each field must be followed by a comma.
		for (i=0 ; i<iKeyWordCount ; i++)
		{
			iPivot = szContents.IndexOf (",", iPivot);
			if (i == 0)
			{
				m_iThisIndex = System.Convert.ToInt32 (szContents.Substring (iPivot0, (iPivot - iPivot0)));
			}
			if (i == 2)
			{
				m_szStageTitle = szContents.Substring (iPivot0, (iPivot - iPivot0));
			}
			if (i == 3)
			{
				m_szStageTheme = szContents.Substring (iPivot0, (iPivot - iPivot0));
			}
			if (i == 5)
			{
				m_iStageReturn0 = System.Convert.ToInt32 (szContents.Substring (iPivot0, (iPivot - iPivot0)));
			}
			if (i == 6)
			{
				m_iStageReturn1 = System.Convert.ToInt32 (szContents.Substring (iPivot0, (iPivot - iPivot0)));
			}
			if (i == 7)
			{
				m_iStageReturn2 = System.Convert.ToInt32 (szContents.Substring (iPivot0, (iPivot - iPivot0)));
			}
			iPivot++;
			iPivot0 = iPivot;
		}
	}

	void SetCurPlayCount ()
	{
		if (null == GameInfo.g_xListSong)
		{
			return;
		}
		for (int i=0 ; i<GameInfo.g_xListSong.Count ; i++)
		{
			if (GameInfo.g_xListSong[i].GetIndex() == m_iThisIndex)
			{
				// If no song matches, m_iPlayCount keeps its last value, which starts at 0.
				m_iPlayCount = GameInfo.g_xListSong [i].GetPlayCount (m_iCurGameLevel);
				break;
			}
		}

		for (int i=0 ; i<5 ; i++)
		{
			m_gObjPlayCount [i] = transform.FindChild ("PlayCount"+i.ToString ()).gameObject;
			// With a play count of 3, marks 0 to 2 get offset (0.5, 0) and marks 3 and 4 get (0,
			// 0); counts of 5 or more light all five.
			if (i < m_iPlayCount)
			{
				m_gObjPlayCount[i].renderer.material.mainTextureOffset = new Vector2 (0.5f, 0f);
			}
			else
			{
				m_gObjPlayCount[i].renderer.material.mainTextureOffset = new Vector2 (0f, 0f);
			}
		}
		
		for (int i=0 ; i<5 ; i++)
		{
			// The marks are hidden at level 0 and shown at any other level.
			if (0 == m_iCurGameLevel)
			{
				m_gObjPlayCount[i].gameObject.active = false;
			}
			else
			{
				m_gObjPlayCount[i].gameObject.active = true;
			}
		}
	}
}

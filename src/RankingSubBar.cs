/*
 * Fills in one row of a ranking list. The row's zero-based index comes from its tag, and the row
 * shows rank index+1 together with the matching user id and score from GameInfo.g_xRankList. The
 * score is drawn as a row of digit objects spawned from a prefab. All the work happens once in
 * Start, which looks up the child objects before SetSubObjects uses them.
 */
using UnityEngine;

public class RankingSubBar : MonoBehaviour
{
	int
		m_iThisIndex;
	GameObject
		m_gObjMainNum,
		m_gObjSubNum,
		m_gObjUserId,
		m_gObjImgSt;
	Transform
		m_thisTras;
	public GameObject
		m_gObjSetImgNum_Prefab;
	GameObject[] 
		m_gObjBuffer;
	string
		m_szUserId;
	int
		m_iScore;
	float
		m_fScale,
		m_fGab;
	public Material
		m_MatTextColorId;

	void Start ()
	{
		m_thisTras = transform;
		// The tag must be a numeric string; Convert.ToInt32 throws on anything else.
		m_iThisIndex = System.Convert.ToInt32 (tag);
		m_gObjMainNum = m_thisTras.FindChild ("Num0").gameObject;
		m_gObjSubNum = m_thisTras.FindChild ("Num1").gameObject;
		m_gObjUserId = m_thisTras.FindChild ("UserId").gameObject;
		m_gObjUserId.renderer.material = m_MatTextColorId;
		m_gObjImgSt = m_thisTras.FindChild ("_BG_st").gameObject;
		m_iScore = 123456;
		m_fScale = 0.6f; // 숫자를 크게 하면서 바의 간다도 크게 해줘야 숫자가 겹치지 않는다.
		m_fGab = 43f;
		// 43 * 0.6 = 25.8, which is the x spacing between score digits.
		m_fGab *= m_fScale;

		SetSubObjects ();
	}

	void Update ()
	{
	
	}

	void SetSubObjects ()
	{
		// Main Num 세팅
		int
			iNum,
			i;
		iNum = m_iThisIndex + 1;
		// Digits are carried as object names. Only rank 10 uses two digit objects below; every
		// other rank uses Num0 alone, with the whole number as its name.
		m_gObjMainNum.name = iNum.ToString ();
		m_gObjSubNum.gameObject.active = false;

		// Ranks 1, 2 and 3, and all other ranks, each get their own half-step texture offset on
		// the background.
		if (iNum == 1)
		{
			m_gObjImgSt.renderer.material.mainTextureOffset = new Vector2 (0f, 0.5f);
		}
		else if (iNum == 2)
		{
			m_gObjImgSt.renderer.material.mainTextureOffset = new Vector2 (0.5f, 0.5f);
		}
		else if (iNum == 3)
		{
			m_gObjImgSt.renderer.material.mainTextureOffset = new Vector2 (0f, 0f);
		}
		else
		{
			m_gObjImgSt.renderer.material.mainTextureOffset = new Vector2 (0.5f, 0f);
		}

		if (iNum == 10)
		{
			m_gObjMainNum.name = "0";
			m_gObjMainNum.transform.position += new Vector3 (13f, 0f, 0f);
			m_gObjSubNum.name = "1";
			m_gObjSubNum.transform.position += new Vector3 (-13f, 0f, 0f);
			m_gObjSubNum.gameObject.active = true;
		}

		// UserId, Score 세팅
		if (null != GameInfo.g_xRankList)
		{
			// If no entry has this rank, the score stays at 123456 and the user id is never
			// assigned.
			for (i=0 ; i<GameInfo.g_xRankList.Count ; i++)
			{
				if (iNum == GameInfo.g_xRankList[i].GetRank ())
				{
					m_iScore = GameInfo.g_xRankList[i].GetScore ();
					m_szUserId = GameInfo.g_xRankList[i].GetUserId ();
					break;
				}
			}
		}
		m_gObjUserId.GetComponent<TextMesh>().text = m_szUserId;

		// Score Num 세팅
		const float
			fStartX = 250f,
			fStartY = 0f,
			fDepth = -10f;

		string
			szNumBuffer;
		szNumBuffer = m_iScore.ToString ();

		float fPivot = 0f;

		m_gObjBuffer = new GameObject [szNumBuffer.Length];
		for (i=0 ; i<szNumBuffer.Length ; i++)
		{
			m_gObjBuffer [i] = Instantiate (m_gObjSetImgNum_Prefab,  m_thisTras.position + new Vector3 (fStartX + (i*m_fGab), fStartY, fDepth), Quaternion.Euler (0f, 180f, 0f)) as GameObject;
			m_gObjBuffer[i].tag = "0";
			m_gObjBuffer[i].name = szNumBuffer[i].ToString ();
			m_gObjBuffer[i].transform.localScale = new Vector3 (640f, 800f, 0f) * m_fScale;
			m_gObjBuffer[i].gameObject.layer = 10;

			fPivot = m_gObjBuffer[i].transform.position.x;
		}
		// Trace for 123456 with the row at x = X: the last digit spawns at X+250+5*25.8, so fPivot
		// becomes X+129 and every digit moves left by that amount. This puts the last digit at
		// world x 250 and the first at 121, right-aligned wherever the row sits.
		fPivot -= fStartX;
		for (i=0 ; i<szNumBuffer.Length ; i++)
		{
			m_gObjBuffer[i].transform.position += new Vector3 (-(fPivot) , 0f, 0f);
			// Parenting comes after the move, so the world positions just computed are kept.
			m_gObjBuffer[i].transform.parent = m_thisTras;
		}
	}
}

/*
 * Judges hits in one lane. When a block enters this trigger, its vertical distance from a fixed
 * line picks a Perfect, Good or Miss result, and that result goes to MainCamera as score, combo,
 * life, counters, sound and a word effect. Scored blocks are renamed and retagged so that
 * BlockChecker treats them as already hit. A target plane starts a hold: FixedUpdate keeps adding
 * score while m_bTriggerStay is set, and leaving the trigger or releasing the lane's key ends the
 * hold.
 */
using UnityEngine;

public class BtCollider : MonoBehaviour 
{
	private float 		m_fStayTimer; // 성공점수 증가 시간 딜레이 처리
	
	private float		m_fCullTimer;

	public string 		m_szInfoPlaneName;
	public int			m_iThisIndex = 0;
	private int			iColliderIndex = 0;

	public bool			m_bTriggerStay = false;
	
	private MainCamera 	mainCam;
	
	void Start () 
	{
		mainCam = GameObject.Find("MainCamera").GetComponent<MainCamera>();		
		m_fStayTimer = 0.15f;		
		m_fCullTimer = 0f;
	}
	
	/// <summary>
	/// In the editor or web player, lane 0, 1 and 2 read the Left, Down and Right arrow keys, and
	/// any other index counts as pressed. On other platforms MainCamera reports the lane's pointer
	/// state.
	/// </summary>
	private bool CheckThisColliderDown()
	{
		if(Application.isEditor || Application.isWebPlayer)
		{
			switch(m_iThisIndex)
			{
				default :
					break;
					
				case 0 :
					if(Input.GetKey(KeyCode.LeftArrow) == false)	
						return false;
					break;
					
				case 1 :
					if(Input.GetKey(KeyCode.DownArrow) == false)	
						return false;
					break;
					
				case 2 :
					if(Input.GetKey(KeyCode.RightArrow) == false)	
						return false;
					break;
			}		
			return true;
		}
		
		return mainCam.GetMouseStatus(m_iThisIndex);		
	}

	// Fire Collider를 빠져 나갔다...
	private void OnTriggerExit(Collider hit)
	{		
		CollisionEnd();
	}
	
	// Fire Plane Collision이 끝나는 경우
	private void CollisionEnd()
	{
		mainCam.SetBlockVisibleTime(m_iThisIndex, 0.001f);
	
		m_bTriggerStay = false;
	}
	
	// 타이밍 체크.. 매프레임마다 불림..
	private void FixedUpdate()
	{
		if(mainCam.CheckGameStopAction() == true)		
			return;		
		
		if(m_bTriggerStay)
		{
			// The timer is set to -1 while not holding and to 0 on enter. The first FixedUpdate
			// only pushes it below zero, the next one scores, and after that it scores about every
			// 0.15 s.
			if(m_fCullTimer < 0f)
			{
				mainCam.AddCombo(1);
				mainCam.AddScore();						
				mainCam.PlayBlockSound("1", "1");				
				mainCam.ShowDestroyEffect(transform.position);
				
				m_fCullTimer = m_fStayTimer;
			}
			else
			{			
				m_fCullTimer -= Time.deltaTime;	
			}
		}
		else
		{
			m_fCullTimer = -1f;
		}
		
		// Releasing the lane input ends the hold even while the block is still inside the trigger.
		if(CheckThisColliderDown() == false)
		{
			CollisionEnd();
		}		
	}

	// Fire Plane Collision이 끝나는 경우
	private void OnDisable()
	{
		m_bTriggerStay = false;
	}

	// 트리거에 닿았을때..
	void OnTriggerEnter(Collider hit)
	{
		if(mainCam.CheckGameStopAction() == true)		
			return;					
		
		// 제일 바닥..		
		if(hit.name == "DestroyTime")		
			return;
		
		string szScoreCategory;
				
		float fCurColliderPos_y = -35.33f;
		float fBlockPos_y = hit.transform.position.y;
				
		m_fCullTimer = 0;
		
		// This is the distance from the fixed line. For example, a block at y = -30 gives |-35.33
		// + 30| = 5.33, which is under 14 and so counts as Perfect ("1").
		fCurColliderPos_y = SetPlus(fCurColliderPos_y - fBlockPos_y);
		
		// 첫 히트 체크.		
		if(hit.name == "TargetPlane")
		{			
			hit.name = "TargetPlane_Hit";						
			m_bTriggerStay = true;			
		}
		
		// A block tagged "2" always scores 100 unless it lands beyond 49, which is a Miss.
		if(fCurColliderPos_y < 14)
		{
			szScoreCategory = "1";						
			
			// Perfect...			
			if(hit.tag == "2")
			{
				mainCam.SetScore(100);
			}
			else
			{
				mainCam.SetScore(50);	
			}
		}
		else if(fCurColliderPos_y < 49)
		{
			szScoreCategory = "2";			
			if(hit.tag == "2")
			{
				mainCam.SetScore(100);
			}
			else
			{
				mainCam.SetScore(30);	
			}
		}
		else
		{
			szScoreCategory = "3";			
			mainCam.SetScore(0);
			mainCam.AddCombo(0);
		
			if(GameInfo.g_iGameLevel == 0)
				mainCam.AddtiveLife(-2);
			if(GameInfo.g_iGameLevel == 1)
				mainCam.AddtiveLife(-3);
			if(GameInfo.g_iGameLevel == 2)
				mainCam.AddtiveLife(-5);
			
			// A miss never starts a hold, even for a target plane.
			m_bTriggerStay = false;
		}
		
		mainCam.PlayBlockSound(szScoreCategory, hit.tag);
		
		// 제일 바닥에 도달한 블록.. 안 없애고 그냥 Miss만.. 처리..
		if(hit.tag != "1")
		{
			mainCam.AddScore();
			
			if(szScoreCategory != "3")
			{
				mainCam.AddCombo(1);
			}							
			
			// 여기 Tag가 DestroyTime인 Collider가 이제 제일 바닥..
			hit.transform.tag = "DestroyTime";
			hit.name = "Hit";			
		}
		
		// 이팩트 표현
		if(szScoreCategory == "1")
		{
			mainCam.SetMainTargetWordTex();
			mainCam.g_iPerfect++;
		}
			
		if(szScoreCategory == "2")
		{
			mainCam.SetMainTargetWordTex();
			mainCam.g_iGood++;
		}
				
		if(szScoreCategory == "3")
		{			
			mainCam.g_iMiss++;
		}		
		
		// 이팩트 표현 << Default >>
		if(GameInfo.g_bLowRender)
		{					
			mainCam.SetEnglishPlane(m_iThisIndex, szScoreCategory, hit.tag);
		}
		else
		{			
			mainCam.SetEnglishPlane(m_iThisIndex, szScoreCategory, hit.tag);
		}		
		
		// This is reached only for target planes tagged "1", because every other scored block was
		// renamed "Hit" above.
		if(hit.name == "TargetPlane_Hit")
		{
			mainCam.SetBlockVisibleTime(m_iThisIndex, 0.5f);
			hit.transform.tag = "DestroyTime";			
		}
		else
		{
			mainCam.SetBlockVisibleTime(m_iThisIndex, 0.02f);
		}		
	}
	
	/// <summary>
	/// Returns the absolute value.
	/// </summary>
	private float SetPlus(float fTemp)
	{
		if(fTemp < 0)
		{
			fTemp *= -1;	
		}
		
		return fTemp;	
	}					
}

/*
 * Works as the miss zone below the lanes. A block that arrives without having been renamed by
 * BtCollider costs life, scaled by game level, and breaks the combo. Held target planes are only
 * retagged; every other block is destroyed and the live block count on MainCamera is lowered.
 */
using UnityEngine;

public class BlockChecker : MonoBehaviour 
{
	
	private MainCamera mainCam;
	
	// Use this for initialization
	void Start () 
	{	
		mainCam = GameObject.Find("MainCamera").GetComponent<MainCamera>();	
	}	
	
	// Update is called once per frame
	void Update () 
	{	
		
	}
	
	// 트리거에 닿았을때..
	void OnTriggerEnter(Collider hit)
	{
		if(hit.name == "Hit" || hit.name == "TargetPlane_Hit") // 이미 진입 했을때..
		{			
				
		}
		else
		{			
			// Level 0, 1 and 2 cost 2, 3 and 5 life.
			if(GameInfo.g_iGameLevel == 0)
			mainCam.AddtiveLife(-2);
			if(GameInfo.g_iGameLevel == 1)
				mainCam.AddtiveLife(-3);
			if(GameInfo.g_iGameLevel == 2)
				mainCam.AddtiveLife(-5);
				
			mainCam.AddCombo(0);					
			mainCam.g_iMiss++;
		}
				
		if(hit.name == "TargetPlane_Hit")
		{
			hit.transform.parent.tag = "DestroyTime";
		}
		else
		{
			if(hit.transform.parent != null)
			{
				Destroy(hit.transform.parent.gameObject);
			}
			else
			{
				Destroy(hit.gameObject);
			}
						
			mainCam.m_iCurBlockCount--;
		}
	}
}

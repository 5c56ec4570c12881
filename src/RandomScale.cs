/*
 * Pulses this object's z scale toward a random target whose range grows with the combo. ResetScale
 * picks a new target and a new wait of 1 to 3 seconds. Update eases the scale toward the target
 * each frame and offsets the position along z from where it started.
 */
using UnityEngine;

public class RandomScale : MonoBehaviour {
	
	Vector3 m_vOriPos;
	
	float m_fResetTimer;
	float m_fTargetScale;
	
	MainCamera mainCam;
	// Use this for initialization
	void Start () {
		
		m_vOriPos = transform.position;
		mainCam = GameObject.Find("MainCamera").GetComponent<MainCamera>();
		// The first target is picked after 0.01 s.
		m_fResetTimer = 0.01f;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(m_fResetTimer > 0)
		{
			m_fResetTimer -= Time.deltaTime;
			
			if(m_fResetTimer < 0)
			{
				m_fResetTimer = 0;
				ResetScale();	
			}
		}
		
		
		// The scale closes a share of the remaining gap each frame, proportional to deltaTime. The
		// position offset is the scale step times 2.75, applied to the original position and not
		// accumulated.
		float fDiff = m_fTargetScale - transform.localScale.z;
		
		transform.localScale += new Vector3(0, 0, fDiff * Time.deltaTime);
		transform.position = m_vOriPos + new Vector3(0, 0, fDiff * Time.deltaTime * 0.5f * 5.5f);
		
		
	}
	
	void ResetScale()
	{
		int iCombo = mainCam.g_iCombo;
		
		// The combo is capped at 500, so fScale is at most 1.65. Example: combo 200 gives fScale
		// 0.66 and a target between 0.05 and 0.99.
		if(iCombo > 500) iCombo = 500;
		
		float fScale = 0.33f * iCombo * 0.01f;
		
		if(mainCam.g_iCombo < 100)
		{
			// Below a combo of 100 the target stays between 0.01 and 0.2.
			m_fTargetScale = Random.Range(0.1f, 2.0f) * 0.1f;
		}
		else
		{
			m_fTargetScale = Random.Range(0.5f, fScale * 15.0f) * 0.1f;	
		}
		// The integer Random.Range excludes its upper bound, so the wait is 10 to 30 tenths, that
		// is 1.0 to 3.0 s.
		m_fResetTimer = ((float)Random.Range(10, 31)) * 0.1f;
	}
	
}

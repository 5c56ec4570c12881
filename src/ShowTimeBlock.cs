/*
 * Gives each show-time block a lifetime chosen by its x scale, destroys it when that runs out, and
 * reports to ShowTimeManagement on _ShowTimeBG.
 */
using UnityEngine;
using System;

public class ShowTimeBlock : MonoBehaviour
{
	public float m_fLiveTime;
	ShowTimeManagement scShowTime;	

    void Start()
    {
        scShowTime = GameObject.Find("_ShowTimeBG").GetComponent<ShowTimeManagement>();

        if (transform.localScale.x == 64.0f)
        {
            m_fLiveTime = 0.5f;
        }

        if (transform.localScale.x == 128.0f)
        {
            m_fLiveTime = 0.8f;
        }

        if (transform.localScale.x == 192.0f)
        {
            m_fLiveTime = 1.0f;
        }
    }

    void Update()
    {
        if(m_fLiveTime > 0)
        {
            m_fLiveTime -= Time.deltaTime;
            if(m_fLiveTime <= 0)
            {
                Destroy(gameObject);
                // The block's name must parse as an integer, the index handed to SetResetTimer.
                scShowTime.SetResetTimer(Convert.ToInt32(name), 0.001f);
            }
        }
    }
	
}

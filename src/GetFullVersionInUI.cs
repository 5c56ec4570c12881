/*
 * Shows a pulsing overlay only in lite builds. It removes itself if the stored per-tag flag is "1"
 * or the game is not lite; otherwise it fades the _SubAlpha child's alpha back and forth between 0
 * and 1.
 */
using UnityEngine;

public class GetFullVersionInUI : MonoBehaviour {

	string m_szFullVersionIndex;
	GameObject m_gObjSubAlpha;

	float m_fAlpha;


	void Awake()
	{
		m_szFullVersionIndex = PlayerPrefs.GetString( "FullVersionIndex" + tag.ToString(), "0" );

		if( m_szFullVersionIndex == "1" || GameInfo.g_bLiteVersion == false )
		{
			gameObject.SetActiveRecursively( false );
			return;
		}
		m_gObjSubAlpha = transform.FindChild( "_SubAlpha" ).gameObject;
	} 

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( m_gObjSubAlpha.renderer.material.color.a >= 1.0f )
		{
			m_fAlpha = -0.5f;
		}
		if( m_gObjSubAlpha.renderer.material.color.a <= 0.0f )
		{
			m_fAlpha = 0.5f;
		}
		// At 0.5 per second, each fade from 0 to 1 or back takes about two seconds.
		m_gObjSubAlpha.renderer.material.color += new Color(0f, 0f, 0f, m_fAlpha * Time.deltaTime);
	}
}

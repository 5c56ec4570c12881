/*
 * Fades the attached renderer's alpha, with RGB forced to white, after an initial hold of
 * m_fDefaultShowTime seconds. The fade rate starts at m_fGabAlpha per second and changes by
 * m_fAddSpeed each frame; the fade stops once alpha passes 0 or 1, and can deactivate the object
 * at 0.
 */
using UnityEngine;

public class Alpha : MonoBehaviour
{
	public float   m_fDefaultShowTime;
	public float   m_fStartAlpha;
	public float   m_fEndAlpha;
	public float   m_fGabAlpha;

	public string m_szNextAction;
	public float   m_fAddSpeed;
	
	private bool   m_bStop;
	private bool   m_bNextAction;
	
	void Start()
	{
		renderer.material.color = new Color(1, 1, 1, m_fStartAlpha);
		
		// m_fEndAlpha only picks the direction: fading down flips both the rate and its per-frame
		// change negative.
		if ( m_fStartAlpha > m_fEndAlpha )
		{
			m_fGabAlpha *= -1;
			m_fAddSpeed *= -1;
		}
		
		m_bStop = false;
		m_bNextAction = false;
	}
	void Update()
	{
		if ( m_fDefaultShowTime > 0 )
		{
			m_fDefaultShowTime -= Time.deltaTime;
			return;
		}
		
		if ( m_bStop == true )
			return ;
		
		renderer.material.color += new Color( 0.0f, 0.0f, 0.0f, m_fGabAlpha * Time.deltaTime );
		m_fGabAlpha +=  m_fAddSpeed;
		
		if ( renderer.material.color.a < 0 )
		{
			renderer.material.color = new Color(1, 1, 1, 0);
			m_bStop = true;
		}
		
		if ( renderer.material.color.a > 1 ) 
		{
			renderer.material.color = new Color(1, 1, 1, 1);
			m_bStop = true;
		}
				
		if ( renderer.material.color.a <= 0  && 
				m_szNextAction == "VisibleFalse" && m_bNextAction == false)
		{
			gameObject.active = false;
			m_bNextAction = true;
		}
		
		if ( renderer.material.color.a > 0.95f )
		{
		}
	}
}

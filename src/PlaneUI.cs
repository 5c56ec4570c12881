/*
 * Drives a renderer's texture from this object's tag. Start saves the original tag, then sets the
 * tag to "Nor" and applies the first texture region or texture. Other scripts change the tag, for
 * example to "Down" on press. CheckTag reacts only when the tag differs from the last one seen.
 * For buttons it also turns "Down" back into "Nor" on the frame the mouse is released.
 */
using UnityEngine;

public class PlaneUI : MonoBehaviour {
	public Vector2[]	m_vTexOffset;
	public Vector2[]	m_vTexTiling;
	
	private string		m_szOriTag;
	private bool		m_bUseDefaultTiling;
	
	public Vector2		m_vDefaultTiling = new Vector2(0,0);
	public string		m_szDefaultTexPath;
	public string		m_szDefaultTexName;
	
	public bool			m_bMoveOffsetX;
	public bool			m_bMoveOffsetY;
	
	public bool 		m_bThisIsButton;
	
	public bool			m_bThisBtUseTwoTex;
	
	public Texture BtTexNor;
	public Texture BtTexDown;
	
	private int			m_iTexIndex;
	private bool		m_bReset;
	
	// Use this for initialization
	void Start () {
	
		for(int i = 0; i < m_vTexOffset.Length; ++i)
		{	
			// Each offset is nudged by 0.001 on the chosen axes.
			if(m_bMoveOffsetX) 	m_vTexOffset[i].x += 0.001f;
			if(m_bMoveOffsetY)	m_vTexOffset[i].y += 0.001f;	
		}
		
		m_szOriTag		= tag;
		tag				 = "Nor";
		m_iTexIndex 	 = 0;
		
		// An empty tiling array switches to m_vDefaultTiling for every state.
		if(m_vTexTiling.Length == 0)
			m_bUseDefaultTiling = true;
		
		if(m_bUseDefaultTiling)
			renderer.material.mainTextureScale = m_vDefaultTiling;
		
		if(m_bThisBtUseTwoTex == false)
			renderer.material.mainTextureOffset = m_vTexOffset[m_iTexIndex];
		else
			renderer.material.SetTexture("_MainTex", tag == "Nor" ? BtTexNor : BtTexDown);
	}
	
	// Update is called once per frame
	void Update () {
		
		// m_bReset is true only during the frame of the release, or the first frame after
		// enabling. It is cleared again after CheckTag.
		if(Input.GetMouseButtonUp(0))
			m_bReset = true;
		
		CheckTag();
		
		m_bReset = false;

	}
	
	void CheckTag()
	{
		if(tag == "Down"  && m_bReset && m_bThisIsButton)
		{
			tag = "Nor";
			m_iTexIndex = 0;
		}
		else
		{
			// The tag is unchanged since the last frame, so the material is left as it is.
			if(tag == m_szOriTag) return;

			m_szOriTag	= tag;
		}
		
		// "Down" selects entry 1, and a one-character tag such as "2" selects that entry. After a
		// reset to "Nor" the index is 0.
		if(tag == "Down") 		
			m_iTexIndex = 1;
		if(tag.Length == 1) 		
			m_iTexIndex = System.Convert.ToInt32(tag);
		
		if(m_bThisBtUseTwoTex == false) {
			renderer.material.mainTextureOffset = m_vTexOffset[m_iTexIndex];
			renderer.material.mainTextureScale = m_bUseDefaultTiling ? m_vDefaultTiling : m_vTexTiling[m_iTexIndex];
		}
		else
			renderer.material.SetTexture("_MainTex", tag == "Nor" ? BtTexNor : BtTexDown);
	}
	
	void OnEnable()
	{
		m_bReset = true;
	}
}

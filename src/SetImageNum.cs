/*
 * Points a material at one cell of a digit atlas, using this object's tag as the index into
 * m_SimTex and its name for the cell. Names "S" and "B" select the left and right halves of the
 * texture. A digit name selects a cell in a 5 by 2 grid. Update reapplies the mapping whenever the
 * name changes to another digit.
 */
using UnityEngine;

public class SetImageNum : MonoBehaviour {
	
	public Texture[] m_SimTex;
	int m_iIndex;	
	int m_iTexIndex;
	float m_fOffsetX;
	float m_fOffsetY;
	
	string m_szName;
	
	// Use this for initialization
	void Start () {
		
		
		// A scale of 0.2 by 0.5 shows one cell of a grid five columns wide and two rows high.
		renderer.material.SetTextureScale("_MainTex", new Vector2(0.2f, 0.5f));	
		// The tag must parse as an integer, or Convert.ToInt32 throws.
		m_iTexIndex = System.Convert.ToInt32(tag);
		
		if(name == "S")
		{
			renderer.material.SetTexture("_MainTex", m_SimTex[m_iTexIndex]);
			renderer.material.mainTextureScale = new Vector2(0.5f, 1);
			renderer.material.mainTextureOffset = new Vector2(0, 0); 
		}
		else if(name == "B")
		{
			renderer.material.SetTexture("_MainTex", m_SimTex[m_iTexIndex]);
			renderer.material.mainTextureScale = new Vector2(0.5f, 1);
			renderer.material.mainTextureOffset = new Vector2(0.5f, 0);
		}
		else
		{
			m_iIndex	= System.Convert.ToInt32(name);
		
			// Digits 0 to 4 use the top row and 5 to 9 the bottom row. Example: 7 gives offset
			// (0.4, 0) and 2 gives (0.4, 0.5).
			m_fOffsetX = (m_iIndex % 5) * 0.2f;
			
			if(m_iIndex > 4)
				m_fOffsetY = 0.0f;
			else
				m_fOffsetY = 0.5f;
				
			renderer.material.SetTexture("_MainTex", m_SimTex[m_iTexIndex]);
		
			renderer.material.SetTextureOffset("_MainTex", new Vector2(m_fOffsetX, m_fOffsetY));
			m_szName = name;
		}
		
		
	}
	
	// Update is called once per frame
	void Update () {	
	
		// Runs only when the name changed to a digit, so renaming the object switches the digit it
		// shows.
		if(m_szName != name && name != "S" && name != "B")
		{
		m_iIndex	= System.Convert.ToInt32(name);
		
		m_fOffsetX = (m_iIndex % 5) * 0.2f;
		
		if(m_iIndex > 4)
			m_fOffsetY = 0.0f;
		else
			m_fOffsetY = 0.5f;
			
		renderer.material.SetTexture("_MainTex", m_SimTex[m_iTexIndex]);
	
		renderer.material.SetTextureOffset("_MainTex", new Vector2(m_fOffsetX, m_fOffsetY));
		m_szName = name;
		}
	}
}

/// ---------- Low Render ---------------
/// Tag "Reset"
/// Tag "0"
/// Tag "1"
/// Tag "2"
/// Tag "3"
/// ---------------------------

/// ---------- High Render ---------------
/// Tag "Reset"
/// Tag "0"
/// Tag "SetTex"
/// Tag "1"
/// Tag "2"
/// Tag "3"
/// --------------------------

using UnityEngine;

public class EnglishPlane : MonoBehaviour 
{
	private const int			m_iDefault = 0;
	private const int 			m_iChoice = 1;
	private const int			m_iPerfact = 2;
	private const int			m_iGood = 3;
	private const int			m_iPoor = 4;		
		
	public GameObject 			m_gObjPlane;
	public GameObject 			m_gObjTextMesh;
	public Texture[] 			m_tex;
	
	/// <summary>
	/// Letter pool for high render. It holds one child plane per character, up to m_iMaxPlaneCount.
	/// </summary>
	private GameObject[] 		m_gObjPlaneArray;
	
	private int					m_iMaxPlaneCount;
	
	/// <summary>
	/// The tag and name work as commands written by other objects. Each handled command puts these
	/// original values back, so it runs only once.
	/// </summary>
	private string  			m_szOriTag;
	
	public float 				m_fScale = 1;
	public float 				m_fGab	= 1;	
	public bool 				m_bSub = false;
	public bool 				m_bMove = false; // Root 오브젝트 이동여부..
	/// <summary>
	/// Seconds left to show the result. Below zero the word is hidden.
	/// </summary>
	public float				m_fVisibleTimer = 0;
	
	private string 				m_szOriName;
	
	private Vector2 			m_vTexOffset = new Vector2(0,0);
    private Vector3 			m_vOriPos = new Vector3(0,0,0);	
    private Color				m_vDefaultColor = new Color(1, 1, 1, 1);
	
	private int	 				m_iWordLength = 0;

	private MainCamera 			mainCam;
	
	// low Render option..
	private bool				m_bLowRender = false;
	private GameObject 			m_gObjText;
	private TextMesh			m_TextMesh;
	
	private Material			m_MatTextGood;
	private Material			m_MatTextNor;
	private Material			m_MatTextMiss;
	
	// Use this for initialization
	void Start () 
	{
		m_bLowRender = GameInfo.g_bLowRender;
		
		// The manager always uses the letter planes, whatever the global low-render setting is.
		if(name == "EnglishPlaneManager")
		{
			m_bLowRender = false;	// 매니저는 싫다..				
		}
		
		m_vOriPos = transform.position;					
		m_szOriName = name;
		
		mainCam = GameObject.Find("MainCamera").GetComponent<MainCamera>();						
		m_szOriTag = tag;
		
		m_iMaxPlaneCount = 20;
		
		m_MatTextGood = Resources.Load("_Font/_FontMaterial_Kor Good") as Material;				
		m_MatTextNor = Resources.Load("_Font/_FontMaterial_Kor Nor") as Material;
		m_MatTextMiss = Resources.Load("_Font/_FontMaterial_Kor Miss") as Material;
				
		if(m_bLowRender)
		{		
			// Low Render...			
			m_gObjText = Instantiate(m_gObjTextMesh, transform.position, Quaternion.identity) as GameObject;
			m_gObjText.transform.parent = transform;
			
			m_TextMesh = m_gObjText.GetComponent<TextMesh>();			
			m_gObjText.gameObject.active = false;
			
			return;
		}
		
		// 자식 오브젝트 미리 만들어..
		m_gObjPlaneArray = new GameObject[m_iMaxPlaneCount];	
		for(int i = 0 ; i < m_iMaxPlaneCount ; i++)		
		{
			m_gObjPlaneArray[i] = Instantiate(m_gObjPlane) as GameObject;		
			m_gObjPlaneArray[i].gameObject.active = false;
			
			// The 0.125 × 0.25 scale makes each plane show one cell of an 8 × 4 atlas.
			m_gObjPlaneArray[i].renderer.material.SetTextureScale ("_MainTex", new Vector2(0.125f, 0.25f));
			m_gObjPlaneArray[i].transform.parent = transform;
		}	
		
		// Local Scale 한번만 하자..
		gameObject.transform.localScale = new Vector3(m_fScale, m_fScale, m_fScale);				
	}

	private void UpdateLowRender()
	{
		if(m_bLowRender == false)
			return;

		// visible Timer 갱신..재우기..
		if(m_fVisibleTimer > 0)
		{
			m_fVisibleTimer -= Time.deltaTime;
			
			if(m_fVisibleTimer < 0)
			{					
				m_gObjText.gameObject.active = false;
				m_fVisibleTimer = 0;
			}
			else 
			{
				if(m_bMove)
					gameObject.transform.Translate(Vector3.up * 80 * Time.deltaTime);
			}			
		}
	
		// Reset 처리 
		if(tag == "Reset")
		{
			// 초기에 번뜩...
			m_TextMesh.text = name;
			// 초기화..
			
			tag = m_szOriTag;
			name = m_szOriName;
			// 초기화..
			
			if(m_bSub)
			{
				m_TextMesh.gameObject.active = false;			
			}			
		}
		
		// 0 표현안함..		
		
		// Perfect
		if(tag == "1")
		{
			m_gObjText.gameObject.active = true;			
		
			m_fVisibleTimer = 1;
			tag = m_szOriTag;						
			
			transform.position = m_vOriPos;
			
			m_gObjText.transform.position = transform.position;
			m_gObjText.renderer.material = m_MatTextGood;
		}
		
		// Good
		if(tag == "2")
		{
			m_gObjText.gameObject.active = true;			
			
			m_fVisibleTimer = 1;
			tag = m_szOriTag;
			
			transform.position = m_vOriPos;
			
			m_gObjText.transform.position = transform.position;
			m_gObjText.renderer.material = m_MatTextNor;
		}
		
		// Miss
		if(tag == "3")
		{
			m_gObjText.gameObject.active = true;
			
			m_fVisibleTimer = 1;
			tag = m_szOriTag;
			
			transform.position = m_vOriPos;
			
			m_gObjText.transform.position = transform.position;
			m_gObjText.renderer.material = m_MatTextMiss;
		}
	}

	private void UpdateHighRender()
	{
		if(m_bLowRender == true)
			return;
			
		int i;
		int iId;
		
		// visible Timer 갱신..재우기..
		if(m_fVisibleTimer > 0)
		{
			m_fVisibleTimer -= Time.deltaTime;
			
			
			if(m_fVisibleTimer < 0)
			{					
				for(i = 0 ; i < m_iWordLength ; i++)
				{
					m_gObjPlaneArray[i].gameObject.active = false;
				}
				m_fVisibleTimer = 0;
			}
			else 
			{
				if(m_bMove)
					gameObject.transform.Translate(Vector3.up * 80 * Time.deltaTime);
				
				// Result timers start at 1.5 s, so the word stays opaque for 0.5 s and then loses
				// alpha at 1 per second. Each plane hides once its alpha drops below 0.
				if(m_fVisibleTimer < 1)
				{
					for(i = 0 ; i < m_iWordLength ; i++)
					{
						m_gObjPlaneArray[i].renderer.material.color -= new Color(0, 0, 0, 1 * Time.deltaTime);
						
						if(m_gObjPlaneArray[i].renderer.material.color.a < 0)
						{
							m_gObjPlaneArray[i].gameObject.active = false;
						}
					}
				}
			}			
		}
		
		// Reset 처리 
		if(tag == "Reset" || name != m_szOriName)
		{
			transform.position = m_vOriPos;	
			m_iWordLength = name.Length;
			
			// tag, name 초기화..
			for(i = 0 ; i < m_iMaxPlaneCount ; i++)
			{						
				m_gObjPlaneArray[i].gameObject.active = false;
						
				if(i < m_iWordLength)
				{	
					if(name[i].ToString() != " ")
					{
						// Lowercase letters map to atlas cells by subtracting 97, the code of 'a'.
						// For example, 'k' (107) gives cell 10, so x = (10 % 8) × 0.125 = 0.25 and
						// y = 1 × -0.25 + 0.75 = 0.5.
						iId = System.Convert.ToInt32(name[i]) - 97;
						
						m_vTexOffset.x = (iId % 8) * 0.125f;
						m_vTexOffset.y = (iId / 8) * -0.25f + 0.75f;
					}
					else
					{
						// A space uses the fixed cell at offset (0.5, 0).
						m_vTexOffset.x = 0.5f;
						m_vTexOffset.y = 0.0f;
					}
						
					m_gObjPlaneArray[i].renderer.material.mainTexture = m_tex[0];
					m_gObjPlaneArray[i].renderer.material.mainTextureOffset = m_vTexOffset;
					m_gObjPlaneArray[i].renderer.material.color = m_vDefaultColor;
					// This centers the word: x = step × (i - (length - 1) / 2), where step is
					// m_fGab × m_fScale. For 3 letters with a step of 1 that gives -1, 0 and 1.
					// Setting z = i layers the planes.
					m_gObjPlaneArray[i].transform.position = 
						transform.position + new Vector3((m_fGab * m_fScale * i) - ((m_iWordLength - 1) * 0.5f * m_fGab * m_fScale), 0, i);		
					m_gObjPlaneArray[i].gameObject.active = true;
					
					// Sub planes are laid out but kept hidden until a result tag shows them.
					if(m_bSub)
					{					
						m_gObjPlaneArray[i].gameObject.active = false;
					}						
				}					
			}	
			
			tag = m_szOriTag;
			name = m_szOriName;			
		}
		
		// ChoiceWord를 SearchWord로 바꿔주자..
		if(tag == "SetTex")
		{
			// Letters before MainCamera's m_iCurChoiceIndex switch to the second texture, and the
			// rest keep the first.
			for(i = 0 ; i < m_iWordLength ; i++)
			{						
				if(i < mainCam.m_iCurChoiceIndex)
				{
					m_gObjPlaneArray[i].renderer.material.SetTexture("_MainTex", m_tex[1]);
				}
			}
			tag = m_szOriTag;
		}
		
		// Perfect
		if(tag == "1")
		{
			// Each result swaps the whole word to texture 2, 3 or 4, so m_tex needs at least five
			// entries in high render.
			for(i = 0 ; i < m_iWordLength ; i++)
			{											
				m_gObjPlaneArray[i].renderer.material.mainTexture = m_tex[2];
				m_gObjPlaneArray[i].gameObject.active = true;		
				
				m_fVisibleTimer = 1.5f;		
			}			
			tag = m_szOriTag;
			
			// Puts the word back at its original place after any m_bMove drift and restores full
			// opacity for the new fade.
			ResetWordPlanePos();
		}
		
		// Good
		if(tag == "2")
		{
			for(i = 0 ; i < m_iWordLength ; i++)
			{											
				m_gObjPlaneArray[i].renderer.material.mainTexture = m_tex[3];
				m_gObjPlaneArray[i].gameObject.active = true;		
				
				m_fVisibleTimer = 1.5f;		
			}
			tag = m_szOriTag;
			
			ResetWordPlanePos();
		}
		
		// Miss
		if(tag == "3")
		{
			for(i = 0 ; i < m_iWordLength ; i++)
			{				
				m_gObjPlaneArray[i].renderer.material.mainTexture = m_tex[4];
				m_gObjPlaneArray[i].gameObject.active = true;
				
				m_fVisibleTimer = 1.5f;		
			}
			tag = m_szOriTag;
			
			ResetWordPlanePos();
		}
	}		

	/// Update is called once per frame
	void Update () 
	{
		// Both are called every frame, but each returns at once unless its mode matches, so only
		// one does anything.
		UpdateLowRender();
		UpdateHighRender();
	}
	
	private void ResetWordPlanePos()
	{
		int i;
		transform.position = m_vOriPos;
		
		for(i = 0 ; i < m_iWordLength ; i++)
		{
			// Uses the same centering as the rebuild, but with z = 0.
			m_gObjPlaneArray[i].transform.position = transform.position + 
				new Vector3((m_fGab * m_fScale * i) - ((m_iWordLength - 1) * 0.5f * m_fGab * m_fScale), 0, 0);		
				
			m_gObjPlaneArray[i].renderer.material.color = m_vDefaultColor;
		}
			
	}
}

/*
 * Shows an integer counter as a row of digit objects parented under this object. Start spawns ten
 * digit objects from the prefab, finds the MainCamera component and can attach a background
 * object. Each frame CheckTargetValueIsUpdate reads the counter chosen by m_iInfoIndex. When the
 * value changes, its decimal text is written into this object's own name, one digit object per
 * character is shown and renamed to that character, and Alignment places them. Optional effects
 * grow the scale, drift the object and hide its children after m_fViewTime seconds.
 */
using UnityEngine;

public class ImgNumManagement : MonoBehaviour {
	public Vector3		 m_vInfoGab = new Vector3(0,0,0);
	public string	 m_szInfoNameBG;
	public GameObject m_ImageNumberPrefab;
	
	/// <summary>
	/// Ten slots are created in Start; digit i of the current value is drawn by slot i.
	/// </summary>
	private GameObject[]	 m_ImgNumPlane = new GameObject[10];
	
	private GameObject m_InfoPrefabBG;
	
	public int 	 m_iAlignment;
	public float 	 m_fScale;
	public float 	 m_fGab;
	
	public int 		 m_iInfoIndex;
	
	public bool		 m_bUseScaleTransform;
	private Vector3  m_vScaleTransValue;
	
	public bool		 m_bUseActivefalse;
	public bool 	 m_bUseInfoBg;
	
	public float	 m_fViewTime;
	private float	 m_fCurViewTime;
	
	
	/// <summary>
	/// Last value drawn; set to -1 in OnEnable so the first check after enabling normally counts as
	/// a change and draws the value.
	/// </summary>
	private int		 m_iTargetValue;
	private Vector3  m_vDropDir;
	private float	 m_fMovePower;
	private float	 m_fMovePowerMinus;
	
	public float	 m_fInitScale;
	public float	 m_fInitGab;
	
	/// <summary>
	/// Zeroed in OnEnable; while it is nonzero CheckTargetValueIsUpdate returns false and the
	/// display stops following the counter.
	/// </summary>
	private float 	 m_fFixedValue;
	
	public void SetPrivateValue(int iAlign, float fScale, float fGab, int iFixedValue)
	{
	}
	
	private MainCamera mainCam;

	void OnEnable()
	{
		m_fFixedValue = 0.0f;
		// The Init values override scale and gap only when set to something other than zero, so
		// zero means keep the current value.
		if(m_fInitScale != 0.0f)
			m_fScale = m_fInitScale;
		if(m_fInitGab != 0.0f)
			m_fGab	  = m_fInitGab;
		m_vScaleTransValue = new Vector3(5.0f, 5.0f, 5.0f);
		m_fMovePower	= 2.0f;
		
		m_iTargetValue	= -1;
		
		m_fMovePowerMinus = 8.0f;
		m_fCurViewTime	  = m_fViewTime;
		
		m_vDropDir	= new Vector3(0, 0.01f, 0);
		
		m_vDropDir.Normalize();
		
		for(int i = 0; i < 10; ++i)
			if(m_ImgNumPlane[i] != null)
				m_ImgNumPlane[i].transform.localScale = new Vector3(9.0f * m_fScale, 9.0f * m_fScale, 1.0f);
			
	}

	// Use this for initialization
	void Start () {
	
		for(int i = 0; i < 10; ++i)
		{
			m_ImgNumPlane[i] = Instantiate(m_ImageNumberPrefab, new Vector3(0.0f, 1000.0f, 0.0f), Quaternion.Euler(0, 180, 0)) as GameObject;
				
			m_ImgNumPlane[i].name = i.ToString();
			m_ImgNumPlane[i].tag = tag;
			m_ImgNumPlane[i].gameObject.layer =	gameObject.layer;
			m_ImgNumPlane[i].transform.localScale = new Vector3(9.0f * m_fScale, 9.0f * m_fScale, 1.0f);
			m_ImgNumPlane[i].transform.parent = this.transform;
		}
		
		mainCam = GameObject.Find("MainCamera").GetComponent<MainCamera>();
		if(m_szInfoNameBG.Length != 0 && m_bUseInfoBg)
		{
			m_InfoPrefabBG = GameObject.Find(m_szInfoNameBG);
			m_InfoPrefabBG.transform.position = transform.position + m_vInfoGab;
			m_InfoPrefabBG.transform.parent = transform;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		if(m_bUseScaleTransform)
		{
			// Growth velocity starts at 5 per second and loses 25 per second each second. It stops
			// growing after 0.2 s and then shrinks down to the 1.5 floor. At 60 fps fDown is about
			// 0.42 per frame.
			float fDown = 25.0f * Time.deltaTime;
			
			transform.localScale += m_vScaleTransValue * Time.deltaTime;
			
			if(transform.localScale.x < 1.5f)
				transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
			
			m_vScaleTransValue -= new Vector3(fDown, fDown, fDown);
		}
		
		if(m_bUseActivefalse)
			if(m_fCurViewTime > 0.0f)
			{
				m_fCurViewTime -= Time.deltaTime;
							
				// Moves up in local space, since the direction normalises to (0,1,0). Speed starts
				// at 2 and falls by 0.8 per second, so after 2.5 s the motion reverses.
				transform.Translate(m_vDropDir * Time.deltaTime * m_fMovePower);
				m_fMovePower -= Time.deltaTime * m_fMovePowerMinus * 0.1f;
				
				// Hiding resets the pop and drift so the next value update starts the animation
				// fresh. Only what is under this object hides, so Update still sees a new value.
				if(m_fCurViewTime < 0.0f)
				{
					foreach(Transform child in transform)
						child.gameObject.SetActiveRecursively(false);
					m_vScaleTransValue = new Vector3(5.0f, 5.0f, 5.0f);
					m_fMovePower	= 2.0f;
				}
			}
		
		if(CheckTargetValueIsUpdate())
		{
			// A new value restarts the view timer and reactivates this object and everything under
			// it.
			m_fCurViewTime = m_fViewTime;
			
			gameObject.SetActiveRecursively(true);
			
			// Example: value 305 sets name to "305". Slots 0 to 2 are shown and named "3", "0" and
			// "5". Slots 3 to 9 are hidden.
			for(int i = 0; i < 10; ++i)
				if(i >= name.Length)
				{
					m_ImgNumPlane[i].gameObject.active = false;
				}
				else
				{
					m_ImgNumPlane[i].gameObject.active = true;
					m_ImgNumPlane[i].name = name[i].ToString();		
				}
			
			Alignment();
		}
	}
	
	/// <summary>
	/// Destroys each non-null object in the array and leaves the array entries in place.
	/// </summary>
	void ClearBuffer(GameObject[] gObj)
	{
		for(int i = 0; i < gObj.Length; ++i)
		{
			if(gObj[i])
				Destroy(gObj[i].gameObject);
		}
	}
	
	void Alignment()
	{
		// Digit i sits at x + i * scale * gap. Alignment 2 centres the row and 3 ends it at this
		// object's x; any other value starts the row there. Example: three digits, scale 1, gap 10
		// give offsets 0, 10, 20. With 2 they become -10, 0, 10, and with 3 they become -20, -10,
		// 0.
		int iLength = name.Length;
		
		for(int i = 0; i < iLength; ++i)
		{
			m_ImgNumPlane[i].transform.position = new Vector3(transform.position.x + i * m_fScale *  m_fGab,
													    transform.position.y,
														transform.position.z);
			if(m_iAlignment == 2)
				m_ImgNumPlane[i].transform.position -= new Vector3((iLength - 1) * m_fScale * m_fGab / 2, 0, 0);
			if(m_iAlignment == 3)
				m_ImgNumPlane[i].transform.position -= new Vector3((iLength - 1) * m_fScale * m_fGab, 0, 0);
		}
	}
	
	bool CheckTargetValueIsUpdate()
	{
		if(m_fFixedValue != 0)
			return false;
		
		int iCnt = 0;
		
		// Indices 0 to 12 pick a counter; any other index leaves 0. Case 11 shows the ranking only
		// when a ranked high score exists.
		switch(m_iInfoIndex)
		{
		case 0: iCnt = mainCam.g_iScore; 	break;
		case 1: iCnt = mainCam.g_iLife; 	break;
		case 2: iCnt = mainCam.g_iCombo; 	break;
		case 3: iCnt = mainCam.g_iMaxCombo; break;
		case 4: iCnt = mainCam.g_iPerfect; 	break;
		case 5: iCnt = mainCam.g_iGood; 	break;
		case 6: iCnt = mainCam.g_iMiss; 	break;	
		case 7: iCnt = mainCam.g_iHighScore;break;
		case 8: iCnt = mainCam.g_iTotalScore;break;
		case 9: iCnt = GameInfo.g_xUserInfo.GetCoin();break;
		case 10: iCnt = GameInfo.g_iRankMyHighScore;break;
		case 11: 
			if(GameInfo.g_iRankMyHighScore != 0)
				iCnt =  GameInfo.g_iMyRanking;
			else
				iCnt = 0;
			break;
		case 12: iCnt = mainCam.g_iShowTimeScore; break;
		}
		
		if(iCnt != m_iTargetValue)
		{
			m_iTargetValue	= iCnt;
			// The value's text is stored in this object's name, which Update and Alignment read
			// for the digit count and characters.
			name = m_iTargetValue.ToString();
			return true;
		}
		
		return false;
	}
}

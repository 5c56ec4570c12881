/*
 * A floating number drawn from this object's name, one prefab instance per character. Start spawns
 * and centres the digits. Update lifts the object 80 units per second. After 0.5 s Update fades
 * the digits' alpha and destroys the whole object once a digit's alpha drops below zero.
 */
using UnityEngine;

public class PrivateNumManager : MonoBehaviour {
	
	public GameObject m_ImageNumberPrefab;
	GameObject[] m_gObjNumPlane;
	float m_fScale;
	float m_fGab;
	
	float m_fVisibleTime;
	float m_fSpeed;
	// Use this for initialization
	void Start () {
		
		m_fScale		= 80.0f;
		m_fGab			= 40.0f;
		m_fVisibleTime	= 0.5f;
		m_fSpeed		= 80.0f;
		
		// One plane is created for each character of the name.
		m_gObjNumPlane	= new GameObject[name.Length];	
		
		for(int i = 0; i < name.Length; ++i)
		{
			// Digits are laid out left to right, 40 units apart.
			m_gObjNumPlane[i] = Instantiate(m_ImageNumberPrefab, transform.position + new Vector3(m_fGab * i, 0, 0), Quaternion.Euler(0, 180, 0)) as GameObject;
				
			m_gObjNumPlane[i].name = 				name[i].ToString();
			m_gObjNumPlane[i].tag = 				tag;
			m_gObjNumPlane[i].gameObject.layer =	gameObject.layer;
			m_gObjNumPlane[i].transform.localScale = new Vector3(9.0f * m_fScale, 9.0f * m_fScale, 1.0f);
			m_gObjNumPlane[i].transform.parent = this.transform;
			m_gObjNumPlane[i].renderer.material.shader = Shader.Find("Unlight Transparent");
		}
		
		for(int i = 0; i < name.Length; ++i)
		{
			// Shifts the row left by half its span and 100 units along -z. Example: three digits
			// at 0, 40, 80 move to -40, 0, 40.
			m_gObjNumPlane[i].transform.position +=  new Vector3(m_fGab * (name.Length - 1) * -0.5f, 0, -100);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		transform.Translate(Vector3.up * m_fSpeed * Time.deltaTime);
		
		if(m_fVisibleTime > 0.0f)
		{
			m_fVisibleTime -= Time.deltaTime;
		}
		else // Disappear
		{
			for(int i = 0; i < name.Length; ++i)
			{
				// Alpha drops by 2 per second, so a digit starting at alpha 1 is gone in about 0.5
				// s.
				m_gObjNumPlane[i].renderer.material.color -= new Color(0, 0, 0, 1 * Time.deltaTime * 2);
				
				// Destroying this object also removes the digit planes parented under it.
				if(m_gObjNumPlane[i].renderer.material.color.a < 0)
					Destroy(gameObject);
			}
			
		}
			
	}
}

/*
 * Controls one block in the word-set list. Its GameObject name carries its data as comma-separated
 * fields, and its tag carries its state. Start parses the name, fills the title, theme and price
 * text meshes, and one frame later applies the state. After that, whenever other code changes the
 * tag, Update passes the new number to SetStatus. SetStatus moves the texture offset, swaps the
 * buy and select buttons and, for state 2, records this block as the chosen set.
 */
using UnityEngine;
using System.Collections;

public class WordSetBlock : MonoBehaviour {
		
	private int m_iThisIndex;//WordSetBlock Index
	private int m_iStageBuy ;
	private string m_szStageTitle;
	private string m_szStageTheme;
	private int m_iStagePrice;
	
	private int m_iCurStatus ;
	private string m_szOriTag;
	void Awake () {
		// Baseline for the tag comparison in Update.
		m_szOriTag = tag;
	}
	IEnumerator Start () {
		SetInfo();
		transform.FindChild("Title").GetComponent<TextMesh>().text = 
			m_szStageTitle;
		transform.FindChild("TitleSub").GetComponent<TextMesh>().text = 
			m_szStageTheme;
		transform.FindChild("Coin").GetComponent<TextMesh>().text = 
			m_iStagePrice.ToString();
		// The state is applied only after one frame has passed.
		yield return 1;
		SetStatus(m_iStageBuy);
	}
	
	void Update () {
		
		//tag값 변경되면 상태 바꿔줌.
		if(tag!=m_szOriTag)
		{
			// The tag must be numeric text, or Convert.ToInt32 throws.
			SetStatus(System.Convert.ToInt32(tag));
			m_szOriTag = tag;
		}
	}
	
	/// <summary>
	/// 0 shows the buy button, 1 a selectable block and 2 the chosen block; each state shows a
	/// texture row a quarter of the texture lower (offsets 0, 0.25 and 0.5). Any other value only
	/// rewrites the tag.
	/// </summary>
	void SetStatus(int iFlag)
	{
		m_iCurStatus = iFlag;
		if(m_iCurStatus==0)
		{
			renderer.material.mainTextureOffset=new Vector2(0,0);
			transform.FindChild("_BtBuy").gameObject.active = true;
			transform.FindChild("_BtSelect").gameObject.active=false;
		}
		//select
		else if(m_iCurStatus==1)
		{
			renderer.material.mainTextureOffset=new Vector2(0,0.25f);
			transform.FindChild("_BtBuy").gameObject.active = false;
			transform.FindChild("_BtSelect").gameObject.active = true;
			transform.FindChild("_BtSelect").tag="0";
			transform.FindChild("Coin").GetComponent<TextMesh>().text = string.Empty;
			
		}
		//selecting
		else if(m_iCurStatus==2)
		{
			renderer.material.mainTextureOffset=new Vector2(0,0.5f);
			transform.FindChild("_BtBuy").gameObject.active = false;
			transform.FindChild("_BtSelect").gameObject.active = true;
			transform.FindChild("_BtSelect").tag="1";
			transform.FindChild("Coin").GetComponent<TextMesh>().text = string.Empty;
			// The index is saved in PlayerPrefs and in GameInfo.
			PlayerPrefs.SetInt("WordSetIndex",m_iThisIndex);
			GameInfo.g_iWordIndex = m_iThisIndex;
		}
		tag = iFlag.ToString();
	}
	
	/// <summary>
	/// Reads as many fields as there are commas, each cut up to its comma. E.g. the name
	/// "0,1,Words,Daily,100,a,b,c,/" gives index 0, state 1, title "Words", theme "Daily" and price
	/// 100; fields after the fifth are ignored.
	/// </summary>
	void SetInfo()
	{
		int i;
		int n = 0;
		int iHead=0;
		int iTail=0;
		
		string szInfo = name;
		
		for( i = 0 ; i < szInfo.Length ; i++)
		{
			if(szInfo[i].ToString()==",")
			{
				n += 1;
			}
		}
		
		for( i = 0 ; i < n ; i++)
		{
			iTail = szInfo.IndexOf(",",iTail);
			if(i==0)
			{
				m_iThisIndex = System.Convert.ToInt32(szInfo.Substring(iHead,iTail -iHead));
			}
			
			if(i==1)
			{
				m_iStageBuy = System.Convert.ToInt32(szInfo.Substring(iHead,iTail -iHead));
			}
			if(i==2)
			{
				m_szStageTitle = szInfo.Substring(iHead,iTail -iHead);
			}
			if(i==3)
			{
				m_szStageTheme = szInfo.Substring(iHead,iTail -iHead);
			}
			if(i==4)
			{
				m_iStagePrice = System.Convert.ToInt32(szInfo.Substring(iHead,iTail -iHead));
			}
			// Steps past the comma so the next search and field start after it.
			iTail += 1;
			iHead = iTail;
		}
		
	}
}

/*
 * Shows a stage's title, theme and price, all parsed from the object's own comma-separated name.
 */
using UnityEngine;

public class StageB : MonoBehaviour
{
	string
		m_szStageTitle,
		m_szStageTheme;
	int
		m_iStagePrice;

	void Start ()
	{
		SetInfo ();
		transform.FindChild ("Title").GetComponent<TextMesh>().text = m_szStageTitle;
		transform.FindChild ("TitleSub").GetComponent<TextMesh>().text = m_szStageTheme;
		transform.FindChild ("Coin").GetComponent<TextMesh>().text = m_iStagePrice.ToString ();
	}

	void Update ()
	{
	
	}

	void SetInfo ()
	{
		int
			i,
			iKeyWordCount = 0,
			iPivot = 0,
			iPivot0 = 0;
		string
			szContents;
		szContents = this.name;

		for (i=0 ; i<szContents.Length ; i++)
		{
			if (szContents[i].ToString () == ",")
			{
				iKeyWordCount++;
			}
		}
		
		// Only text followed by a comma is read: fields 2, 3 and 4 give title, theme and price.
		// For example, "0,1,Title,Theme,30," gives price 30. A non-numeric price throws in
		// Convert.ToInt32.
		for (i=0 ; i<iKeyWordCount ; i++)
		{
			iPivot = szContents.IndexOf (",", iPivot);
			if (i == 2)
			{
				m_szStageTitle = szContents.Substring (iPivot0, (iPivot - iPivot0));
			}
			if (i == 3)
			{
				m_szStageTheme = szContents.Substring (iPivot0, (iPivot - iPivot0));
			}
			if (i == 4)
			{
				m_iStagePrice = System.Convert.ToInt32 (szContents.Substring (iPivot0, (iPivot - iPivot0)));
			}
			iPivot++;
			iPivot0 = iPivot;
		}
	}
}

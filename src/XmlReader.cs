/*
 * A small sequential tag scanner over a string. SetXmlfile stores the text and rewinds the
 * position. Each Read finds the next tag and records its name and whether it opens or closes. For
 * an opening tag it also records the trimmed text up to the next tag. Read returns false when no
 * further complete tag remains, and the getters return the results of the last successful Read.
 */
using UnityEngine;

public class XmlReader : MonoBehaviour {
	
	private int 	m_iIndex;
	private string 	m_szTagName;
	private bool 	m_bIsOpeningTag;
	
	private string 	m_xmlString = string.Empty;
	private string 	m_szContent = string.Empty;
	
	public bool GetIsOpeningTag() {
		return m_bIsOpeningTag;
	}
	
	public string GetTagName() {
		return m_szTagName;
	}
	
	public string GetContentName() {
		return m_szContent;
	}
	
	void Start () {
	}
	
	void Update () {
	}
	
	public void SetXmlfile(string szStr) {
		m_xmlString = szStr;
		m_iIndex = 0;
	}
		
	public bool Read () {
		int idx = 0;
			
		m_iIndex = m_xmlString.IndexOf("<", m_iIndex);
		
		if(m_iIndex == -1)
			return false;
		
		++m_iIndex;
		
		idx = m_xmlString.IndexOf(">", m_iIndex);
		
		if (idx == -1)
			return false;
		
		// Everything between the angle brackets becomes the tag name, including any attributes.
		m_szTagName = m_xmlString.Substring(m_iIndex, idx - m_iIndex);
		
		// The position is left on '>', so the next search starts after this tag.
		m_iIndex = idx;
		
		// Closing tags lose their slash, and the content from the previous opening tag is kept.
		if (m_szTagName.StartsWith("/")) {
			m_bIsOpeningTag = false;
			m_szTagName = m_szTagName.Remove(0, 1);
		}
		else {
			m_bIsOpeningTag = true;
		}
		
		if(m_bIsOpeningTag)
		{
			// If no "<" follows an opening tag, the content runs to the end of the string.
			int localIndex = m_xmlString.IndexOf("<", m_iIndex);
			if (localIndex == -1)
				localIndex = m_xmlString.Length;
			
			// Example: for "<a> hi </a>", the first Read gives tag "a" with content "hi", and the
			// second gives the closing tag "a".
			m_szContent= m_xmlString.Substring(m_iIndex + 1, localIndex - m_iIndex - 1);
			m_szContent = m_szContent.Trim();
		}
		return true;
	}
}

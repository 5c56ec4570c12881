/*
 * Boots the web login scene. Awake wipes saved preferences except the login, language and volume
 * settings, and resets the server client. Start fills or clears the account globals and asks the
 * host page for an account. Update activates the ServerClient object once all four connection
 * values are non-empty, or at once on mobile, and the four string receivers at the end only store
 * values in GameInfo.
 */
using UnityEngine;

public class WebContent : MonoBehaviour
{
	public ServerClient m_scProc;

	void Awake()
	{
		DeleteAllPlayerPref();
		GameInfo.InitDefaultValue("_WebLogin");
		m_scProc.ResetServerText();
		
		// Keeps the game running while the browser page is not focused.
		if ( Application.isWebPlayer == true )
			Application.runInBackground = true;
	}
	
	void Start()
	{	
		if ( Application.isEditor == true )
		{
			GameInfo.g_szUserId = "testuser";
			GameInfo.g_szUserKey = "YOUR_USER_KEY";
			GameInfo.g_szServerIp = "203.0.113.10";
			GameInfo.g_szPortNumber = "30600";
		}
		
		/////////////////////////////////
		// Web 배포시 활성화 시킴.
		if ( Application.isWebPlayer == true )
		{
			GameInfo.g_szUserId = string.Empty;
			GameInfo.g_szUserKey = string.Empty ;
			GameInfo.g_szServerIp = string.Empty;
			GameInfo.g_szPortNumber = string.Empty;
		}
		
		
		// The string receivers below fill the account globals, and Update does not activate the
		// client until all four are non-empty.
		Application.ExternalCall("SetAccount", new object[] { });
	}

	void Update ()
	{
		if ( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
			m_scProc.gameObject.active = true;
			
		if( GameInfo.g_szUserId != string.Empty 	 &&
			GameInfo.g_szUserKey != string.Empty	 &&
			GameInfo.g_szServerIp != string.Empty &&
			GameInfo.g_szPortNumber != string.Empty )
        {
        		m_scProc.gameObject.active = true;
        }
	}
	
	private void DeleteAllPlayerPref()
	{
        // Mobile and editor builds keep every preference.
        if ( Application.platform == RuntimePlatform.Android || 
        	Application.platform == RuntimePlatform.IPhonePlayer || 
        	Application.isEditor == true )
        	return ;
        	
        int iLanguageIdx = PlayerPrefs.GetInt("LanguageIndex", (int)GameInfo.WORD_INDEX.INDEX_KR);
        int iSavePw;
        float fVolMusic, fVolEffect, fVolVoice;
		fVolMusic = PlayerPrefs.GetFloat( "VolumeMusic" ,1.0f );
		fVolEffect = PlayerPrefs.GetFloat( "VolumeEffect" , 1.0f );
		fVolVoice = PlayerPrefs.GetFloat( "VolumeVoice" , 1.0f );
		
		// ID / Password 세이브..
		iSavePw = PlayerPrefs.GetInt("BLMemberSavePw");
		string szID = PlayerPrefs.GetString("BLMemberUserID");
		string szPassword = PlayerPrefs.GetString("BLMemberPassword");
		
        // Values are read before DeleteAll and written back after it, so only these seven keys
        // survive; a missing BLMemberSavePw reads as 0.
        PlayerPrefs.DeleteAll();
        
        PlayerPrefs.SetInt("BLMemberSavePw", iSavePw);
		PlayerPrefs.SetString("BLMemberUserID", szID);
		PlayerPrefs.SetString("BLMemberPassword", szPassword);     
		
		PlayerPrefs.SetInt("LanguageIndex", iLanguageIdx);
		PlayerPrefs.SetFloat("VolumeMusic", fVolMusic );
		PlayerPrefs.SetFloat("VolumeEffect", fVolEffect );
		PlayerPrefs.SetFloat("VolumeVoice", fVolVoice );
	}
	
	/////////////////////////////////////
	// Request Info
	void SetGameServer(string serverIp)
	{
		GameInfo.g_szServerIp = serverIp;
	}	
	
	void SetGameServerPort(string portNumber)
	{
		GameInfo.g_szPortNumber = portNumber;
	}	
	
	void SetWebUserID(string userid)
	{
		GameInfo.g_szUserId = userid;
	}	
	
	void SetWebPasskey(string passkey)
	{
		GameInfo.g_szUserKey = passkey;
	}
}

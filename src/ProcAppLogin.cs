/*
 * Runs the login screen and hands off to the game. Start restores the language choice and any
 * remembered account, OnGUI draws the form and navigates to ProcAppJoin or ProcAppFindId, and
 * OnLogin posts the credentials. On a success reply, OnLogin saves the account, copies the session
 * details into GameInfo and loads the "_WebLogin" scene; other replies show a message. A
 * remembered login keeps only a password hash. LoadAccount puts that hash straight into the
 * password field, and OnLogin recognises it so it is not hashed twice.
 */
using System;
using System.Collections;
using UnityEngine;

public class ProcAppLogin : ProcAppBase
{	
	/// <summary>
	/// PlayerPrefs keys written by SaveAccount and read by LoadAccount; changing them loses
	/// previously saved accounts.
	/// </summary>
	const string keySavePw = "BLMemberSavePw";
	const string keyUserID = "BLMemberUserID";
	const string keyPassword = "BLMemberPassword";
	
	Rect[] rectLoginTitle = new Rect[] {new Rect(17, 10, 300, 24), new Rect(17, 10, 280, 24)};
	Rect[] rectLogin = new Rect[] {new Rect(345, 60, 80, 58), new Rect(225, 90, 80, 58)};
	Rect[] rectInputUserID = new Rect[] {new Rect(190, 60, 140, 24), new Rect(100, 90, 120, 24)};
	Rect[] rectInputPassword = new Rect[] {new Rect(190, 94, 140, 24), new Rect(100, 124, 120, 24)};
	Rect[] rectUserID = new Rect[] {new Rect(90, 60, 80, 24), new Rect(20, 90, 80, 24)};
	Rect[] rectPassword = new Rect[] {new Rect(90, 94, 80, 24), new Rect(20, 124, 80, 24)};
	Rect[] rectSavePw = new Rect[] {new Rect(215, 124, 140, 24), new Rect(125, 154, 120, 24)};
	Rect[] rectInputSavePw = new Rect[] {new Rect(190, 124, 23, 23), new Rect(100, 154, 23, 23)};
	Rect[] rectJoin = new Rect[] {new Rect(45, 155, 150, 50), new Rect(20, 190, 120, 50)};
	Rect[] rectFindID = new Rect[] {new Rect(205, 155, 160, 24), new Rect(145, 190, 160, 24) };
	Rect[] rectFindPass = new Rect[] {new Rect(205, 181, 160, 24), new Rect(145, 216, 160, 24) };
	Rect[] rectQuit = new Rect[] {new Rect(375, 155, 60, 50), new Rect(145, 250, 160, 24)};
	Rect[] rectBanner = new Rect[] {new Rect(10, 230, 460, 80), new Rect(20, 340, 280, 120)};

	string[] stLoginTitle = new string[] { "배틀러닝 통합 로그인", "Login for Battle Learning" };
	string[] stLogin = new string[] { "로그인", "Login" };
	string[] stLoginID = new string[] { "아이디", "ID" };
	string[] stPassword = new string[] { "비밀번호", "PW" };
	string[] stSavePw = new string[] { "비밀번호 저장", "Remember PW" };
	string[] stJoin = new string[] { "회원가입", "Sign Up" };
	string[] stFindID = new string[] { "아이디 찾기", "Forgot your ID?" };
	string[] stFindPass = new string[] { "비밀번호 찾기", "Forgot your PW?" };
	string[] stQuit = new string[] { "종료", "Quit" };
	
	string[] stMsgNotUserId = new string[] { "아이디가 없습니다.", "ID does not exist." };
	string[] stMsgNotPassword = new string[] { "비밀번호가 틀립니다.", "PW Incorrect." };
	string[] stMsgEmptyId = new string[] { "아이디를 입력하세요.", "Enter your ID."};
	string[] stMsgEmptyPw = new string[] { "비밀번호를 입력하세요.", "Enter your PW." };
	string[] stMsgUnknownError = new string[] { "로그인할  수 없습니다.", "Login failed." };
	string[] stMsgFindPw = new string[] { "비밀번호 찾기는 www.memberportal.example 에서 이용해주세요.", "Retrieve your PW at www.memberportal.example"};
	string[] stMsgWait = new string[] { "로그인 중입니다.\n잠시 기다려주세요.", "Waiting to log in" };
		
	Rect[] rectLangSelectKor = new Rect[] {new Rect(220, 13, 65, 23), new Rect(10, 42, 65, 23)};
	Rect[] rectLangSelectEng = new Rect[] {new Rect(290, 13, 70, 23), new Rect(80, 42, 70, 23)};
	string[] stLangSelect = new string[] { "한국어", "English" };
	
	public bool savePw;
	
	public string userid = string.Empty;
	public string password = string.Empty;
	// The hash that the last login sent, which Remember PW keeps in place of the password; a loaded
	// one stands in the password field and is sent as it is.
	string passwordHash = string.Empty;
	
	public ProcAppJoin appJoin;
	public ProcAppFindId appFindId;
	
	bool waitForLogin = false;
	
	GUIStyle styleLabelItemName;
	
	void Start()
	{
		SetScreenScale();
		
		// Reads the same key that the language buttons write, and defaults to English on first
		// run.
		langMode = PlayerPrefs.GetInt("LanguageIndex", langEng);
		
		waitForLogin = false;
		
		styleLabelItemName = skin.GetStyle(stLabelItemName);
		
		// Runs before the first OnGUI, so the fields already hold the saved ID and hash.
		LoadAccount();
		Open();
	}
	
	public void Open()
	{
		gameObject.active = true;
		waitForLogin = false;
		
		LoadBannerTexture();
	}
	
	private void OnGUI()
	{
		GUI.skin = skin;
		GUI.matrix = screenScale;
		
		DrawMessage();
		
		GUI.DrawTexture(rectScreen, backGround);
		
		GUI.Label(rectLoginTitle[screenMode], stLoginTitle[langMode]);
		
		if(GUI.Button(rectLogin[screenMode], stLogin[langMode]))
		{
			StartCoroutine(OnLogin());
		}		
		if(GUI.Button(rectJoin[screenMode], stJoin[langMode]))
		{
			// Only activates the join screen, without calling appJoin.Open. The return skips
			// drawing the rest of this form for the frame.
			gameObject.active = false;
			appJoin.gameObject.active = true;
			return;
		}	
				
		savePw = GUI.Toggle(rectInputSavePw[screenMode], savePw, string.Empty);
		
		GUI.Label(rectSavePw[screenMode], stSavePw[langMode], styleLabelItemName);
		GUI.Label(rectUserID[screenMode], stLoginID[langMode], styleLabelItemName);
		GUI.Label(rectPassword[screenMode], stPassword[langMode], styleLabelItemName);
		
		userid = GUI.TextField(rectInputUserID[screenMode], userid);
		password = GUI.PasswordField(rectInputPassword[screenMode], password, '*');
		
		if(GUI.Button(rectFindID[screenMode], stFindID[langMode]))
		{
			gameObject.active = false;
			appFindId.gameObject.active = true;
			appFindId.Open();
			return;
		}
		if(GUI.Button(rectFindPass[screenMode], stFindPass[langMode]))
		{
			ShowMessage(stMsgFindPw[langMode], 0);
			return;
		}
		// There is no Quit button on iPhone builds.
		if(Application.platform != RuntimePlatform.IPhonePlayer)
		{
			if(GUI.Button(rectQuit[screenMode], stQuit[langMode]))
			{
				Application.Quit();
				return;
			}
		}	
		
		if (bannerTexture != null)
		{
			GUI.DrawTexture(rectBanner[screenMode], bannerTexture);
		}	
		
		if(GUI.Button(rectLangSelectKor[screenMode], stLangSelect[0]))
		{
			langMode = langKor;
			PlayerPrefs.SetInt("LanguageIndex", langMode);
		}
		if(GUI.Button(rectLangSelectEng[screenMode], stLangSelect[1]))
		{
			langMode = langEng;
			PlayerPrefs.SetInt("LanguageIndex", langMode);
		}
	}
	
	IEnumerator OnLogin()
	{
		if(waitForLogin)
		{
			yield break;
		}
		waitForLogin = true;
		
		ShowMessage(stMsgWait[langMode], 0, false);
		
		string url = appBaseUrl + appLoginUrl;
		
		WWWForm webForm = new WWWForm();
		webForm.AddField("id", userid);
		// Sends the stored hash unchanged when the field still holds it; any other text is hashed.
		// Example: a remembered hash H in the field sends H, while typing "abc" replaces
		// passwordHash with the hash of "abc". An empty field is hashed too rather than matching
		// an empty stored hash.
		if(password.Length == 0 || !password.Equals(passwordHash))
		{
			passwordHash = MD5Hash(password);
		}
		webForm.AddField("pw", passwordHash);
		webForm.AddField("gamecode", gameCode);
		webForm.AddField("secure", "1");
				
		WWW web = new WWW(url, webForm);
		
		yield return web;
				
		HideMessage();
		
		string result = ParseData(web.text, "result");
				
		if(result.Equals("1"))
		{
			// Saved only after the server accepts the login, so a failed attempt leaves the stored
			// account unchanged.
			SaveAccount();
						
			int passkey = 0;
			// A missing or non-numeric passkey or port leaves 0, which is then stored in GameInfo
			// as "0".
			int.TryParse(ParseData(web.text, "passkey"), out passkey);
			
			string serverIp = ParseData(web.text, "gameserverip");
			
			int gameport = 0;
			int.TryParse(ParseData(web.text, "gameserverport"), out gameport);
			
			GameInfo.g_szUserId = userid;
			GameInfo.g_szUserKey = passkey.ToString();
			GameInfo.g_szServerIp = serverIp;
			GameInfo.g_szPortNumber = gameport.ToString();
			GameInfo.g_iLanguage = langMode;
			
			Application.LoadLevel("_WebLogin");
		}
		else if(result.Equals("2"))
		{
			// Result "2" means a wrong password and "3" an unknown ID; every other reply gets the
			// generic failure message.
			ShowMessage(stMsgNotPassword[langMode], 0);
		}
		else if(result.Equals("3"))
		{
			ShowMessage(stMsgNotUserId[langMode], 0);
		}
		else
		{
			ShowMessage(stMsgUnknownError[langMode], 0);
		}
		
		waitForLogin = false;
	}
	
	/// <summary>
	/// Stores the flag and the ID on every successful login. The password slot gets the sent hash
	/// when Remember PW is on and is cleared otherwise, so unticking the box erases an earlier
	/// saved hash.
	/// </summary>
	private void SaveAccount()
	{
		PlayerPrefs.SetInt(keySavePw, savePw ? 1 : 0);
		PlayerPrefs.SetString(keyUserID, userid);
		
		if(savePw)
		{
			PlayerPrefs.SetString(keyPassword, passwordHash);
		}
		else
		{
			PlayerPrefs.SetString(keyPassword, string.Empty);
		}
	}
	
	private void LoadAccount()
	{
		// GetInt returns 0 for a missing key, so a first run starts with Remember PW off and the
		// password empty.
		savePw = PlayerPrefs.GetInt(keySavePw) == 1;
		userid = PlayerPrefs.GetString(keyUserID);
		
		if(savePw)
		{
			password = passwordHash = PlayerPrefs.GetString(keyPassword);
		}
		else
		{
			password = string.Empty;
		}
	}
}

/*
 * Registers a new account. OnGUI draws the ID, password, confirmation and email fields, and
 * OnSubmit validates them in order before starting the OnJoin coroutine. OnJoin posts the form and
 * maps the server's numeric result to a message. Start picks the result message table once from
 * langMode, so a later language switch does not change these messages. The waitForJoin flag is
 * cleared by Open and at the end of OnJoin, and it keeps a second request from starting while one
 * is pending. Confirming the success popup, or pressing Cancel, hides this object and reopens
 * ProcAppLogin.
 */
using System.Collections;
using UnityEngine;

public class ProcAppJoin : ProcAppBase
{
	/// <summary>
	/// Popup id for the success message; OnPopupSubmit acts only on this value.
	/// </summary>
	const int msgSuccess = 1;
	
	Rect[] rectJoinTitle = new Rect[] {new Rect(17, 10, 300, 24), new Rect(17, 10, 280, 24)};
	Rect[] rectInputUserID = new Rect[] {new Rect(190, 60, 160, 24), new Rect(140, 90, 160, 24)};
	Rect[] rectInputPassword = new Rect[] {new Rect(190, 94, 160, 24), new Rect(140, 124, 160, 24)};
	Rect[] rectInputRepass = new Rect[] {new Rect(190, 128, 160, 24), new Rect(140, 158, 160, 24)};
	Rect[] rectInputEmail = new Rect[] {new Rect(190, 162, 240, 24), new Rect(20, 222, 280, 24)};
	Rect[] rectUserID = new Rect[] {new Rect(40, 60, 120, 24), new Rect(20, 90, 120, 24)};
	Rect[] rectPassword = new Rect[] {new Rect(40, 94, 120, 24), new Rect(20, 124, 120, 24)};
	Rect[] rectRepass = new Rect[] {new Rect(40, 128, 200, 24), new Rect(20, 158, 200, 24)};
	Rect[] rectEmail = new Rect[] {new Rect(40, 162, 120, 24), new Rect(20, 192, 120, 24)};
	Rect[] rectJoin = new Rect[] {new Rect(100, 211, 120, 40), new Rect(35, 280, 120, 40) };
	Rect[] rectCancel = new Rect[] {new Rect(260, 211,120, 40), new Rect(165, 280, 120, 40) };

	string[] stJoinTitle = new string[] { "배틀러닝 통합 회원가입", "Sign Up for Battle Learning" };
	string[] stJoin = new string[] { "회원가입", "Sign Up" };
	string[] stCancel = new string[] { "취소", "Cancel" };
	string[] stLoginID = new string[] { "아이디", "ID" };
	string[] stPassword = new string[] { "비밀번호", "PW" };
	string[] stRepass = new string[] { "비밀번호 확인", "Re-enter PW" };
	string[] stEmail = new string[] { "이메일", "Email" };
	string[] stMsgEmptyId = new string[] { "아이디를 입력하세요.", "Enter your ID."};
	string[] stMsgEmptyPw = new string[] { "비밀번호를 입력하세요.", "Enter your PW." };
	string[] stMsgEmptyRepw = new string[] { "비밀번호 재입력을 입력하세요.", "Confirm Re-enter PW." };
	string[] stMsgEmptyEmail = new string[] { "이메일을 입력하세요.", "Enter your email." };
	string[] stMsgNotMatchPw = new string[] { "비밀번호 확인이 틀립니다.", "The Re-enter PW entry does not match." };
	string[] stMsgWait = new string[] { "회원가입 중입니다.\n잠시 기다려주세요.", "Waiting to sign up" };
	/// <summary>
	/// Indexed by the numeric result the server returns. Index 1 is success and holds a {userid}
	/// placeholder, index 0 is the fallback for a result that can't be read, and the others are
	/// specific rejections.
	/// </summary>
	string[] stMsgResultKor = new string[] {
		"회원가입  오류!!",
		"회원 가입이 완료되었습니다.\n아이디: {userid}\n\n로그인 후 게임을 이용하세요.",
		"아이디가 중복됩니다.\n다른 아이디를 입력해주세요.",
		"별명이 중복됩니다.\n다른 별명을 입력해주세요.",
		"입력하신 이메일은 이미 가입되어있습니다.\n다른 이메일 주소를 입력해주세요.",
		"아이디는 6~12자 사이의 영어 및 숫자로 입력해주세요.",
		"아이디에 사용할 수 없는 문자가 포함되어 있습니다.\n다른 아이디를 입력해주세요.",
		"비밀번호는 6~12자 사이의 영어 및 숫자로 입력해주세요.",
		"비밀번호에 사용할 수 없는 문자가 포함되어 있습니다.\n다른 비밀번호를 입력해주세요.",
		"별명은 영문 4~16자, 한글 2~8자로 입력해주세요.",
		"별명에 사용할 수 없는 문자가 포함되어 있습니다.\n다른 별명을 입력해주세요.",
		"이메일이 유효하지 않습니다.\n올바른 이메일 주소를 입력해주세요.",
		"회원 가입시 오류가 발생하였습니다.\n잠시후 재시도 바랍니다."
	};
	
	string[] stMsgResultEng = new string[] {
		"Could not create your account!",
		"Thanks for joining us!\nID: {userid}\n\nLog in to play.",
		"This ID is already registered.\nPlease try another ID.",
		"This nickname is already registered.\nPlease try another nickname.",
		"This email is already registered.\nPlease try another email.",
		"Your ID must be between 6 and 12 alphanumeric characters.",
		"Special characters are not allowed.\nPlease try another ID.",
		"Your PW must be between 6 and 12 alphanumeric characters.",
		"Special characters are not allowed.\nPlease try another PW.",
		"Your nickname must be between 4 and 16 alphanumeric characters.",
		"Special characters are not allowed.\nPlease try another nickname.",
		"This email is not valid.\nPlease try another email.",
		"There was an error joining the site.\nPlease try again later."
	};
	
	/// <summary>
	/// Set in Start to either the Korean or the English table.
	/// </summary>
	string[] stMsgResult;
	
	public ProcAppLogin appLogin;
	
	bool waitForJoin = false;
	
	GUIStyle styleLabelItemName;
		
	public string userid = string.Empty;
	public string password = string.Empty;
	public string repass = string.Empty;
	public string nickname = string.Empty;
	public string email = string.Empty;
	
	void Start()
	{
		SetScreenScale();
		
		if(langMode == langKor)
		{
			stMsgResult = stMsgResultKor;
		} else if(langMode == langEng)
		{
			stMsgResult = stMsgResultEng;
		}
		
		styleLabelItemName = skin.GetStyle(stLabelItemName);
	}
	
	public void Open()
	{
		gameObject.active = true;
		waitForJoin = false;
	}
	
	private void OnGUI()
	{
		GUI.skin = skin;	
		GUI.matrix = screenScale;
		
		DrawMessage();
		
		GUI.DrawTexture(rectScreen, backGround);
		
		GUI.Label(rectJoinTitle[screenMode], stJoinTitle[langMode]);
		GUI.Label(rectUserID[screenMode], stLoginID[langMode], styleLabelItemName);
		GUI.Label(rectPassword[screenMode], stPassword[langMode], styleLabelItemName);
		GUI.Label(rectRepass[screenMode], stRepass[langMode], styleLabelItemName);
		GUI.Label(rectEmail[screenMode], stEmail[langMode], styleLabelItemName);
		
		userid = GUI.TextField(rectInputUserID[screenMode], userid);
		password = GUI.PasswordField(rectInputPassword[screenMode], password, '*');
		repass = GUI.PasswordField(rectInputRepass[screenMode], repass, '*');
		email = GUI.TextField(rectInputEmail[screenMode], email);
		
		if(GUI.Button(rectCancel[screenMode], stCancel[langMode]))
		{
			gameObject.active = false;
			appLogin.Open();
		}
		if(GUI.Button(rectJoin[screenMode], stJoin[langMode]))
		{
			OnSubmit();
		}
	}
	
	/// <summary>
	/// Stops at the first failed check, so only one message shows at a time. IDs and emails made
	/// only of whitespace count as empty, but passwords are not trimmed, so a password of spaces
	/// passes.
	/// </summary>
	private void OnSubmit()
	{
		if(userid.Trim().Length == 0)
		{
			ShowMessage(stMsgEmptyId[langMode], 0);
			return;
		}
		if(password.Length == 0)
		{
			ShowMessage(stMsgEmptyPw[langMode], 0);
			return;
		}
		if(repass.Length == 0)
		{
			ShowMessage(stMsgEmptyRepw[langMode], 0);
			return;
		}
		// string.Equals compares ordinally and is case-sensitive, so "Abc" and "abc" do not match.
		if(!repass.Equals(password))
		{
			ShowMessage(stMsgNotMatchPw[langMode], 0);
			return;
		}
		if(email.Trim().Length == 0)
		{
			ShowMessage(stMsgEmptyEmail[langMode], 0);
			return;
		}
		
		StartCoroutine("OnJoin");
	}
		
	IEnumerator OnJoin()
	{
		if(waitForJoin)
		{
			yield break;
		}
		waitForJoin = true;
		
		ShowMessage(stMsgWait[langMode], 0, false);
		
		string url = appBaseUrl + appJoinUrl;
		
		WWWForm webForm = new WWWForm();
		webForm.AddField("id", userid);
		// Only the hash of the password is posted; the confirmation copy is not sent.
		webForm.AddField("pw", MD5Hash(password));
		webForm.AddField("email", Base64Hash(email));
		webForm.AddField("gameCode", gameCode);
		webForm.AddField("secure", "1");
		
		WWW web = new WWW(url, webForm);
		
		yield return web;
		
		HideMessage();
		
		string result = ParseData(web.text, "result");
		
		int rst = 0;
		// Example: a reply with result=3 selects the duplicate-nickname message with popup id 0.
		// Text that does not parse as an integer falls to index 0.
		if(int.TryParse(result, out rst))
		{
			// On success the placeholder gets the trimmed ID, so "player1 " shows as "player1".
			// The popup carries msgSuccess, so confirming it returns to login.
			if(rst == 1)
			{
				string msg = stMsgResult[rst];
				msg = msg.Replace("{userid}", userid.Trim());
				ShowMessage(msg, msgSuccess);
			} else
			{
				ShowMessage(stMsgResult[rst], 0);
			}
		}
		else
		{
			ShowMessage(stMsgResult[0], 0);
		}
		
		waitForJoin = false;
	}
	
	protected override void OnPopupSubmit(int msgId)
	{
		// Error popups use id 0 and fall through here, which leaves the filled form in place for
		// correction.
		if(msgId == msgSuccess)
		{
			gameObject.active = false;
			appLogin.Open();
		}
	}
	protected override void OnPopupCancel(int msgId)
	{
	}
}

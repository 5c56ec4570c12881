/*
 * Lets a user ask for their account ID by email. OnGUI draws the form every frame. Submit checks
 * that the field is not blank and then starts OnFindId, which posts the encoded email and shows
 * the server's answer as a popup. waitForFindId is shared by the coroutine and Open, so only one
 * request runs at a time. Confirming the sent-ID popup, or pressing Cancel, hides this object and
 * reopens ProcAppLogin through appLogin, which must be assigned.
 */
using System.Collections;
using UnityEngine;

public class ProcAppFindId : ProcAppBase
{
	/// <summary>
	/// Popup ids passed to ShowMessage and handed back to OnPopupSubmit; 0 is used for messages
	/// that need no follow-up.
	/// </summary>
	const int msgSend = 1;
	const int msgNotEmail = 2;
	
	public ProcAppLogin appLogin;
	bool waitForFindId = false;
	
	GUIStyle styleLabelDesc;
	GUIStyle styleLabelItemName;
	
	/// <summary>
	/// Each layout and text array has two entries indexed by screenMode or langMode, so both modes
	/// must stay 0 or 1.
	/// </summary>
	Rect[] rectFindIdTitle = new Rect[] {new Rect(17, 10, 300, 24), new Rect(17, 10, 280, 24)};
	Rect[] rectFindIdDesc = new Rect[] {new Rect(20, 60, 440, 84), new Rect(10, 100, 300, 84)};
	Rect[] rectInputEmail = new Rect[] {new Rect(190, 95, 240, 24), new Rect(20, 175, 280, 24)};
	Rect[] rectEmail = new Rect[] {new Rect(40, 95, 120, 24), new Rect(20, 145, 120, 24)};
	Rect[] rectSubmit = new Rect[] {new Rect(100, 140, 120, 40), new Rect(35, 210, 120, 40) };
	Rect[] rectCancel = new Rect[] {new Rect(260, 140,120, 40), new Rect(165, 210, 120, 40) };
	Rect[] rectBanner = new Rect[] {new Rect(10, 230, 460, 80), new Rect(20, 340, 280, 120)};

	string[] stFindIdTitle = new string[] { "배틀러닝 통합 회원 아이디 찾기", "Identify Your Account" };
	string[] stFindIdDesc = new string[] { "회원 가입시에 입력한 이메일 주소를 입력하세요.", "Enter email address you used to register." };
	string[] stSubmit = new string[] { "확인", "Submit" };
	string[] stCancel = new string[] { "취소", "Cancel" };
	string[] stEmail = new string[] { "가입시 이메일", "Email" };
	string[] stMsgWait = new string[] { "아이디 검색중입니다.\n잠시 기다려주세요.", "Waiting to identify" };
	
	public string email = string.Empty;
	
	string[] stEmptyEmail = new string[] { "가입시 이메일을 입력하세요.", "Enter email address you used to register." };
	string[] stNotEmail = new string[] { "가입되어있지 않은 이메일주소입니다.", "This email is not registered." };
	string[] stSendId = new string[] { "입력하신 이메일로 아이디가 발송되었습니다.", "Your ID was sent to your registered email."};
	
	void Start()
	{
		SetScreenScale();
		
		styleLabelDesc = skin.GetStyle(stLabelDesc);
		styleLabelItemName = skin.GetStyle(stLabelItemName);
		
		Open();
	}
	
	public void Open()
	{
		waitForFindId = false;
		gameObject.active = true;
		
		LoadBannerTexture();
	}
	
	private void OnGUI()
	{
		GUI.skin = skin;
		GUI.matrix = screenScale;
		
		DrawMessage();
		
		GUI.DrawTexture(rectScreen, backGround);
		
		GUI.Label(rectFindIdTitle[screenMode], stFindIdTitle[langMode]);
		GUI.Label(rectFindIdDesc[screenMode], stFindIdDesc[langMode], styleLabelDesc);
		GUI.Label(rectEmail[screenMode], stEmail[langMode], styleLabelItemName);
		
		email = GUI.TextField(rectInputEmail[screenMode], email);
		
		if(GUI.Button(rectCancel[screenMode], stCancel[langMode]))
		{
			gameObject.active = false;
			appLogin.gameObject.active = true;
			appLogin.Open();
		}
		if(GUI.Button(rectSubmit[screenMode], stSubmit[langMode]))
		{
			// Only whitespace counts as empty here; the email itself is sent untrimmed.
			if(email.Trim().Length == 0)
			{
				ShowMessage(stEmptyEmail[langMode], 0);
			}
			else
			{
				StartCoroutine(OnFindId());
			}
		}
		
		if (bannerTexture != null)
		{
			GUI.DrawTexture(rectBanner[screenMode], bannerTexture);
		}
	}
	
	IEnumerator OnFindId()
	{
		// A click while a request is pending ends here, so repeated Submit presses send a single
		// request.
		if(waitForFindId)
		{
			yield break;
		}
		waitForFindId = true;
		
		ShowMessage(stMsgWait[langMode], 0, false);
		
		string url = appBaseUrl + appFindIdUrl;
		
		WWWForm webForm = new WWWForm();
		webForm.AddField("email", Base64Hash(email));
		webForm.AddField("secure", "1");
		
		WWW web = new WWW(url, webForm);
		
		yield return web;
		
		HideMessage();
		
		string result = ParseData(web.text, "result");
		
		// Any reply other than "1" is shown as an unregistered email, including one that is empty
		// or can't be parsed.
		if(result.Equals("1"))
		{
			ShowMessage(stSendId[langMode], msgSend);
		}
		else
		{
			ShowMessage(stNotEmail[langMode], msgNotEmail);
		}
		
		waitForFindId = false;
	}
	
	protected override void OnPopupSubmit(int msgId)
	{
		// Only the sent-ID popup leads back to login; the not-registered popup leaves the form
		// open for another try.
		if(msgId == msgSend)
		{
			gameObject.active = false;
			appLogin.Open();
		}
	}
	protected override void OnPopupCancel(int msgId)
	{
	}
}

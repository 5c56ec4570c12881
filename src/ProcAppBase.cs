/*
 * Fits a fixed design resolution onto the device screen, shows a modal message window through
 * Unity's immediate-mode GUI, and handles plain-text replies and banner downloads from a web
 * service. SetScreenScale fills screenScale and rectScreen for the current screenMode. ShowMessage
 * stores the text, id and layout. DrawMessage then opens the window on each GUI pass and disables
 * the controls drawn after it. OnMessageWindow re-enables input inside the window and calls the
 * virtual OnPopupSubmit when its button is pressed. ParseData reads key=value lines that follow a
 * header marker, and LoadBannerTexture starts a coroutine that stores the downloaded image in
 * bannerTexture.
 */
using Rhythm.DefineSpace;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using System.Collections;

public class ProcAppBase : MonoBehaviour {
	public const int modeWide = 0;
	public const int modeVert = 1;
	/// <summary>
	/// Indexed by screenMode like every per-mode array here, and sent as the scrMode query value,
	/// e.g. "v" in vertical mode.
	/// </summary>
	public static string[] strMode = new string[] { "h", "v" };
	/// <summary>
	/// Design sizes in GUI units: wide is 480x320 and vertical is 320x480.
	/// </summary>
	public static Vector2[] sizeDesignScreen = new Vector2[] { 
		new Vector2(480, 320),
		new Vector2(320, 480) };
	/// <summary>
	/// Static, so every instance shares one mode; it must stay 0 or 1 to index the two-entry
	/// arrays.
	/// </summary>
	public static int screenMode = modeVert;
	public const int langKor = 0;
	public const int langEng = 1;
	public static int langMode = langKor;
	private GUIStyle styleLabelMessage;
	public const string stLabelMessage = "LabelMessage";
	public const string stLabelItemName = "LabelItemName";
	public const string stLabelDesc = "LabelDesc";
	
	/// <summary>
	/// The window is centred in design space for each mode, e.g. wide 80+320+80=480 across and
	/// 80+160+80=320 down.
	/// </summary>
	protected static Rect[] rectOrgMessage = new Rect[] { new Rect(80, 80, 320, 160), new Rect(20, 160, 280, 160) }; 
	protected Rect[] rectMsgLabel = new Rect[] { 
		new Rect(10, 10, 300, 80), new Rect(10, 10, 260, 80)}; 
	/// <summary>
	/// Taller than rectMsgLabel (120 against 80) because without a button the label uses the
	/// button's area.
	/// </summary>
	protected Rect[] rectMsgLabelNoButton = new Rect[] { 
		new Rect(10, 10, 300, 120), new Rect(10, 10, 260, 120)};
	protected Rect[] rectMsgButtonSubmit = new Rect[] { 
		new Rect(110, 110, 100, 40), new Rect(90, 110, 100, 40)};
	protected string stMessage = string.Empty;
	/// <summary>
	/// Indexed by langMode, so langMode must stay 0 or 1.
	/// </summary>
	protected string[] stPopupSubmit = new string[] { "확인", "Submit" }; 
	public Texture backGround;
	protected static Rect rectScreen;
	public GUISkin skin;
	protected Matrix4x4 screenScale;
	protected Rect rectMessage;
	protected bool isMessage = false;
	protected bool isMessageButton = false;
	protected int messageId;
	protected Texture bannerTexture;
	
	#region Net Data Transfer
	/// <summary>
	/// ParseData ignores every line until one equal to this marker after trimming.
	/// </summary>
	private const string htmlHeader = "<MESSAGE_HEADER/>";
	public const string appBaseUrl = "http://203.0.113.10/appsupport/";
	public const string appLoginUrl = "login.asp";
	public const string appJoinUrl = "join.asp";
	public const string appFindIdUrl = "findid.asp";
	public const string appBannerUrl = "banner.asp";
	public const int gameCode = 158;
	#endregion
	
	/// <summary>
	/// Hashes the ASCII bytes and writes each of the 16 hash bytes as two lowercase hex digits,
	/// giving 32 characters; non-ASCII characters are turned into '?' before hashing.
	/// </summary>
	public static string MD5Hash(string Data) {
		MD5 md5 = new MD5CryptoServiceProvider();
		byte[] hash = md5.ComputeHash(Encoding.ASCII.GetBytes(Data));
		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash) {
			sb.AppendFormat("{0:x2}", b);
		}
		return sb.ToString();
	}

	/// <summary>
	/// Returns the Base64 text of the UTF-8 bytes, which can be decoded back; e.g. "ab" gives
	/// "YWI=".
	/// </summary>
	public static string Base64Hash(string Data) {
		UTF8Encoding enc = new UTF8Encoding();
		Byte[] encodeData = enc.GetBytes(Data);
		return Convert.ToBase64String(encodeData);
	}

	/// <summary>
	/// Picks the largest uniform scale that fits the design area and centres it. E.g. vertical mode
	/// on a 1080x1920 screen: device ratio 0.5625 is below the design ratio 0.667, so the scale is
	/// 1080/320=3.375; the used height is 480*3.375=1620, giving an offset of 0 on x and
	/// (1920-1620)/2=150 on y.
	/// </summary>
	protected void SetScreenScale() {
		float desireRatio = sizeDesignScreen[screenMode].x /
			sizeDesignScreen[screenMode].y;
		float deviceRatio = (float)Screen.width / Screen.height;
		float rateScale = (float)Screen.height / sizeDesignScreen[screenMode].y;
		// A device narrower than the design must fit by width, or the sides would be cut off.
		if (deviceRatio < desireRatio) {
			rateScale = (float)Screen.width / sizeDesignScreen[screenMode].x;
		}
		float offsetDeployX = (Screen.width - sizeDesignScreen[screenMode].x * rateScale) * 0.5f;
		float offsetDeployY = (Screen.height - sizeDesignScreen[screenMode].y * rateScale) * 0.5f;
		screenScale = Matrix4x4.TRS(
			new Vector3(offsetDeployX, offsetDeployY, 0), Quaternion.identity,
			new Vector3(rateScale, rateScale, 1));
		rectScreen = new Rect(0, 0, sizeDesignScreen[screenMode].x, sizeDesignScreen[screenMode].y);
	}

	/// <summary>
	/// Call it from the GUI pass. Only controls drawn after this call in the same pass are
	/// disabled, because the window function turns GUI.enabled back on for its own controls.
	/// </summary>
	protected void DrawMessage() {
		if (isMessage) {
			GUI.Window(100, rectMessage, OnMessageWindow, string.Empty);
			GUI.enabled = false;
		}
	}

	protected void ShowMessage(string st, int msgId) {
		ShowMessage(st, msgId, true);
	}

	/// <summary>
	/// skin must be assigned before this is called. The layout is taken from screenMode on every
	/// call.
	/// </summary>
	protected void ShowMessage(string st, int msgId, bool showButton) {
		stMessage = st;
		messageId = msgId;
		isMessage = true;
		isMessageButton = showButton;
		rectMessage = rectOrgMessage[screenMode];
		styleLabelMessage = skin.GetStyle(stLabelMessage);
	}

	/// <summary>
	/// Only hides the window; the text and id stay until the next ShowMessage.
	/// </summary>
	protected void HideMessage() {
		isMessage = false;
	}

	private void OnMessageWindow(int winID) {
		GUI.enabled = true;
		if (isMessageButton) {
			GUI.Label(rectMsgLabel[screenMode], stMessage, styleLabelMessage);
			if (GUI.Button(rectMsgButtonSubmit[screenMode], stPopupSubmit[langMode])) {
				// Hiding happens before the callback, so an override that calls ShowMessage leaves
				// the new message visible.
				isMessage = false;
				OnPopupSubmit(messageId);
			}
		}
		else {
			GUI.Label(rectMsgLabelNoButton[screenMode], stMessage, styleLabelMessage);
		}
	}

	/// <summary>
	/// Overrides receive the id given to ShowMessage, to tell which message was confirmed.
	/// </summary>
	protected virtual void OnPopupSubmit(int msgId) { }
	protected virtual void OnPopupCancel(int msgId) { }
	
	#region Net data transfer routines
	
	/// <summary>
	/// Returns the trimmed value of the first matching pair after the header, or an empty string if
	/// there is no header or no match. E.g. with the lines "&lt;MESSAGE_HEADER/&gt;" and "result =
	/// 1", the key "result" gives "1". The key compare is exact and case-sensitive.
	/// </summary>
	protected string ParseData(string text, string key)
    {
		StringReader streamReader = new StringReader(text);
        string szLine;
        bool bMessageHeaderFound = false;
        while ((szLine = streamReader.ReadLine()) != null)
        {
            string szTrimed = szLine.Trim();
            if (szTrimed.Length == 0)
                continue;

            if (bMessageHeaderFound)
            {
                string[] stTuple = szLine.Split('=');
                // A line whose value itself contains '=' splits into more than two parts and is
                // skipped.
                if (stTuple.Length == 2 && stTuple[0].Trim().Equals(key))
                {
                    return stTuple[1].Trim();
                }
            }
            else
            {
                if (szTrimed.Equals(htmlHeader))
                    bMessageHeaderFound = true;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns at once; bannerTexture is set later, only if the download succeeds, and otherwise
    /// keeps its old value.
    /// </summary>
    protected void LoadBannerTexture()
    {
        StartCoroutine("WaitForBannerWeb");
    }

    IEnumerator WaitForBannerWeb()
    {
        WWW bannerWeb = new WWW(appBaseUrl + appBannerUrl +
            "?scrMode=" + strMode[screenMode]);

        // Yielding the WWW suspends the coroutine until the request finishes.
        yield return bannerWeb;

        try
        {
            // The texture is only taken once the request has finished without an error.
            if (bannerWeb.isDone && bannerWeb.error == null)
            {
                bannerTexture = bannerWeb.texture;
            }
        }
        finally
        {

        }
    }

    #endregion
}

// Stand-in for the Unity engine (not Unity's code): immediate-mode GUI. Controls record what was
// drawn this frame; buttons and toggles react to a mouse release inside their rect, mapped
// through the matrix and any window offset; text fields take typed text after a click.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int iId);

		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin;
		public static bool enabled = true;

		static readonly Stack<Vector2> s_stackWindow = new Stack<Vector2>();
		internal static object s_owner;
		internal static int s_iControl;
		internal static object s_focusOwner;
		internal static int s_iFocus = -1;

		internal static void BeginCall(object owner)
		{
			s_owner = owner;
			s_iControl = 0;
			matrix = Matrix4x4.identity;
			enabled = true;
			s_stackWindow.Clear();
		}

		/// <summary>The rect in screen pixels, top-left origin.</summary>
		static Rect ToScreen(Rect rect)
		{
			Vector2 vOffset = s_stackWindow.Count > 0 ? s_stackWindow.Peek() : new Vector2(0, 0);
			Vector3 vMin = matrix.MultiplyPoint(new Vector3(rect.x + vOffset.x, rect.y + vOffset.y, 0));
			return new Rect(vMin.x, vMin.y, rect.width * matrix.m_vScale.x, rect.height * matrix.m_vScale.y);
		}

		static Vector2 MouseOnScreen() { return new Vector2(Input.s_vMouse.x, Screen.height - Input.s_vMouse.y); }

		static Rect Draw(string szKind, Rect rect, string szText)
		{
			Rect rectScreen = ToScreen(rect);
			EngineHost.s_listDrawn.Add(new GuiRecord(szKind, szText, rectScreen, enabled));
			return rectScreen;
		}

		static bool Released(Rect rectScreen) { return enabled && Input.s_bMouseUp && rectScreen.Contains(MouseOnScreen()); }

		public static void Label(Rect rect, string szText) { Draw("label", rect, szText); }
		public static void Label(Rect rect, string szText, GUIStyle style) { Draw("label", rect, szText); }
		public static void DrawTexture(Rect rect, Texture tex) { Draw("texture", rect, tex != null ? tex.name : string.Empty); }

		public static bool Button(Rect rect, string szText) { return Released(Draw("button", rect, szText)); }

		public static bool Toggle(Rect rect, bool bValue, string szText)
		{
			return Released(Draw("toggle " + (bValue ? "on" : "off"), rect, szText)) ? !bValue : bValue;
		}

		public static string TextField(Rect rect, string szText) { return Field(rect, szText, szText); }

		public static string PasswordField(Rect rect, string szText, char chMask) { return Field(rect, szText, new string(chMask, szText.Length)); }

		/// <summary>A press inside gives the field focus; the focused field takes the typed text.</summary>
		static string Field(Rect rect, string szText, string szShown)
		{
			int iId = s_iControl++;
			Rect rectScreen = Draw("field", rect, szShown);
			if (enabled && Input.s_bMouseDown)
			{
				if (rectScreen.Contains(MouseOnScreen()))
				{
					s_focusOwner = s_owner;
					s_iFocus = iId;
				}
				else if (s_focusOwner == s_owner && s_iFocus == iId)
					s_iFocus = -1;
			}
			if (!enabled || s_focusOwner != s_owner || s_iFocus != iId)
				return szText;
			foreach (char ch in Input.s_szTyped)
			{
				if (ch == '\b')
					szText = szText.Length > 0 ? szText.Substring(0, szText.Length - 1) : szText;
				else
					szText += ch;
			}
			return szText;
		}

		/// <summary>The window's function runs at once, with its controls placed inside the rect.</summary>
		public static Rect Window(int iId, Rect rect, WindowFunction func, string szTitle)
		{
			bool bEnabled = enabled;
			Draw("window", rect, szTitle);
			Vector2 vOffset = s_stackWindow.Count > 0 ? s_stackWindow.Peek() : new Vector2(0, 0);
			s_stackWindow.Push(new Vector2(vOffset.x + rect.x, vOffset.y + rect.y));
			func(iId);
			s_stackWindow.Pop();
			enabled = bEnabled;
			return rect;
		}
	}

	/// <summary>Stand-in only: one control drawn this frame, for the host to print or click.</summary>
	public sealed class GuiRecord
	{
		public readonly string m_szKind;
		public readonly string m_szText;
		public readonly Rect m_rect;
		public readonly bool m_bEnabled;

		public GuiRecord(string szKind, string szText, Rect rect, bool bEnabled)
		{
			m_szKind = szKind; m_szText = szText; m_rect = rect; m_bEnabled = bEnabled;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Unity's part for the game's scripts: starts the game on a platform, runs the frames, turns the
/// typed commands into input, and tells what changed on screen after each.
/// </summary>
public class Host
{
	public readonly RuntimePlatform m_platform;
	readonly bool m_bRealTime;
	List<string> m_listShown = new List<string>();
	int m_iEventsShown;
	int m_iFingers;
	bool m_bMouseHeld;
	readonly System.Diagnostics.Stopwatch m_watch = System.Diagnostics.Stopwatch.StartNew();
	double m_dFrameEnd;

	/// <param name="bRealTime">Pace the frames at real time where a server is used (WindowsPlayer, WindowsWebPlayer).</param>
	public Host(RuntimePlatform platform, bool bRealTime = false)
	{
		m_platform = platform;
		m_bRealTime = bRealTime;
		FreshProcess();
		EngineHost.Reset(platform);
		EngineHost.SetScreen(640, 960);
		EngineHost.LevelBuilder = Scenes.Build;
	}

	/// <summary>The game's static state as a new process has it: defaults, then each type's initialisers.</summary>
	static void FreshProcess()
	{
		foreach (Type type in typeof(GameInfo).Assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition)
				continue;
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!field.IsLiteral && !field.IsInitOnly)
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
			if (type.TypeInitializer != null)
				RunInitializer(type.TypeInitializer);
		}
	}

	/// <summary>Runs a type's static initialisers again (reflection's Invoke skips a type already initialised).</summary>
	static void RunInitializer(ConstructorInfo ctor)
	{
		DynamicMethod method = new DynamicMethod("Init", null, Type.EmptyTypes, ctor.DeclaringType, true);
		ILGenerator il = method.GetILGenerator();
		il.Emit(OpCodes.Call, ctor);
		il.Emit(OpCodes.Ret);
		method.Invoke(null, null);
	}

	/// <summary>A game server is used (WindowsPlayer, WindowsWebPlayer).</summary>
	bool UsesServer
	{
		get { return m_platform == RuntimePlatform.WindowsPlayer || m_platform == RuntimePlatform.WindowsWebPlayer; }
	}

	/// <summary>The first scene: the login scene where a server is used, else the web login that goes on locally.</summary>
	public string FirstLevel
	{
		get { return m_platform == RuntimePlatform.WindowsPlayer ? "_MenuScene Login" : "_WebLogin"; }
	}

	public string Start()
	{
		Application.LoadLevel(FirstLevel);
		Step();
		return Changes();
	}

	/// <summary>
	/// One frame. Paced at real time (the example's server mode), a frame ends no sooner than a
	/// frame's time after the last one, so a `wait` gives the server that long to answer. Else (as
	/// the tests run) a frame waits a millisecond while a server or a web request is in use.
	/// </summary>
	public void Step()
	{
		EngineHost.Frame();
		if (m_bRealTime && UsesServer)
		{
			double dNow = m_watch.Elapsed.TotalSeconds;
			m_dFrameEnd = Math.Max(m_dFrameEnd + EngineHost.FrameTime, dNow);
			Thread.Sleep(TimeSpan.FromSeconds(m_dFrameEnd - dNow));
		}
		else if (EngineHost.PendingRequests > 0 || UsesServer)
			Thread.Sleep(1);
	}

	public void Wait(float fSeconds)
	{
		int iFrames = (int)Math.Round(fSeconds / EngineHost.FrameTime);
		bool bPending = EngineHost.PendingRequests > 0;
		for (int i = 0; i < iFrames || bPending; i++)
		{
			// one more frame after the last request is done, so its waiting coroutine goes on
			bPending = EngineHost.PendingRequests > 0;
			Step();
		}
	}

	/// <summary>Runs one typed command and returns what changed on screen.</summary>
	public string Do(string szLine)
	{
		szLine = szLine.Trim();
		int iSpace = szLine.IndexOf(' ');
		string szCmd = iSpace < 0 ? szLine : szLine.Substring(0, iSpace);
		string szArg = iSpace < 0 ? string.Empty : szLine.Substring(iSpace + 1).Trim();
		switch (szCmd)
		{
			case "click": Click(szArg); break;
			case "down": Down(szArg); break;
			case "move": Move(szArg); break;
			case "up": Up(); break;
			case "key": Key(szArg, true, true); break;
			case "hold": Key(szArg, true, false); break;
			case "release": Key(szArg, false, true); break;
			case "touch": Touch(szArg); break;
			case "lift": Lift(); break;
			case "gui": Gui(szArg); break;
			case "type": EngineHost.Type(szArg); Step(); Step(); break;
			case "wait": Wait(float.Parse(szArg, System.Globalization.CultureInfo.InvariantCulture)); break;
			case "page": Page(szArg); break;
			case "show": m_listShown.Clear(); break;
			case "": return string.Empty;
			default: return "unknown command: " + szCmd + "\n";
		}
		return Changes();
	}

	// ---------------- input ----------------

	/// <summary>An active object with a collider by name, or else any active object by name, or else the first with a collider whose name starts with it.</summary>
	public static GameObject FindObject(string szName)
	{
		foreach (Collider c in EngineHost.SceneComponents<Collider>())
			if (c.gameObject.active && c.name == szName)
				return c.gameObject;
		GameObject gObj = GameObject.Find(szName);
		if (gObj == null)
			foreach (Collider c in EngineHost.SceneComponents<Collider>())
				if (c.gameObject.active && c.name.StartsWith(szName))
					return c.gameObject;
		return gObj;
	}

	/// <summary>The on-screen point at which some camera's ray meets this object's collider first.</summary>
	public static bool ScreenPointOf(GameObject gObj, out Vector3 vScreen)
	{
		vScreen = Vector3.zero;
		if (gObj == null)
			return false;
		foreach (Camera cam in EngineHost.SceneComponents<Camera>())
		{
			if (!cam.gameObject.active)
				continue;
			vScreen = EngineHost.WorldToScreen(cam, gObj.transform.position);
			RaycastHit hit;
			if (vScreen.x >= 0 && vScreen.x <= Screen.width && vScreen.y >= 0 && vScreen.y <= Screen.height && Physics.Raycast(cam.ScreenPointToRay(vScreen), out hit, 100000) && hit.transform.gameObject == gObj)
				return true;
		}
		return false;
	}

	void Click(string szName)
	{
		Vector3 vScreen;
		if (!ScreenPointOf(FindObject(szName), out vScreen))
		{
			Console.Error.WriteLine("nothing to click named " + szName);
			return;
		}
		EngineHost.SetMouse(vScreen);
		EngineHost.PressMouse();
		Step();
		EngineHost.ReleaseMouse();
		Wait(0.1f);
	}

	void Down(string szName)
	{
		Vector3 vScreen;
		if (!ScreenPointOf(FindObject(szName), out vScreen))
		{
			Console.Error.WriteLine("nothing to press named " + szName);
			return;
		}
		EngineHost.SetMouse(vScreen);
		EngineHost.PressMouse();
		m_bMouseHeld = true;
		Step();
	}

	/// <summary>Moves the pointer by DX DY screen pixels over a few frames.</summary>
	void Move(string szArg)
	{
		string[] parts = szArg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float fX = float.Parse(parts[0]), fY = float.Parse(parts[1]);
		const int iSteps = 5;
		for (int i = 0; i < iSteps; i++)
		{
			EngineHost.SetMouse(Input.mousePosition + new Vector3(fX / iSteps, fY / iSteps, 0));
			Step();
		}
	}

	void Up()
	{
		if (!m_bMouseHeld)
			return;
		m_bMouseHeld = false;
		EngineHost.ReleaseMouse();
		Step();
		Step();
	}

	void Key(string szKey, bool bPress, bool bRelease)
	{
		KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), szKey, true);
		if (bPress)
		{
			EngineHost.PressKey(key);
			Step();
		}
		if (bRelease)
		{
			EngineHost.ReleaseKey(key);
			Step();
		}
	}

	List<UnityEngine.Touch> m_listTouch = new List<UnityEngine.Touch>();

	/// <summary>A new finger on the object; it stays down until `lift`.</summary>
	void Touch(string szName)
	{
		Vector3 vScreen;
		if (!ScreenPointOf(FindObject(szName), out vScreen))
		{
			Console.Error.WriteLine("nothing to touch named " + szName);
			return;
		}
		for (int i = 0; i < m_listTouch.Count; i++)
		{
			UnityEngine.Touch held = m_listTouch[i];
			held.phase = TouchPhase.Stationary;
			m_listTouch[i] = held;
		}
		UnityEngine.Touch touch = new UnityEngine.Touch();
		touch.fingerId = m_iFingers++;
		touch.position = vScreen;
		touch.phase = TouchPhase.Began;
		m_listTouch.Add(touch);
		EngineHost.SetTouches(m_listTouch.ToArray());
		Step();
		for (int i = 0; i < m_listTouch.Count; i++)
		{
			UnityEngine.Touch held = m_listTouch[i];
			held.phase = TouchPhase.Stationary;
			m_listTouch[i] = held;
		}
		EngineHost.SetTouches(m_listTouch.ToArray());
	}

	void Lift()
	{
		for (int i = 0; i < m_listTouch.Count; i++)
		{
			UnityEngine.Touch held = m_listTouch[i];
			held.phase = TouchPhase.Ended;
			m_listTouch[i] = held;
		}
		EngineHost.SetTouches(m_listTouch.ToArray());
		Step();
		m_listTouch.Clear();
		m_iFingers = 0;
		EngineHost.SetTouches();
		Step();
	}

	/// <summary>Clicks the GUI control drawn with this text (an enabled one first); for a label, the field or toggle on its row (or under it).</summary>
	void Gui(string szLabel)
	{
		GuiRecord target = null;
		foreach (GuiRecord record in EngineHost.Drawn)
			if (record.m_szText == szLabel && record.m_szKind != "window" && record.m_szKind != "texture" && (target == null || record.m_bEnabled || !target.m_bEnabled))
				target = record;
		if (target != null && target.m_szKind == "label")
		{
			GuiRecord label = target;
			target = null;
			float fBest = float.MaxValue;
			foreach (GuiRecord record in EngineHost.Drawn)
			{
				bool bInput = record.m_szKind == "field" || record.m_szKind.StartsWith("toggle");
				float fRow = Math.Abs((record.m_rect.y + record.m_rect.height / 2) - (label.m_rect.y + label.m_rect.height / 2));
				float fGap = Math.Abs((record.m_rect.x + record.m_rect.width / 2) - (label.m_rect.x + label.m_rect.width / 2));
				// else a field just under the label, when none is on its row
				float fBelow = record.m_rect.y - (label.m_rect.y + label.m_rect.height);
				bool bRow = fRow < record.m_rect.height;
				float fScore = bRow ? fGap : fBelow + Screen.width;
				if (bInput && (bRow || (fBelow >= 0 && fBelow < label.m_rect.height)) && fScore < fBest)
				{
					fBest = fScore;
					target = record;
				}
			}
		}
		if (target == null)
		{
			Console.Error.WriteLine("no GUI control shows " + szLabel);
			return;
		}
		EngineHost.SetMouse(new Vector3(target.m_rect.x + target.m_rect.width / 2, Screen.height - (target.m_rect.y + target.m_rect.height / 2), 0));
		EngineHost.PressMouse();
		Step();
		EngineHost.ReleaseMouse();
		Step();
		Step();
	}

	/// <summary>What the web page sends: `page METHOD VALUE` to the WebContent object.</summary>
	void Page(string szArg)
	{
		int iSpace = szArg.IndexOf(' ');
		GameObject gObj = GameObject.Find("WebContent");
		if (gObj != null)
			gObj.SendMessage(iSpace < 0 ? szArg : szArg.Substring(0, iSpace), iSpace < 0 ? string.Empty : szArg.Substring(iSpace + 1));
		Step();
	}

	// ---------------- what the screen shows ----------------

	/// <summary>The level, active buttons (named with "_" or built as one), texts, GUI controls and the server message now on screen.</summary>
	public List<string> Screenshot()
	{
		List<string> list = new List<string>();
		list.Add("level " + EngineHost.LoadedLevel);
		foreach (Collider c in EngineHost.SceneComponents<Collider>())
		{
			PlaneUI plane = c.GetComponent<PlaneUI>();
			if (c.gameObject.active && (c.name.StartsWith("_") || (plane != null && plane.m_bThisIsButton)))
				list.Add("button " + c.name);
		}
		foreach (TextMesh text in EngineHost.SceneComponents<TextMesh>())
			if (text.gameObject.active && text.text.Length > 0)
				list.Add("text " + text.name + ": " + text.text);
		AddDigits(list);
		foreach (GuiRecord record in EngineHost.Drawn)
			if (record.m_szKind != "texture" && (record.m_szText.Length > 0 || record.m_szKind != "window"))
				list.Add("gui " + record.m_szKind + ": " + record.m_szText.Replace("\n", " / "));
		return list;
	}

	/// <summary>
	/// Digit planes (SetImageNum, named by their digit) under each parent, left to right; a change
	/// of layer or a gap wider than twice the narrowest parts two numbers.
	/// </summary>
	static void AddDigits(List<string> list)
	{
		List<Transform> listParent = new List<Transform>();
		Dictionary<Transform, List<Transform>> dicDigit = new Dictionary<Transform, List<Transform>>();
		foreach (SetImageNum num in EngineHost.SceneComponents<SetImageNum>())
		{
			Transform parent = num.transform.parent;
			if (!num.gameObject.active || parent == null || !parent.gameObject.active)
				continue;
			if (!dicDigit.ContainsKey(parent))
			{
				listParent.Add(parent);
				dicDigit[parent] = new List<Transform>();
			}
			dicDigit[parent].Add(num.transform);
		}
		foreach (Transform parent in listParent)
		{
			List<Transform> listDigit = dicDigit[parent];
			listDigit.Sort((a, b) => a.position.x.CompareTo(b.position.x));
			float fGap = float.MaxValue;
			for (int i = 1; i < listDigit.Count; i++)
				fGap = Math.Min(fGap, listDigit[i].position.x - listDigit[i - 1].position.x);
			StringBuilder sb = new StringBuilder(listDigit[0].name);
			for (int i = 1; i < listDigit.Count; i++)
			{
				bool bApart = listDigit[i].gameObject.layer != listDigit[i - 1].gameObject.layer || listDigit[i].position.x - listDigit[i - 1].position.x > 2 * fGap;
				sb.Append(bApart ? " " : string.Empty).Append(listDigit[i].name);
			}
			list.Add("digits " + parent.name + ": " + sb);
		}
	}

	public string Changes()
	{
		StringBuilder sb = new StringBuilder();
		for (; m_iEventsShown < EngineHost.Events.Count; m_iEventsShown++)
			sb.Append("  ").Append(EngineHost.Events[m_iEventsShown]).Append('\n');
		List<string> listNow = Screenshot();
		foreach (string szLine in listNow)
			if (!m_listShown.Contains(szLine))
				sb.Append("  ").Append(szLine).Append('\n');
		m_listShown = listNow;
		return sb.ToString();
	}
}

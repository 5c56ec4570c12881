// Stand-in for the Unity engine (not Unity's code): the static services the game's scripts call.
// What the host sets (platform, screen size, input) goes through EngineHost.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		internal static float s_fTime;
		internal static float s_fDelta;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;

		public static float time { get { return s_fTime; } }
		/// <summary>Inside FixedUpdate this is the fixed step.</summary>
		public static float deltaTime { get { return s_fDelta; } }
	}

	public static class Random
	{
		/// <summary>
		/// With the fixed seed 1, every run draws the same sequence, unlike Unity, which seeds
		/// differently on each run.
		/// </summary>
		internal static System.Random s_rand = new System.Random(1);

		/// <summary>The upper bound is excluded.</summary>
		public static int Range(int iMin, int iMax) { return iMax <= iMin ? iMin : s_rand.Next(iMin, iMax); }
		/// <summary>
		/// NextDouble stays below 1, so fMax is never returned, unlike Unity's float Range, which
		/// includes the maximum.
		/// </summary>
		public static float Range(float fMin, float fMax) { return fMin + (float)s_rand.NextDouble() * (fMax - fMin); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Screen
	{
		internal static int s_iWidth = 640;
		internal static int s_iHeight = 960;

		public static int width { get { return s_iWidth; } }
		public static int height { get { return s_iHeight; } }
	}

	public static class Input
	{
		internal static Vector3 s_vMouse;
		internal static bool s_bMouseHeld;
		internal static bool s_bMouseDown;
		internal static bool s_bMouseUp;
		internal static readonly HashSet<KeyCode> s_setHeld = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_setDown = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_setUp = new HashSet<KeyCode>();
		internal static Touch[] s_touches = new Touch[0];
		internal static string s_szTyped = string.Empty;

		public static Vector3 mousePosition { get { return s_vMouse; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static string inputString { get { return s_szTyped; } }

		/// <summary>
		/// Only button 0 is ever reported, unlike Unity, which also reports the right and middle
		/// buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int iButton) { return iButton == 0 && s_bMouseDown; }
		public static bool GetMouseButtonUp(int iButton) { return iButton == 0 && s_bMouseUp; }
		public static bool GetKey(KeyCode key) { return s_setHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_setDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_setUp.Contains(key); }
	}

	public static class Physics
	{
		/// <summary>The nearest active collider on the ray (cast along +z) within the distance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float fDistance)
		{
			hit = new RaycastHit();
			float fBest = float.MaxValue;
			foreach (Collider c in EngineHost.ActiveColliders())
			{
				Vector3 vPos = c.transform.position;
				// The ray's direction is ignored and each collider is an axis-aligned box, unlike
				// Unity, which casts along ray.direction.
				if (Math.Abs(ray.origin.x - vPos.x) > c.size.x * 0.5f || Math.Abs(ray.origin.y - vPos.y) > c.size.y * 0.5f)
					continue;
				float fNear = vPos.z - c.size.z * 0.5f - ray.origin.z;
				float fFar = vPos.z + c.size.z * 0.5f - ray.origin.z;
				if (fFar < 0 || fNear > fDistance)
					continue;
				// A collider the ray starts inside is hit at distance 0 here, whereas Unity's
				// Raycast does not report colliders that contain the origin.
				fNear = Math.Max(fNear, 0);
				if (fNear < fBest)
				{
					fBest = fNear;
					hit.collider = c;
					hit.distance = fNear;
					hit.point = ray.origin + new Vector3(0, 0, fNear);
				}
			}
			return hit.collider != null;
		}
	}

	public static class Application
	{
		internal static RuntimePlatform s_platform = RuntimePlatform.WindowsEditor;
		internal static string s_szPendingLevel;
		public static int targetFrameRate;
		public static bool runInBackground;

		public static RuntimePlatform platform { get { return s_platform; } }
		public static bool isEditor { get { return s_platform == RuntimePlatform.WindowsEditor || s_platform == RuntimePlatform.OSXEditor; } }
		public static bool isWebPlayer { get { return s_platform == RuntimePlatform.WindowsWebPlayer || s_platform == RuntimePlatform.OSXWebPlayer; } }
		public static bool isLoadingLevel { get { return s_szPendingLevel != null; } }

		/// <summary>The host builds the level at the start of the next frame.</summary>
		public static void LoadLevel(string szName)
		{
			s_szPendingLevel = szName;
			EngineHost.Record("loading level " + szName);
		}

		public static AsyncOperation LoadLevelAsync(string szName)
		{
			LoadLevel(szName);
			return new AsyncOperation();
		}

		public static void OpenURL(string szUrl) { EngineHost.Record("open URL " + szUrl); }
		/// <summary>
		/// The arguments are ignored and no page function runs; only the name is recorded, unlike
		/// Unity's web player, which calls the page's function with them.
		/// </summary>
		public static void ExternalCall(string szFunction, params object[] args) { EngineHost.Record("page call " + szFunction); }
		public static void ExternalEval(string szScript) { EngineHost.Record("page eval " + szScript); }
		public static void Quit() { EngineHost.Record("quit"); EngineHost.m_bQuit = true; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return !Application.isLoadingLevel; } }
	}

	/// <summary>In memory, typed: a getter on a key of another type gives the default.</summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> s_dicPrefs = new Dictionary<string, object>();

		static T Get<T>(string szKey, T def)
		{
			object value;
			return s_dicPrefs.TryGetValue(szKey, out value) && value is T ? (T)value : def;
		}

		public static int GetInt(string szKey, int iDefault) { return Get(szKey, iDefault); }
		public static int GetInt(string szKey) { return Get(szKey, 0); }
		public static float GetFloat(string szKey, float fDefault) { return Get(szKey, fDefault); }
		public static float GetFloat(string szKey) { return Get(szKey, 0f); }
		public static string GetString(string szKey, string szDefault) { return Get(szKey, szDefault); }
		public static string GetString(string szKey) { return Get(szKey, string.Empty); }
		public static void SetInt(string szKey, int iValue) { s_dicPrefs[szKey] = iValue; }
		public static void SetFloat(string szKey, float fValue) { s_dicPrefs[szKey] = fValue; }
		public static void SetString(string szKey, string szValue) { s_dicPrefs[szKey] = szValue; }
		public static void DeleteAll() { s_dicPrefs.Clear(); }
	}

	/// <summary>Files under the Resources folder beside the game assembly, by name with any extension.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_dicCache = new Dictionary<string, Object>();

		public static Object Load(string szPath)
		{
			Object asset;
			if (s_dicCache.TryGetValue(szPath, out asset))
				return asset;
			string szFull = Path.Combine(AppContext.BaseDirectory, "Resources", szPath);
			string szDir = Path.GetDirectoryName(szFull);
			if (!Directory.Exists(szDir))
				return null;
			foreach (string szFile in Directory.GetFiles(szDir, Path.GetFileName(szFull) + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(szFile) != Path.GetFileName(szFull))
					continue;
				asset = FromFile(szFile);
				if (asset != null)
				{
					asset.name = Path.GetFileName(szFull);
					s_dicCache[szPath] = asset;
					return asset;
				}
			}
			return null;
		}

		static Object FromFile(string szFile)
		{
			byte[] data = File.ReadAllBytes(szFile);
			switch (Path.GetExtension(szFile).ToLowerInvariant())
			{
				case ".txt":
				case ".xml":
					TextAsset text = new TextAsset();
					text.text = Encoding.UTF8.GetString(data);
					return text;
				case ".png":
					return EngineHost.TextureFromPng(data);
				case ".wav":
					return new AudioClip(string.Empty, WavLength(data));
				case ".mat":
					// The file's contents are ignored, so every .mat loads as a default Material,
					// unlike Unity, which loads the material's saved settings.
					return new Material();
			}
			return null;
		}

		/// <summary>Seconds of sound: the data chunk's size over the byte rate in the header.</summary>
		static float WavLength(byte[] data)
		{
			int iByteRate = BitConverter.ToInt32(data, 28);
			for (int i = 12; i + 8 <= data.Length; i += 8 + BitConverter.ToInt32(data, i + 4))
				if (Encoding.ASCII.GetString(data, i, 4) == "data")
					return iByteRate > 0 ? BitConverter.ToInt32(data, i + 4) / (float)iByteRate : 0;
			return 0;
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_listField = new List<KeyValuePair<string, string>>();

		public void AddField(string szName, string szValue) { m_listField.Add(new KeyValuePair<string, string>(szName, szValue)); }
		public void AddField(string szName, int iValue) { AddField(szName, iValue.ToString()); }
	}

	/// <summary>A real HTTP GET, or a POST of the form's fields, in the background. It honours the http_proxy set when it is made.</summary>
	public class WWW
	{
		volatile bool m_bDone;
		string m_szText = string.Empty;
		byte[] m_data = new byte[0];
		string m_szError;
		Texture2D m_texture;

		public WWW(string szUrl) : this(szUrl, null) { }

		public WWW(string szUrl, WWWForm form)
		{
			EngineHost.Record("request " + szUrl);
			System.Threading.Interlocked.Increment(ref EngineHost.s_iPendingRequests);
			string szProxy = Environment.GetEnvironmentVariable("http_proxy");
			Task.Run(() => Fetch(szUrl, form, szProxy));
		}

		async Task Fetch(string szUrl, WWWForm form, string szProxy)
		{
			try
			{
				HttpClientHandler handler = new HttpClientHandler();
				handler.UseProxy = !string.IsNullOrEmpty(szProxy);
				if (handler.UseProxy)
					handler.Proxy = new WebProxy(szProxy);
				using (HttpClient client = new HttpClient(handler))
				{
					client.Timeout = TimeSpan.FromSeconds(10);
					HttpResponseMessage response = form == null
						? await client.GetAsync(szUrl)
						: await client.PostAsync(szUrl, new FormUrlEncodedContent(form.m_listField));
					m_data = await response.Content.ReadAsByteArrayAsync();
					m_szText = Encoding.UTF8.GetString(m_data);
					if (!response.IsSuccessStatusCode)
						m_szError = ((int)response.StatusCode).ToString() + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_szError = e.Message;
			}
			m_bDone = true;
			System.Threading.Interlocked.Decrement(ref EngineHost.s_iPendingRequests);
		}

		public bool isDone { get { return m_bDone; } }
		public string text { get { return m_bDone ? m_szText : string.Empty; } }
		public string error { get { return m_szError; } }

		public Texture2D texture
		{
			get
			{
				if (m_texture == null && m_bDone)
					m_texture = EngineHost.TextureFromPng(m_data);
				return m_texture;
			}
		}
	}
}

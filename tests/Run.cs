using System;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide scene: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A game started by the example's host on a platform, driven by its commands.</summary>
static class Run
{
	public static Host Start(RuntimePlatform platform)
	{
		Host host = new Host(platform);
		host.Start();
		return host;
	}

	/// <summary>Started locally and waited until the start menu shows its buttons.</summary>
	public static Host ToMenu(RuntimePlatform platform = RuntimePlatform.Android)
	{
		Host host = Start(platform);
		host.Do("wait 3");
		return host;
	}

	static StandInServices s_services;

	/// <summary>The stand-in sign-in service and game server on this machine, which the WWW stand-in reaches through http_proxy.</summary>
	public static StandInServices Services
	{
		get
		{
			if (s_services == null)
			{
				s_services = new StandInServices(0, 0);
				s_services.Start();
				Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + s_services.HttpPort);
			}
			return s_services;
		}
	}

	/// <summary>The stand-in services go down, cutting live sessions; the next use starts new ones.</summary>
	public static void StopServices()
	{
		Services.Stop();
		s_services = null;
	}

	/// <summary>Posts a form to the stand-in sign-in service as the game does and returns the answer.</summary>
	public static string Post(string szPage, params string[] fields)
	{
		List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
		for (int i = 0; i + 1 < fields.Length; i += 2)
			list.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
		using (HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }))
			return client.PostAsync("http://127.0.0.1:" + Services.HttpPort + "/appsupport/" + szPage, new FormUrlEncodedContent(list)).Result.Content.ReadAsStringAsync().Result;
	}

	/// <summary>A new account signed up and logged in at the service; returns its passkey.</summary>
	public static string SignUpAndLogIn(string szId)
	{
		Post("join.asp", "id", szId, "pw", ProcAppBase.MD5Hash("secret1"), "email", ProcAppBase.Base64Hash(szId + "@example.com"), "gameCode", "158", "secure", "1");
		string szAnswer = Post("login.asp", "id", szId, "pw", ProcAppBase.MD5Hash("secret1"), "gamecode", "158", "secure", "1");
		foreach (string szLine in szAnswer.Split('\n'))
			if (szLine.Trim().StartsWith("passkey="))
				return szLine.Trim().Substring(8);
		return string.Empty;
	}

	/// <summary>
	/// A game server session for a new account, entered as the web page enters it (user, key,
	/// address and port handed to the web login scene), waited until the start menu.
	/// </summary>
	public static Host ServerSession(string szId)
	{
		string szKey = SignUpAndLogIn(szId);
		Host host = new Host(RuntimePlatform.WindowsPlayer);
		GameInfo.g_szUserId = szId;
		GameInfo.g_szUserKey = szKey;
		GameInfo.g_szServerIp = "127.0.0.1";
		GameInfo.g_szPortNumber = Services.GamePort.ToString();
		Application.LoadLevel("_WebLogin");
		for (int i = 0; i < 600 && EngineHost.LoadedLevel != "_GameStart"; i++)
			host.Step();
		host.Do("wait 3");
		return host;
	}

	public static string Text(string szName)
	{
		GameObject gObj = GameObject.Find(szName);
		return gObj == null ? null : gObj.GetComponent<TextMesh>().text;
	}
}

/*
 * Drives the login scene by sending command strings to a Host, then checks what EngineHost
 * recorded as drawn or as events, along with GameInfo fields and PlayerPrefs. Start brings up the
 * scene. Enter, LogIn and SignUp build the form steps out of those commands, and Shows looks for
 * an exact text among the drawn records. Tests that need an existing account call
 * Run.SignUpAndLogIn first and then call Start, so their checks begin from a new login screen.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>The sign-in screens of `_MenuScene Login` on the server platform, against the stand-in sign-in service.</summary>
public class SignInTests
{
	/// <summary>The login scene as the server-mode run starts it, with the stand-in service on.</summary>
	internal static Host Start()
	{
		StandInServices services = Run.Services;	// running, and http_proxy set, before the first request
		return Run.Start(RuntimePlatform.WindowsPlayer);
	}

	internal static void Enter(Host host, string szLabel, string szText)
	{
		// The gui command comes before type, so the text that follows goes to the control named by
		// szLabel.
		host.Do("gui " + szLabel);
		host.Do("type " + szText);
	}

	internal static void LogIn(Host host, string szId, string szPw, bool bRemember)
	{
		Enter(host, "ID", szId);
		Enter(host, "PW", szPw);
		// Remember PW is pressed only when bRemember is true, and every caller here passes false,
		// which is why the stored password is expected to be empty.
		if (bRemember)
			host.Do("gui Remember PW");
		host.Do("gui Login");
		// The short wait lets the login request finish before the caller checks its outcome.
		host.Do("wait 0.1");
	}

	static Host SignUp(string szId, string szPw, string szRepass, string szEmail)
	{
		Host host = Start();
		// The first Sign Up press opens the form and the second press at the end submits it.
		host.Do("gui Sign Up");
		// Empty values are skipped, so that field stays blank; for example ("joinerr1", "", "",
		// "") types only the ID and leads to "Enter your PW.".
		foreach (string[] field in new string[][] { new[] { "ID", szId }, new[] { "PW", szPw }, new[] { "Re-enter PW", szRepass }, new[] { "Email", szEmail } })
			if (field[1].Length > 0)
				Enter(host, field[0], field[1]);
		host.Do("gui Sign Up");
		host.Do("wait 0.1");
		return host;
	}

	static bool Shows(string szText)
	{
		// The match is exact against every drawn record, so a partial or differently wrapped text
		// does not count.
		return EngineHost.Drawn.Any(r => r.m_szText == szText);
	}

	[Fact]
	public void SignUpShowsTheNewIdAndSubmitOrCancelReturnsToLogin()
	{
		Host host = SignUp("signup01", "secret1", "secret1", "signup01@example.com");
		Assert.True(Shows("Thanks for joining us!\nID: signup01\n\nLog in to play."));

		host.Do("gui Submit");
		Assert.True(Shows("Login for Battle Learning"));

		// Sign Up reopens the form, and Cancel leaves it without submitting.
		host.Do("gui Sign Up");
		host.Do("gui Cancel");
		Assert.True(Shows("Login for Battle Learning"));
	}

	[Fact]
	public void FindIdAsksForAnEmailAndTellsWhetherItIsRegistered()
	{
		Run.SignUpAndLogIn("findme01");
		Host host = Start();
		host.Do("gui Forgot your ID?");
		// Submitting with no email is expected to open a window and to draw the prompt twice.
		host.Do("gui Submit");
		Assert.Contains(EngineHost.Drawn, r => r.m_szKind == "window");
		Assert.Equal(2, EngineHost.Drawn.Count(r => r.m_szText == "Enter email address you used to register."));

		// This Submit dismisses the window so that an email can be typed.
		host.Do("gui Submit");
		// An address that differs from the registered one only at its end is still reported as not
		// registered.
		Enter(host, "Email", "findme01@example.co");
		host.Do("gui Submit");
		host.Do("wait 0.1");
		Assert.True(Shows("This email is not registered."));

		host.Do("gui Submit");
		// A single-letter entry is expected to be reported as registered.
		Enter(host, "Email", "m");
		host.Do("gui Submit");
		host.Do("wait 0.1");
		Assert.True(Shows("Your ID was sent to your registered email."));
		host.Do("gui Submit");
		Assert.True(Shows("Login for Battle Learning"));

		host.Do("gui Forgot your ID?");
		host.Do("gui Cancel");
		Assert.True(Shows("Login for Battle Learning"));
	}

	[Fact]
	public void LogInSavesTheIdFillsGameInfoAndLoadsTheWebLogin()
	{
		Run.SignUpAndLogIn("login01");
		Host host = Start();
		// English is picked before logging in, and it is checked below as g_iLanguage 1.
		host.Do("gui English");
		LogIn(host, "login01", "secret1", false);

		Assert.Contains("loading level _WebLogin", EngineHost.Events);
		Assert.Equal("login01", GameInfo.g_szUserId);
		// The key must parse as an int and be positive; a non-numeric key makes int.Parse throw,
		// which fails the test.
		Assert.True(int.Parse(GameInfo.g_szUserKey) > 0);
		Assert.Equal("127.0.0.1", GameInfo.g_szServerIp);
		// The port is compared as text, because GameInfo keeps it as a string.
		Assert.Equal(Run.Services.GamePort.ToString(), GameInfo.g_szPortNumber);
		Assert.Equal(1, GameInfo.g_iLanguage);
		Assert.Equal("login01", PlayerPrefs.GetString("BLMemberUserID"));
		// With bRemember false, the ID is still saved but the password entry stays empty.
		Assert.Equal(string.Empty, PlayerPrefs.GetString("BLMemberPassword"));
	}

	[Fact]
	public void TheWaitMessageShowsWhileTheRequestRunsAndAFailedRequestIsALoginFailure()
	{
		Host host = Start();
		host.Do("wait 0.1");
		// Binding to port 0 takes a free loopback port that is never accepted on, so a request
		// sent there gets no answer.
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		// Routing http_proxy to the silent listener keeps the login request pending, so the wait
		// message can be seen.
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
		try
		{
			Enter(host, "ID", "login02");
			host.Do("gui Login");
			// This is checked with no wait step, while the request is still open.
			Assert.True(Shows("Waiting to log in"));
		}
		finally
		{
			// The finally block restores the listener and the proxy even when the assert fails, so
			// later tests reach Run.Services again.
			silent.Stop();
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Run.Services.HttpPort);
		}
		// Once the listener has stopped, the pending request fails and the screen must report a
		// login failure.
		host.Do("wait 0.1");
		Assert.True(Shows("Login failed."));
	}

	[Fact]
	public void TheLoginScreenShowsTheBannerSwitchesLanguageAndPassesQuitOn()
	{
		Host host = Start();
		host.Do("wait 0.1");
		// The banner request is recorded only after the wait, so the check comes after it.
		Assert.Contains("request http://203.0.113.10/appsupport/banner.asp?scrMode=v", EngineHost.Events);
		Assert.Contains(EngineHost.Drawn, r => r.m_szKind == "texture" && r.m_rect.y == 680);

		host.Do("gui Forgot your PW?");
		Assert.True(Shows("Retrieve your PW at www.memberportal.example"));
		host.Do("gui Submit");

		// Each language button also stores its index: Korean gives 0 and English gives 1.
		host.Do("gui 한국어");
		Assert.True(Shows("배틀러닝 통합 로그인"));
		Assert.Equal(0, PlayerPrefs.GetInt("LanguageIndex"));
		host.Do("gui English");
		Assert.True(Shows("Login for Battle Learning"));
		Assert.Equal(1, PlayerPrefs.GetInt("LanguageIndex"));

		host.Do("gui Quit");
		Assert.Contains("quit", EngineHost.Events);
	}

	[Theory]
	[InlineData("", "", "", "", "Enter your ID.")]
	[InlineData("joinerr1", "", "", "", "Enter your PW.")]
	[InlineData("joinerr1", "secret1", "", "", "Confirm Re-enter PW.")]
	[InlineData("joinerr1", "secret1", "secret2", "", "The Re-enter PW entry does not match.")]
	[InlineData("joinerr1", "secret1", "secret1", "", "Enter your email.")]
	[InlineData("joined01", "secret1", "secret1", "other01@example.com", "This ID is already registered.\nPlease try another ID.")]
	[InlineData("joinerr1", "secret1", "secret1", "joined01@example.com", "This email is already registered.\nPlease try another email.")]
	[InlineData("abc", "secret1", "secret1", "abc@example.com", "Your ID must be between 6 and 12 alphanumeric characters.")]
	[InlineData("joinerr1", "secret1", "secret1", "joinerr1.example.com", "This email is not valid.\nPlease try another email.")]
	public void SignUpRefusalsShowTheirMessage(string szId, string szPw, string szRepass, string szEmail, string szMessage)
	{
		// The account joined01 must exist first, so that the duplicate-ID and duplicate-email rows
		// are refused.
		Run.SignUpAndLogIn("joined01");
		SignUp(szId, szPw, szRepass, szEmail);
		Assert.True(Shows(szMessage));
	}

	[Theory]
	[InlineData("joined01", "wrong1", "PW Incorrect.")]
	[InlineData("nosuchid9", "secret1", "ID does not exist.")]
	public void LogInRefusalsShowTheirMessage(string szId, string szPw, string szMessage)
	{
		Run.SignUpAndLogIn("joined01");
		Host host = Start();
		LogIn(host, szId, szPw, false);
		Assert.True(Shows(szMessage));
		// A refused login must leave the login scene loaded instead of moving on.
		Assert.Equal("_MenuScene Login", EngineHost.LoadedLevel);
	}
}

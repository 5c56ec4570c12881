// Stand-in for the game's sign-in web service (http://203.0.113.10/appsupport/...), not the real one.
// Kestrel on 127.0.0.1, one endpoint for each page. Runs reach it through http_proxy, so the request
// target may be in absolute form; Kestrel takes its path and the host part is ignored.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Primitives;

internal class StandInSignInServer
{
	private const string MESSAGE_HEADER = "<MESSAGE_HEADER/>";
	private const string GAME_SERVER_IP = "127.0.0.1";

	// A 1x1 white grayscale PNG.
	private static readonly byte[] BANNER_PNG =
	{
		0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
		0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x00, 0x00, 0x00, 0x00, 0x3A, 0x7E, 0x9B,
		0x55, 0x00, 0x00, 0x00, 0x0A, 0x49, 0x44, 0x41, 0x54, 0x78, 0x9C, 0x63, 0xF8, 0x0F, 0x00, 0x01,
		0x01, 0x01, 0x00, 0xB1, 0x38, 0xF6, 0x14, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44, 0xAE,
		0x42, 0x60, 0x82,
	};

	private StandInUserStore m_cStore;
	private int m_iGamePort;
	private WebApplication m_cApp;

	public StandInSignInServer(StandInUserStore cStore, int iPort, int iGamePort)
	{
		m_cStore = cStore;
		m_iGamePort = iGamePort;

		// No logging, no configuration files; StandInServices starts and stops it, not the console's signals.
		WebApplicationBuilder cBuilder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
		cBuilder.WebHost.UseKestrelCore();
		cBuilder.Services.AddRoutingCore();
		cBuilder.Services.AddSingleton<IHostLifetime, NoLifetime>();
		m_cApp = cBuilder.Build();
		m_cApp.Urls.Add("http://127.0.0.1:" + iPort);

		m_cApp.Map("/appsupport/join.asp", async (HttpRequest cRequest) => Join(await ReadFields(cRequest)));
		m_cApp.Map("/appsupport/login.asp", async (HttpRequest cRequest) => Login(await ReadFields(cRequest)));
		m_cApp.Map("/appsupport/findid.asp", async (HttpRequest cRequest) => FindId(await ReadFields(cRequest)));
		m_cApp.Map("/appsupport/banner.asp", () => Results.Bytes(BANNER_PNG, "image/png"));
		m_cApp.MapFallback("{**szPath}", () => Results.Text("not found\r\n", "text/plain", null, StatusCodes.Status404NotFound));
	}

	/// <summary>The bound port (the one picked when 0 was given), once started.</summary>
	public int Port
	{
		get { return new Uri(m_cApp.Urls.First()).Port; }
	}

	public void Start()
	{
		m_cApp.Start();
	}

	public void Stop()
	{
		m_cApp.StopAsync().GetAwaiter().GetResult();
		m_cApp.DisposeAsync().AsTask().GetAwaiter().GetResult();
	}

	private IResult Join(Dictionary<string, string> xDicField)
	{
		string szEmail = DecodeBase64(GetField(xDicField, "email"));
		int iResult = m_cStore.Join(GetField(xDicField, "id"), GetField(xDicField, "pw"), szEmail);
		return Message("result=" + iResult + "\r\n");
	}

	private IResult Login(Dictionary<string, string> xDicField)
	{
		int iPassKey;
		int iResult = m_cStore.Login(GetField(xDicField, "id"), GetField(xDicField, "pw"), out iPassKey);
		if (iResult != 1)
		{
			return Message("result=" + iResult + "\r\n");
		}
		return Message("result=1\r\n" +
			"passkey=" + iPassKey + "\r\n" +
			"gameserverip=" + GAME_SERVER_IP + "\r\n" +
			"gameserverport=" + m_iGamePort + "\r\n");
	}

	private IResult FindId(Dictionary<string, string> xDicField)
	{
		string szEmail = DecodeBase64(GetField(xDicField, "email"));
		bool bFound = szEmail.Length > 0 && m_cStore.HasEmail(szEmail);
		return Message("result=" + (bFound ? "1" : "0") + "\r\n");
	}

	private static IResult Message(string szLines)
	{
		return Results.Text(MESSAGE_HEADER + "\r\n" + szLines, "text/html; charset=utf-8");
	}

	// The query's fields, then a form body's over them; of a repeated field the last one.
	private static async Task<Dictionary<string, string>> ReadFields(HttpRequest cRequest)
	{
		Dictionary<string, string> xDicField = new Dictionary<string, string>(StringComparer.Ordinal);
		IEnumerable<KeyValuePair<string, StringValues>> xForm = cRequest.HasFormContentType ? await cRequest.ReadFormAsync() : Enumerable.Empty<KeyValuePair<string, StringValues>>();
		foreach (KeyValuePair<string, StringValues> xPair in cRequest.Query.Concat(xForm))
		{
			xDicField[xPair.Key] = xPair.Value.Count > 0 ? xPair.Value[xPair.Value.Count - 1] : string.Empty;
		}
		return xDicField;
	}

	private static string GetField(Dictionary<string, string> xDicField, string szKey)
	{
		string szValue;
		return xDicField.TryGetValue(szKey, out szValue) ? szValue : string.Empty;
	}

	// The client sends the email as Base64 of UTF-8. A '+' sent unescaped arrives as ' '.
	private static string DecodeBase64(string szText)
	{
		try
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(szText.Replace(' ', '+')));
		}
		catch (FormatException)
		{
			return string.Empty;
		}
	}

	private class NoLifetime : IHostLifetime
	{
		public Task WaitForStartAsync(CancellationToken cToken)
		{
			return Task.CompletedTask;
		}

		public Task StopAsync(CancellationToken cToken)
		{
			return Task.CompletedTask;
		}
	}
}

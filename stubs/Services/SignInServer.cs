// Stand-in for the game's sign-in web service (http://203.0.113.10/appsupport/...), not the real one.
// A plain HTTP/1.1 server on TcpListener: one request per connection, answered with
// Content-Length and "Connection: close". Runs reach it through http_proxy, so the request
// target may be in absolute form; the host part is ignored.

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

internal class StandInSignInServer : StandInListener
{
	private const string MESSAGE_HEADER = "<MESSAGE_HEADER/>";
	private const string GAME_SERVER_IP = "127.0.0.1";

	private StandInUserStore m_cStore;
	private int m_iGamePort;
	private byte[] m_aBannerPng = MakeBlankPng();

	public StandInSignInServer(StandInUserStore cStore, int iPort, int iGamePort) : base(iPort)
	{
		m_cStore = cStore;
		m_iGamePort = iGamePort;
	}

	protected override void ServeClient(object oClient)
	{
		TcpClient cClient = (TcpClient)oClient;
		try
		{
			NetworkStream cStream = cClient.GetStream();
			string szMethod;
			string szTarget;
			Dictionary<string, string> xDicHeader;
			byte[] aBody;

			if (!ReadRequest(cStream, out szMethod, out szTarget, out xDicHeader, out aBody))
			{
				return;
			}

			// Absolute form "http://host/path?query" -> "/path?query".
			string szPath = szTarget;
			int iScheme = szPath.IndexOf("://", StringComparison.Ordinal);
			if (iScheme >= 0)
			{
				int iSlash = szPath.IndexOf('/', iScheme + 3);
				szPath = iSlash >= 0 ? szPath.Substring(iSlash) : "/";
			}

			string szQuery = string.Empty;
			int iQuestion = szPath.IndexOf('?');
			if (iQuestion >= 0)
			{
				szQuery = szPath.Substring(iQuestion + 1);
				szPath = szPath.Substring(0, iQuestion);
			}

			Dictionary<string, string> xDicField = new Dictionary<string, string>(StringComparer.Ordinal);
			ParseFields(szQuery, xDicField);
			if (aBody.Length > 0)
			{
				ParseFields(Encoding.UTF8.GetString(aBody), xDicField);
			}

			HandleRequest(cStream, szPath.ToLowerInvariant(), xDicField);
		}
		catch (IOException)
		{
		}
		catch (SocketException)
		{
		}
		finally
		{
			cClient.Close();
		}
	}

	private void HandleRequest(Stream cStream, string szPath, Dictionary<string, string> xDicField)
	{
		if (szPath == "/appsupport/join.asp")
		{
			string szEmail = DecodeBase64(GetField(xDicField, "email"));
			int iResult = m_cStore.Join(GetField(xDicField, "id"), GetField(xDicField, "pw"), szEmail);
			SendMessage(cStream, "result=" + iResult + "\r\n");
		}
		else if (szPath == "/appsupport/login.asp")
		{
			int iPassKey;
			int iResult = m_cStore.Login(GetField(xDicField, "id"), GetField(xDicField, "pw"), out iPassKey);
			if (iResult == 1)
			{
				SendMessage(cStream, "result=1\r\n" +
					"passkey=" + iPassKey + "\r\n" +
					"gameserverip=" + GAME_SERVER_IP + "\r\n" +
					"gameserverport=" + m_iGamePort + "\r\n");
			}
			else
			{
				SendMessage(cStream, "result=" + iResult + "\r\n");
			}
		}
		else if (szPath == "/appsupport/findid.asp")
		{
			string szEmail = DecodeBase64(GetField(xDicField, "email"));
			bool bFound = szEmail.Length > 0 && m_cStore.HasEmail(szEmail);
			SendMessage(cStream, "result=" + (bFound ? "1" : "0") + "\r\n");
		}
		else if (szPath == "/appsupport/banner.asp")
		{
			SendResponse(cStream, "200 OK", "image/png", m_aBannerPng);
		}
		else
		{
			SendResponse(cStream, "404 Not Found", "text/plain", Encoding.ASCII.GetBytes("not found\r\n"));
		}
	}

	private static void SendMessage(Stream cStream, string szLines)
	{
		byte[] aBody = Encoding.UTF8.GetBytes(MESSAGE_HEADER + "\r\n" + szLines);
		SendResponse(cStream, "200 OK", "text/html; charset=utf-8", aBody);
	}

	private static void SendResponse(Stream cStream, string szStatus, string szContentType, byte[] aBody)
	{
		string szHead = "HTTP/1.1 " + szStatus + "\r\n" +
			"Content-Type: " + szContentType + "\r\n" +
			"Content-Length: " + aBody.Length + "\r\n" +
			"Connection: close\r\n" +
			"\r\n";
		byte[] aHead = Encoding.ASCII.GetBytes(szHead);
		cStream.Write(aHead, 0, aHead.Length);
		cStream.Write(aBody, 0, aBody.Length);
		cStream.Flush();
	}

	// Reads the request line, the headers and a Content-Length body.
	private static bool ReadRequest(Stream cStream, out string szMethod, out string szTarget, out Dictionary<string, string> xDicHeader, out byte[] aBody)
	{
		szMethod = null;
		szTarget = null;
		xDicHeader = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		aBody = new byte[0];

		MemoryStream cHead = new MemoryStream();
		byte[] aBuf = new byte[4096];
		int iHeadEnd = -1;
		while (iHeadEnd < 0)
		{
			int iRead = cStream.Read(aBuf, 0, aBuf.Length);
			if (iRead <= 0)
			{
				return false;
			}
			cHead.Write(aBuf, 0, iRead);
			iHeadEnd = FindHeadEnd(cHead.GetBuffer(), (int)cHead.Length);
		}

		byte[] aAll = cHead.ToArray();
		string szHead = Encoding.Latin1.GetString(aAll, 0, iHeadEnd);
		string[] aLines = szHead.Split(new string[] { "\r\n" }, StringSplitOptions.None);
		string[] aRequest = aLines[0].Split(' ');
		if (aRequest.Length < 2)
		{
			return false;
		}
		szMethod = aRequest[0];
		szTarget = aRequest[1];

		for (int iLine = 1; iLine < aLines.Length; iLine++)
		{
			int iColon = aLines[iLine].IndexOf(':');
			if (iColon > 0)
			{
				xDicHeader[aLines[iLine].Substring(0, iColon).Trim()] = aLines[iLine].Substring(iColon + 1).Trim();
			}
		}

		int iContentLength = 0;
		string szLength;
		if (xDicHeader.TryGetValue("Content-Length", out szLength))
		{
			int.TryParse(szLength, out iContentLength);
		}

		aBody = new byte[iContentLength];
		int iHave = Math.Min(aAll.Length - (iHeadEnd + 4), iContentLength);
		Array.Copy(aAll, iHeadEnd + 4, aBody, 0, iHave);
		while (iHave < iContentLength)
		{
			int iRead = cStream.Read(aBody, iHave, iContentLength - iHave);
			if (iRead <= 0)
			{
				return false;
			}
			iHave += iRead;
		}
		return true;
	}

	private static int FindHeadEnd(byte[] aData, int iLength)
	{
		for (int i = 0; i + 3 < iLength; i++)
		{
			if (aData[i] == '\r' && aData[i + 1] == '\n' && aData[i + 2] == '\r' && aData[i + 3] == '\n')
			{
				return i;
			}
		}
		return -1;
	}

	// application/x-www-form-urlencoded, also used for the GET query string.
	private static void ParseFields(string szText, Dictionary<string, string> xDicField)
	{
		foreach (string szPair in szText.Split('&'))
		{
			if (szPair.Length == 0)
			{
				continue;
			}
			int iEqual = szPair.IndexOf('=');
			string szKey = iEqual >= 0 ? szPair.Substring(0, iEqual) : szPair;
			string szValue = iEqual >= 0 ? szPair.Substring(iEqual + 1) : string.Empty;
			xDicField[WebUtility.UrlDecode(szKey)] = WebUtility.UrlDecode(szValue);
		}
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

	// A 1x1 white grayscale PNG.
	private static byte[] MakeBlankPng()
	{
		MemoryStream cPng = new MemoryStream();
		cPng.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);

		// width 1, height 1, bit depth 8, colour type 0, compression 0, filter 0, interlace 0
		WriteChunk(cPng, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 0, 0, 0, 0 });

		MemoryStream cZ = new MemoryStream();
		using (ZLibStream cZLib = new ZLibStream(cZ, CompressionLevel.Optimal, true))
		{
			cZLib.Write(new byte[] { 0, 0xFF }, 0, 2);		// filter none, one white pixel
		}
		WriteChunk(cPng, "IDAT", cZ.ToArray());
		WriteChunk(cPng, "IEND", new byte[0]);
		return cPng.ToArray();
	}

	private static void WriteChunk(Stream cStream, string szType, byte[] aData)
	{
		byte[] aTypeData = new byte[4 + aData.Length];
		Encoding.ASCII.GetBytes(szType, 0, 4, aTypeData, 0);
		Array.Copy(aData, 0, aTypeData, 4, aData.Length);

		WriteUInt32BE(cStream, (uint)aData.Length);
		cStream.Write(aTypeData, 0, aTypeData.Length);
		WriteUInt32BE(cStream, Crc32(aTypeData));
	}

	private static void WriteUInt32BE(Stream cStream, uint iValue)
	{
		cStream.WriteByte((byte)(iValue >> 24));
		cStream.WriteByte((byte)(iValue >> 16));
		cStream.WriteByte((byte)(iValue >> 8));
		cStream.WriteByte((byte)iValue);
	}

	private static uint Crc32(byte[] aData)
	{
		uint iCrc = 0xFFFFFFFF;
		foreach (byte b in aData)
		{
			iCrc ^= b;
			for (int iBit = 0; iBit < 8; iBit++)
			{
				iCrc = (iCrc & 1) != 0 ? (iCrc >> 1) ^ 0xEDB88320 : iCrc >> 1;
			}
		}
		return iCrc ^ 0xFFFFFFFF;
	}
}

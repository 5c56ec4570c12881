// Stand-in for the game's sign-in web service and game server, not the real one.
// Both share one in-memory user store; nothing is kept after the process ends.

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class StandInServices
{
	private int m_iHttpPort;
	private int m_iGamePort;
	private StandInUserStore m_cStore;
	private StandInSignInServer m_cHttp;
	private StandInGameServer m_cGame;

	public StandInServices(int iHttpPort, int iGamePort)
	{
		m_iHttpPort = iHttpPort;
		m_iGamePort = iGamePort;
		m_cStore = new StandInUserStore();
	}

	public int HttpPort
	{
		get { return m_cHttp != null ? m_cHttp.Port : m_iHttpPort; }
	}

	public int GamePort
	{
		get { return m_cGame != null ? m_cGame.Port : m_iGamePort; }
	}

	public void Start()
	{
		// The game server is bound first so login.asp can tell its port.
		m_cGame = new StandInGameServer(m_cStore, m_iGamePort);
		m_cGame.Start();
		m_cHttp = new StandInSignInServer(m_cStore, m_iHttpPort, m_cGame.Port);
		m_cHttp.Start();
	}

	public void Stop()
	{
		if (m_cHttp != null)
		{
			m_cHttp.Stop();
		}
		if (m_cGame != null)
		{
			m_cGame.Stop();
		}
	}
}

/// <summary>A TCP listener on 127.0.0.1 that serves each connection on a thread of its own.</summary>
internal abstract class StandInListener
{
	private TcpListener m_cListener;
	private volatile bool m_bRunning;
	private List<TcpClient> m_xListClient = new List<TcpClient>();

	protected StandInListener(int iPort)
	{
		m_cListener = new TcpListener(IPAddress.Loopback, iPort);
	}

	public int Port
	{
		get { return ((IPEndPoint)m_cListener.LocalEndpoint).Port; }
	}

	public void Start()
	{
		m_cListener.Start();
		m_bRunning = true;
		Thread cThread = new Thread(AcceptLoop);
		cThread.IsBackground = true;
		cThread.Start();
	}

	/// <summary>Stops listening and closes the open connections.</summary>
	public void Stop()
	{
		m_bRunning = false;
		m_cListener.Stop();
		lock (m_xListClient)
		{
			foreach (TcpClient cClient in m_xListClient)
			{
				cClient.Close();
			}
		}
	}

	private void AcceptLoop()
	{
		while (m_bRunning)
		{
			TcpClient cClient;
			try
			{
				cClient = m_cListener.AcceptTcpClient();
			}
			catch (SocketException)
			{
				break;
			}
			catch (ObjectDisposedException)
			{
				break;
			}

			lock (m_xListClient)
			{
				m_xListClient.Add(cClient);
			}
			Thread cThread = new Thread(delegate()
			{
				ServeClient(cClient);
				lock (m_xListClient)
				{
					m_xListClient.Remove(cClient);
				}
			});
			cThread.IsBackground = true;
			cThread.Start();
		}
	}

	protected abstract void ServeClient(object oClient);
}

internal class StandInSongRecord
{
	public byte m_iIndex;
	public int m_iScore;
	public int m_iPlayCount0;
	public int m_iPlayCount1;
	public int m_iPlayCount2;
	public int m_iTotalRcvCoin;
}

internal class StandInUserRecord
{
	public string m_szId;
	public string m_szPw;			// MD5 hex as the client sends it
	public string m_szEmail;		// decoded email
	public int m_iPassKey;			// 0 until login.asp gives one
	public object m_cSession;		// the game connection holding the live session, or null
	public byte m_iCurSong;
	public byte m_iCurLang;
	public int m_iCoin;
	public int m_iTotalScore;
	public SortedDictionary<byte, StandInSongRecord> m_xDicSong = new SortedDictionary<byte, StandInSongRecord>();
	public SortedSet<byte> m_xSetLang = new SortedSet<byte>();
}

// Every access to the records goes through lock (m_cLock).
internal class StandInUserStore
{
	public readonly object m_cLock = new object();
	public readonly Dictionary<string, StandInUserRecord> m_xDicUser = new Dictionary<string, StandInUserRecord>(StringComparer.Ordinal);
	private Random m_cRandom = new Random();

	// join.asp result codes, as in ProcAppJoin's message table.
	public int Join(string szId, string szPw, string szEmail)
	{
		if (!IsValidId(szId))
		{
			return 5;
		}
		if (szEmail.IndexOf('@') < 0)
		{
			return 11;
		}

		lock (m_cLock)
		{
			if (m_xDicUser.ContainsKey(szId))
			{
				return 2;
			}
			if (FindByEmail(szEmail) != null)
			{
				return 4;
			}

			StandInUserRecord cUser = new StandInUserRecord();
			cUser.m_szId = szId;
			cUser.m_szPw = szPw;
			cUser.m_szEmail = szEmail;

			// A new user owns song 0 and word set 0.
			StandInSongRecord cSong = new StandInSongRecord();
			cSong.m_iIndex = 0;
			cUser.m_xDicSong[0] = cSong;
			cUser.m_xSetLang.Add(0);

			m_xDicUser[szId] = cUser;
			return 1;
		}
	}

	// login.asp result codes: 1 ok, 2 wrong password, 3 no such id.
	public int Login(string szId, string szPw, out int iPassKey)
	{
		iPassKey = 0;
		lock (m_cLock)
		{
			StandInUserRecord cUser;
			if (!m_xDicUser.TryGetValue(szId, out cUser))
			{
				return 3;
			}
			if (!string.Equals(cUser.m_szPw, szPw, StringComparison.Ordinal))
			{
				return 2;
			}

			cUser.m_iPassKey = m_cRandom.Next(1, int.MaxValue);
			iPassKey = cUser.m_iPassKey;
			return 1;
		}
	}

	public bool HasEmail(string szEmail)
	{
		lock (m_cLock)
		{
			return FindByEmail(szEmail) != null;
		}
	}

	private StandInUserRecord FindByEmail(string szEmail)
	{
		foreach (StandInUserRecord cUser in m_xDicUser.Values)
		{
			if (string.Equals(cUser.m_szEmail, szEmail, StringComparison.OrdinalIgnoreCase))
			{
				return cUser;
			}
		}
		return null;
	}

	private static bool IsValidId(string szId)
	{
		if (szId.Length < 6 || szId.Length > 12)
		{
			return false;
		}
		foreach (char ch in szId)
		{
			bool bOk = (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') || (ch >= '0' && ch <= '9');
			if (!bOk)
			{
				return false;
			}
		}
		return true;
	}
}

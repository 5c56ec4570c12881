// Stand-in for the game's game server (the one src/ServerClient.cs talks to), not the real one.
// Frames are little-endian: identify (int32 0x2B871B9), command (int16), payload size (int16),
// payload. One thread per connection; the user store is locked for every access.

using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

internal class StandInGameServer : StandInListener
{
	// As in ServerClient.cs.
	private const int HEADER_IDENTIFY = 0x2B871B9;
	private const int HEADER_SIZE = 8;
	private const int LEN_USERID = 21;
	private const int MAX_RANKINGLIST = 10;

	private const short CLT_LOGIN = 1;
	private const short SVR_LOGIN = 2;
	private const short CLT_USERDATA = 11;
	private const short SVR_USERDATA = 12;
	private const short CLT_UPDATE_USERDATA = 21;
	private const short CLT_UPDATE_SONGDATA = 31;
	private const short SVR_UPDATE_SONGDATA = 32;
	private const short CLT_UPDATE_LANGDATA = 41;
	private const short SVR_UPDATE_LANGDATA = 42;
	private const short CLT_RANKING = 91;
	private const short SVR_RANKING = 92;
	private const short CLT_DUMMY = 254;

	private const byte SMSG_SUCCEED = 0;
	private const byte SMSG_MULTICONNECT = 1;
	private const byte SMSG_PASSKEYFAILED = 2;

	private StandInUserStore m_cStore;

	public StandInGameServer(StandInUserStore cStore, int iPort) : base(iPort)
	{
		m_cStore = cStore;
	}

	protected override void ServeClient(object oClient)
	{
		TcpClient cClient = (TcpClient)oClient;
		StandInUserRecord cUser = null;
		try
		{
			NetworkStream cStream = cClient.GetStream();
			byte[] aHeader = new byte[HEADER_SIZE];
			while (ReadExact(cStream, aHeader, HEADER_SIZE))
			{
				int iIdentify = BinaryPrimitives.ReadInt32LittleEndian(aHeader.AsSpan(0));
				short iCommand = BinaryPrimitives.ReadInt16LittleEndian(aHeader.AsSpan(4));
				short iSize = BinaryPrimitives.ReadInt16LittleEndian(aHeader.AsSpan(6));
				if (iIdentify != HEADER_IDENTIFY || iSize < 0)
				{
					break;
				}

				byte[] aPayload = new byte[iSize];
				if (!ReadExact(cStream, aPayload, iSize))
				{
					break;
				}

				StandInPacketReader cReader = new StandInPacketReader(aPayload);
				if (iCommand == CLT_LOGIN)
				{
					cUser = OnLogin(cStream, cClient, cReader, cUser);
				}
				else if (cUser != null)
				{
					OnCommand(cStream, cUser, iCommand, cReader);
				}
			}
		}
		catch (IOException)
		{
		}
		catch (SocketException)
		{
		}
		catch (ObjectDisposedException)
		{
		}
		finally
		{
			// A connection that closes ends that user's live session.
			if (cUser != null)
			{
				lock (m_cStore.m_cLock)
				{
					if (cUser.m_cSession == cClient)
					{
						cUser.m_cSession = null;
					}
				}
			}
			cClient.Close();
		}
	}

	// CLT_LOGIN: passkey int32, user id in 21 bytes. Returns the user once logged in.
	private StandInUserRecord OnLogin(Stream cStream, TcpClient cClient, StandInPacketReader cReader, StandInUserRecord cCurrent)
	{
		int iPassKey = cReader.GetInt();
		string szId = cReader.GetString(LEN_USERID);
		byte iResult;
		StandInUserRecord cUser;

		lock (m_cStore.m_cLock)
		{
			if (!m_cStore.m_xDicUser.TryGetValue(szId, out cUser) || cUser.m_iPassKey == 0 || cUser.m_iPassKey != iPassKey)
			{
				iResult = SMSG_PASSKEYFAILED;
			}
			else if (cUser.m_cSession != null)
			{
				iResult = SMSG_MULTICONNECT;
			}
			else
			{
				if (cCurrent != null && cCurrent.m_cSession == cClient)
				{
					cCurrent.m_cSession = null;
				}
				cUser.m_cSession = cClient;
				iResult = SMSG_SUCCEED;
			}
		}

		SendFrame(cStream, SVR_LOGIN, new byte[] { iResult });
		return iResult == SMSG_SUCCEED ? cUser : cCurrent;
	}

	private void OnCommand(Stream cStream, StandInUserRecord cUser, short iCommand, StandInPacketReader cReader)
	{
		switch (iCommand)
		{
			case CLT_USERDATA:
			{
				SendFrame(cStream, SVR_USERDATA, BuildUserData(cUser));
				break;
			}

			// song (byte), word set (byte), coins (int32), total score (int32); no answer.
			case CLT_UPDATE_USERDATA:
			{
				lock (m_cStore.m_cLock)
				{
					cUser.m_iCurSong = cReader.GetByte();
					cUser.m_iCurLang = cReader.GetByte();
					cUser.m_iCoin = cReader.GetInt();
					cUser.m_iTotalScore = cReader.GetInt();
				}
				break;
			}

			// index (byte), score, play count 0, 1, 2, coins received (int32 each).
			case CLT_UPDATE_SONGDATA:
			{
				StandInSongRecord cSong = new StandInSongRecord();
				cSong.m_iIndex = cReader.GetByte();
				cSong.m_iScore = cReader.GetInt();
				cSong.m_iPlayCount0 = cReader.GetInt();
				cSong.m_iPlayCount1 = cReader.GetInt();
				cSong.m_iPlayCount2 = cReader.GetInt();
				cSong.m_iTotalRcvCoin = cReader.GetInt();
				lock (m_cStore.m_cLock)
				{
					cUser.m_xDicSong[cSong.m_iIndex] = cSong;
				}
				SendFrame(cStream, SVR_UPDATE_SONGDATA, new byte[] { SMSG_SUCCEED });
				break;
			}

			// index (byte).
			case CLT_UPDATE_LANGDATA:
			{
				byte iIndex = cReader.GetByte();
				lock (m_cStore.m_cLock)
				{
					cUser.m_xSetLang.Add(iIndex);
				}
				SendFrame(cStream, SVR_UPDATE_LANGDATA, new byte[] { SMSG_SUCCEED });
				break;
			}

			// song (byte).
			case CLT_RANKING:
			{
				SendFrame(cStream, SVR_RANKING, BuildRanking(cUser, cReader.GetByte()));
				break;
			}

			case CLT_DUMMY:
			default:
				break;
		}
	}

	// SVR_USERDATA: current song (byte), word set (byte), coins (int32), total score (int32),
	// song count (byte), word set count (byte), then per song: index (byte), score, play count 0,
	// 1, 2, coins received (int32 each), then per word set: index (byte).
	private byte[] BuildUserData(StandInUserRecord cUser)
	{
		MemoryStream cData = new MemoryStream();
		lock (m_cStore.m_cLock)
		{
			cData.WriteByte(cUser.m_iCurSong);
			cData.WriteByte(cUser.m_iCurLang);
			WriteInt(cData, cUser.m_iCoin);
			WriteInt(cData, cUser.m_iTotalScore);
			cData.WriteByte((byte)cUser.m_xDicSong.Count);
			cData.WriteByte((byte)cUser.m_xSetLang.Count);
			foreach (StandInSongRecord cSong in cUser.m_xDicSong.Values)
			{
				cData.WriteByte(cSong.m_iIndex);
				WriteInt(cData, cSong.m_iScore);
				WriteInt(cData, cSong.m_iPlayCount0);
				WriteInt(cData, cSong.m_iPlayCount1);
				WriteInt(cData, cSong.m_iPlayCount2);
				WriteInt(cData, cSong.m_iTotalRcvCoin);
			}
			foreach (byte iLang in cUser.m_xSetLang)
			{
				cData.WriteByte(iLang);
			}
		}
		return cData.ToArray();
	}

	// SVR_RANKING: song (byte), own rank (int32), own best score (int32), then ten entries of
	// rank (int32), score (int32), user id (21 bytes); zeros past the last. Everyone who owns
	// the song is ranked, best score first (ties by id); own rank and score are 0 when the user
	// does not own it.
	private byte[] BuildRanking(StandInUserRecord cUser, byte iSong)
	{
		List<StandInUserRecord> xListUser = new List<StandInUserRecord>();
		MemoryStream cData = new MemoryStream();
		lock (m_cStore.m_cLock)
		{
			foreach (StandInUserRecord cOther in m_cStore.m_xDicUser.Values)
			{
				if (cOther.m_xDicSong.ContainsKey(iSong))
				{
					xListUser.Add(cOther);
				}
			}
			xListUser.Sort(delegate(StandInUserRecord a, StandInUserRecord b)
			{
				int iCompare = b.m_xDicSong[iSong].m_iScore.CompareTo(a.m_xDicSong[iSong].m_iScore);
				return iCompare != 0 ? iCompare : string.CompareOrdinal(a.m_szId, b.m_szId);
			});

			int iMyRank = xListUser.IndexOf(cUser) + 1;
			int iMyScore = iMyRank > 0 ? cUser.m_xDicSong[iSong].m_iScore : 0;

			cData.WriteByte(iSong);
			WriteInt(cData, iMyRank);
			WriteInt(cData, iMyScore);
			for (int iCnt = 0; iCnt < MAX_RANKINGLIST; iCnt++)
			{
				if (iCnt < xListUser.Count)
				{
					WriteInt(cData, iCnt + 1);
					WriteInt(cData, xListUser[iCnt].m_xDicSong[iSong].m_iScore);
					WriteString(cData, xListUser[iCnt].m_szId, LEN_USERID);
				}
				else
				{
					WriteInt(cData, 0);
					WriteInt(cData, 0);
					WriteString(cData, string.Empty, LEN_USERID);
				}
			}
		}
		return cData.ToArray();
	}

	internal static void SendFrame(Stream cStream, short iCommand, byte[] aPayload)
	{
		MemoryStream cFrame = new MemoryStream();
		byte[] aHeader = new byte[HEADER_SIZE];
		BinaryPrimitives.WriteInt32LittleEndian(aHeader.AsSpan(0), HEADER_IDENTIFY);
		BinaryPrimitives.WriteInt16LittleEndian(aHeader.AsSpan(4), iCommand);
		BinaryPrimitives.WriteInt16LittleEndian(aHeader.AsSpan(6), (short)aPayload.Length);
		cFrame.Write(aHeader, 0, HEADER_SIZE);
		cFrame.Write(aPayload, 0, aPayload.Length);
		byte[] aFrame = cFrame.ToArray();
		cStream.Write(aFrame, 0, aFrame.Length);
		cStream.Flush();
	}

	private static void WriteInt(Stream cStream, int iValue)
	{
		byte[] aValue = new byte[4];
		BinaryPrimitives.WriteInt32LittleEndian(aValue, iValue);
		cStream.Write(aValue, 0, 4);
	}

	// As ServerClient.SendData.AddToBuffer(string, length): UTF-8, cut to length - 1 bytes,
	// zero-filled, last byte 0.
	private static void WriteString(Stream cStream, string szText, int iLength)
	{
		byte[] aText = Encoding.UTF8.GetBytes(szText);
		byte[] aField = new byte[iLength];
		Array.Copy(aText, aField, Math.Min(aText.Length, iLength - 1));
		cStream.Write(aField, 0, iLength);
	}

	private static bool ReadExact(Stream cStream, byte[] aBuf, int iCount)
	{
		int iHave = 0;
		while (iHave < iCount)
		{
			int iRead = cStream.Read(aBuf, iHave, iCount - iHave);
			if (iRead <= 0)
			{
				return false;
			}
			iHave += iRead;
		}
		return true;
	}
}

// Reads a payload the way ServerClient's GetByte/GetInt/GetString do: a value past the end reads
// as 0 / empty.
internal class StandInPacketReader
{
	private byte[] m_aData;
	private int m_iPos;

	public StandInPacketReader(byte[] aData)
	{
		m_aData = aData;
		m_iPos = 0;
	}

	public byte GetByte()
	{
		if (m_iPos + 1 > m_aData.Length)
		{
			return 0;
		}
		return m_aData[m_iPos++];
	}

	public int GetInt()
	{
		if (m_iPos + 4 > m_aData.Length)
		{
			m_iPos = m_aData.Length;
			return 0;
		}
		int iValue = BinaryPrimitives.ReadInt32LittleEndian(m_aData.AsSpan(m_iPos));
		m_iPos += 4;
		return iValue;
	}

	// Text up to the first 0 byte of a fixed-size field.
	public string GetString(int iLength)
	{
		if (m_iPos + iLength > m_aData.Length)
		{
			m_iPos = m_aData.Length;
			return string.Empty;
		}
		int iEnd = m_iPos;
		while (iEnd < m_iPos + iLength && m_aData[iEnd] != 0)
		{
			iEnd++;
		}
		string szText = Encoding.UTF8.GetString(m_aData, m_iPos, iEnd - m_iPos);
		m_iPos += iLength;
		return szText;
	}
}

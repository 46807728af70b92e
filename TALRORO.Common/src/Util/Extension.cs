using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Text;
using System.Security.Cryptography;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Security.Permissions;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net;

namespace TALRORO.Common.Util
{
	public static class Extension
	{
public static TcpState GetState(this TcpClient tcpClient) 
{
  // Looks up the system TCP table by local endpoint only; Unknown when no row matches.
  var foo = IPGlobalProperties.GetIPGlobalProperties()
    .GetActiveTcpConnections()
    .FirstOrDefault(x => x.LocalEndPoint.Equals(tcpClient.Client.LocalEndPoint));
  return foo != null ? foo.State : TcpState.Unknown;
}

public static bool SocketConnected(this TcpClient tcpClient)
{
	// Matches both endpoints; true only for an Established row.
	TcpConnectionInformation foo = IPGlobalProperties.GetIPGlobalProperties()
		.GetActiveTcpConnections()
		.FirstOrDefault(x => x.LocalEndPoint.Equals(tcpClient.Client.LocalEndPoint) && 
		x.RemoteEndPoint.Equals(tcpClient.Client.RemoteEndPoint));

	TcpState state = foo != null ? foo.State : TcpState.Unknown;
	return state == TcpState.Established;
}

/// <summary>
/// 這個是 FNV-1a hash（32-bit）實作，常用於快速雜湊運算
///FNV offset basis: 2166136261
///FNV prime: 16777619
///所有 string 都先 ToLowerInvariant()（不分大小寫）
///以 char 為單位納入 hash 計算
///uint 運算（32-bit 無號整數）自動截斷 ≥ 2^32 的值，不需明確處理
/// </summary>
/// <param name="str"></param>
/// <returns></returns>
public static int GetStableHashCode(this string str)
{
    // Null and "" both hash to 0.
    if (string.IsNullOrEmpty(str))
        return 0;

    string lowerCase = str.ToLowerInvariant();		// 始終使用固定文化編碼

    unchecked  // 確保所有運算可溢位回卷，不用標準的安全算術，
    {				// 讓乘法或加法超出範圍時會循環繞回（0 ~ 2³² - 1）
        const uint FNV_OFFSET_BASIS_32 = 2166136261;   // 常數為標準 FNV-1a 公式，實現穩定 hash（不依 runtime / 平台）
	uint hash = FNV_OFFSET_BASIS_32;
	
        const uint FNV_PRIME_32 = 16777619;		// 32-bit FNV prime
        foreach (char c in lowerCase)   // 逐字元計算，產生一致 hash 結果
        {
            hash ^= c;
            hash *= FNV_PRIME_32;  // FNV prime, 輸出穩定可重現 hash 值
        }
        // The cast keeps the bits, so hashes of 2^31 and above come out negative.
        return (int)hash;
    }
}

public static string HashCode(this string str)
{
	// string.GetHashCode can differ between processes and runtimes; GetStableHashCode gives a
	// value that stays the same.
	return (str.ToLower().GetHashCode() + "");
}

		/// <summary>
		/// 讀取一行資料直到換行... 不過在目前這個版本使用 200ms 超時機制
		/// 不會讀到 \r\n 會只讀取 \r 換行以外的 \n 當成一般字元
		/// </summary>
		/// <param name="bReader"></param>
		/// <returns></returns>
		public static string ReadLine(this BinaryReader bReader)
		{
			return ReadLine(bReader, 200);
		}

		/// <summary>
		/// Read Line
		/// </summary>
		/// <param name="bReader"></param>
		/// <returns></returns>
		public static string ReadLine(this BinaryReader bReader, int timeout)
		{
			int buffsize = 1024;
			char []buff = new char [buffsize];
			int pos = 0;
			char[] buff2 = new char[2];
			StringBuilder sb = null;
			bool endLine = false;
			int total = 0;
			// Stops on shutdown; text read so far is still returned.
			while (!WellaNoSystem.Instance.IsShuttingDown)
			{
				// Reads two chars at a time; a line break is detected only as '\r' in either slot.
				int size = bReader.Read(buff2, 0, 2);
				if (size < 0) break;				// Error??
				if (size == 0)
				{
					// timeout counts milliseconds without data in 100 ms steps, e.g. 200 allows
					// two empty polls before giving up.
					if (total >= timeout) break;
					Thread.Sleep(100);
					total += 100;
				}
				else
				{
					total = 0;
					// The char after a trailing '\r' is read and dropped.
					if (size == 2 && buff2[1] == '\r')
					{
						buff[pos++] = buff2[0];
						bReader.ReadChar();		// this is the next char after '\r'
						endLine = true;
					}
					else if (buff2[0] == '\r')
					{
						// The second char of this pair is dropped with the '\r'.
						endLine = true;
					}
					else
					{
						buff[pos] = buff2[0];
						buff[pos + 1] = buff2[1];
						pos += size;
						// pos grows by at most 2 per step, so flushing at buffsize - 1 keeps both
						// writes inside buff.
						if (pos >= buffsize - 1)
						{
							if (sb == null)
								sb = new StringBuilder(buffsize + 80);
							sb.Append(buff, 0, pos);
							pos = 0;
						}
					}
					if (endLine)
					{
						if (sb == null)
						{
							if (pos > 0)
							{
								string retVal = new string(buff, 0, pos);
								return retVal;
							}
							else
								return String.Empty;			// Reace end, if buff is empty here, return String.Empty, NOT null
						}
						else
						{
							if (pos > 0)
								sb.Append(buff, 0, pos);
							return sb.ToString();
						}
					}
				}
			}
			// buff maybe empty...
			if(sb != null)
			{
				if (pos > 0)
					sb.Append(buff, 0, pos);
				return sb.ToString();
			}
			if(pos > 0)
			{
				string retVal = new string(buff, 0, pos);
				return retVal;
			}
			// Null only when nothing was read before the timeout, shutdown or a negative read.
			return null;			// Error... has been disconnected
		}

		public static HttpWebResponse GetResponseWithTimeout(this HttpWebRequest wr, int timeout)
		{
			DateTime start = DateTime.UtcNow;
			HttpWebResponse wRes = null;
			try
			{
				var asyncResult = wr.BeginGetResponse(null, null); // start
				// On timeout the request is aborted and a TimeoutException carries elapsed time
				// and URL; other errors propagate unchanged.
				if (!asyncResult.AsyncWaitHandle.WaitOne(timeout))
				{
					try { wr.Abort(); } catch { }
					var elapsed = (DateTime.UtcNow - start).TotalMilliseconds;
					throw new TimeoutException($"HTTP request timed out; elapsed={elapsed.ToString("F0")}ms; timeout={timeout}ms; URL={wr.RequestUri}");
				}

				wRes = (HttpWebResponse)wr.EndGetResponse(asyncResult);
			}
			catch
			{
				throw;
			}

			return wRes;
		}
	}
}

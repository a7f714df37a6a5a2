// Stand-in for the Unity engine (UnityEngine): headless; not the engine itself. WWW (real HTTP via HttpClient), WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// A GET (url only; a file:// url reads the local file) or a form POST, started at once on a background task. The coroutine that yields it resumes
	/// when isDone. error is null on success, "&lt;code&gt; &lt;reason&gt;" for an HTTP status of 400 or more (text/bytes
	/// still hold the body then), or the exception message when the request failed.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient s_Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

		private readonly string m_Url;
		private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		private volatile bool m_IsDone;
		private long m_Received;
		private long m_Length = -1;
		private byte[] m_Bytes = new byte[0];
		private string m_Error;
		private Encoding m_Encoding = Encoding.UTF8;
		private AssetBundle m_AssetBundle;

		public WWW(string url)
		{
			m_Url = url;
			Start(() => new HttpRequestMessage(HttpMethod.Get, url));
		}

		public WWW(string url, WWWForm form)
		{
			m_Url = url;
			byte[] body = form.data;
			Start(() =>
			{
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
				request.Content = new ByteArrayContent(body);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				return request;
			});
		}

		public override bool keepWaiting { get { return !m_IsDone; } }

		public string url { get { return m_Url; } }

		public bool isDone { get { return m_IsDone; } }

		/// <summary>Bytes received over Content-Length (0 while unknown), 1 when done.</summary>
		public float progress
		{
			get
			{
				if (m_IsDone) return 1f;
				long length = Interlocked.Read(ref m_Length);
				if (length <= 0) return 0f;
				return Math.Min(1f, Interlocked.Read(ref m_Received) / (float)length);
			}
		}

		public string error { get { return m_IsDone ? m_Error : null; } }

		public byte[] bytes { get { return m_IsDone ? m_Bytes : new byte[0]; } }

		public string text { get { return m_IsDone ? m_Encoding.GetString(m_Bytes) : ""; } }

		/// <summary>The downloaded bytes read as an asset bundle (once; later reads give the same bundle).</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (m_AssetBundle == null && m_IsDone && m_Error == null) m_AssetBundle = AssetBundle.LoadFromMemory(m_Bytes);
				return m_AssetBundle;
			}
		}

		/// <summary>A new blank texture; a PNG's own width and height are kept, anything else is 8x8.</summary>
		public Texture2D texture
		{
			get
			{
				byte[] b = bytes;
				if (b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G')
					return new Texture2D(ReadBigEndian(b, 16), ReadBigEndian(b, 20));
				return new Texture2D(8, 8);
			}
		}

		public void Dispose()
		{
			if (!m_IsDone) m_Cancel.Cancel();
		}

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			if (s == "") return "";
			if (e == null) return null;
			return WWWTranscoder.Encode(e.GetBytes(s), "+");
		}

		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }

		public static string UnEscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			if (s.IndexOf('%') == -1 && s.IndexOf('+') == -1) return s;
			return WWWTranscoder.Decode(s, e);
		}

		private void Start(Func<HttpRequestMessage> makeRequest)
		{
			CancellationToken token = m_Cancel.Token;
			Task.Run(async () =>
			{
				try
				{
					if (m_Url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
					{
						// Local files, as Unity's WWW reads them.
						m_Bytes = await File.ReadAllBytesAsync(new Uri(m_Url).LocalPath, token);
						m_IsDone = true;
						return;
					}
					using (HttpRequestMessage request = makeRequest())
					using (HttpResponseMessage response = await s_Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token))
					{
						long? length = response.Content.Headers.ContentLength;
						if (length.HasValue) Interlocked.Exchange(ref m_Length, length.Value);
						string charset = response.Content.Headers.ContentType != null ? response.Content.Headers.ContentType.CharSet : null;
						if (!string.IsNullOrEmpty(charset))
						{
							try { m_Encoding = Encoding.GetEncoding(charset.Trim('"')); } catch (ArgumentException) { }
						}
						using (Stream stream = await response.Content.ReadAsStreamAsync(token))
						using (MemoryStream buffer = new MemoryStream())
						{
							byte[] chunk = new byte[16384];
							int read;
							while ((read = await stream.ReadAsync(chunk, 0, chunk.Length, token)) > 0)
							{
								buffer.Write(chunk, 0, read);
								Interlocked.Add(ref m_Received, read);
							}
							m_Bytes = buffer.ToArray();
						}
						int status = (int)response.StatusCode;
						if (status >= 400) m_Error = status + " " + response.ReasonPhrase;
					}
				}
				catch (Exception ex)
				{
					m_Error = ex.Message;
				}
				m_IsDone = true;
			});
		}

		private static int ReadBigEndian(byte[] b, int at)
		{
			return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
		}
	}

	/// <summary>Form fields posted as application/x-www-form-urlencoded, as Unity does for plain fields.</summary>
	public class WWWForm
	{
		private readonly List<string> m_Names = new List<string>();
		private readonly List<string> m_Values = new List<string>();

		public void AddField(string fieldName, string value)
		{
			m_Names.Add(fieldName);
			m_Values.Add(value);
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < m_Names.Count; i++)
				{
					if (i > 0) sb.Append('&');
					sb.Append(WWWTranscoder.Encode(Encoding.UTF8.GetBytes(m_Names[i]), "%20"));
					sb.Append('=');
					sb.Append(WWWTranscoder.Encode(Encoding.UTF8.GetBytes(m_Values[i] ?? ""), "%20"));
				}
				return Encoding.ASCII.GetBytes(sb.ToString());
			}
		}
	}

	/// <summary>Unity's URL coding: bytes outside 33..126 and the characters @&amp;;:&lt;&gt;=?"'/\!#%+$,{}|^[]` become %xx
	/// (lower-case hex), a space becomes the given text. Decoding reads the text as ASCII.</summary>
	internal static class WWWTranscoder
	{
		private const string Forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
		private const string Hex = "0123456789abcdef";

		public static string Encode(byte[] input, string space)
		{
			StringBuilder sb = new StringBuilder(input.Length * 2);
			foreach (byte c in input)
			{
				if (c == 32) sb.Append(space);
				else if (c < 32 || c > 126 || Forbidden.IndexOf((char)c) >= 0) sb.Append('%').Append(Hex[c >> 4]).Append(Hex[c & 15]);
				else sb.Append((char)c);
			}
			return sb.ToString();
		}

		public static string Decode(string s, Encoding e)
		{
			byte[] input = Encoding.ASCII.GetBytes(s);
			MemoryStream output = new MemoryStream(input.Length);
			for (int i = 0; i < input.Length; i++)
			{
				if (input[i] == (byte)'+') output.WriteByte(32);
				else if (input[i] == (byte)'%' && i + 2 < input.Length)
				{
					output.WriteByte(HexPair(input[i + 1], input[i + 2]));
					i += 2;
				}
				else output.WriteByte(input[i]);
			}
			byte[] data = output.ToArray();
			return e.GetString(data, 0, data.Length);
		}

		private static byte HexPair(byte hi, byte lo)
		{
			int h = HexDigit(hi), l = HexDigit(lo);
			if (h < 0 || l < 0) return (byte)'?';
			return (byte)(h * 16 + l);
		}

		private static int HexDigit(byte c)
		{
			if (c >= '0' && c <= '9') return c - '0';
			if (c >= 'a' && c <= 'f') return c - 'a' + 10;
			if (c >= 'A' && c <= 'F') return c - 'A' + 10;
			return -1;
		}
	}
}

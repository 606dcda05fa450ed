// Stand-in for the Unity engine: WWW, WWWForm and a small UnityWebRequest doing real HTTP with HttpClient
// (only to this machine: 127.0.0.1 / localhost; any other host fails as an unreachable one).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	internal sealed class HttpResult
	{
		public int Code;
		public string Error;
		public byte[] Body = new byte[0];
		public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public volatile bool Done;
	}

	internal static class Http
	{
		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(100) };

		internal static bool IsLocal(string url)
		{
			Uri u;
			if (!Uri.TryCreate(url, UriKind.Absolute, out u)) return false;
			if (u.Scheme != "http" && u.Scheme != "https") return false;
			return u.Host == "127.0.0.1" || u.Host == "localhost" || u.Host == "[::1]" || u.Host == "::1";
		}

		internal static HttpResult Send(string method, string url, byte[] body, IDictionary<string, string> headers, CancellationToken cancel)
		{
			HttpResult r = new HttpResult();
			if (string.IsNullOrEmpty(url)) { r.Error = "Malformed URL"; r.Done = true; return r; }
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				try { r.Body = File.ReadAllBytes(new Uri(url).LocalPath); r.Code = 200; }
				catch (Exception e) { r.Error = "Couldn't open file " + url + ": " + e.Message; }
				r.Done = true;
				return r;
			}
			// Every host other than this machine fails here with a resolve error and a logged
			// warning, unlike Unity, which sends the request over the network.
			if (!IsLocal(url))
			{
				Debug.LogWarning("HTTP to " + url + " refused: only 127.0.0.1 is reachable here");
				r.Error = "Cannot resolve destination host";
				r.Done = true;
				return r;
			}
			Task.Run(async () =>
			{
				try
				{
					using (HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method), url))
					{
						string contentType = null;
						if (headers != null)
							foreach (KeyValuePair<string, string> h in headers)
							{
								if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) { contentType = h.Value; continue; }
								if (string.Equals(h.Key, "Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
								req.Headers.TryAddWithoutValidation(h.Key, h.Value);
							}
						if (body != null)
						{
							ByteArrayContent content = new ByteArrayContent(body);
							content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
							req.Content = content;
						}
						using (HttpResponseMessage resp = await s_Client.SendAsync(req, cancel).ConfigureAwait(false))
						{
							r.Body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
							r.Code = (int)resp.StatusCode;
							r.Headers["STATUS"] = "HTTP/" + resp.Version + " " + r.Code + " " + resp.ReasonPhrase;
							foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) r.Headers[h.Key] = string.Join(", ", h.Value);
							foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) r.Headers[h.Key] = string.Join(", ", h.Value);
							if (r.Code < 200 || r.Code > 299) r.Error = r.Code + " " + resp.ReasonPhrase;
						}
					}
				}
				catch (OperationCanceledException) { r.Error = cancel.IsCancellationRequested ? "Request aborted" : "Request timeout"; }
				catch (HttpRequestException e) { r.Error = e.InnerException is System.Net.Sockets.SocketException ? "Cannot connect to destination host" : e.Message; }
				catch (Exception e) { r.Error = e.Message; }
				finally { r.Done = true; }
			});
			return r;
		}

		internal static string Text(byte[] bytes)
		{
			if (bytes == null || bytes.Length == 0) return "";
			string s = Encoding.UTF8.GetString(bytes);
			return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
		}
	}


	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly HttpResult m_Result;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		readonly string m_Url;
		Texture2D m_Texture;
		AssetBundle m_Bundle;

		public WWW(string url) { m_Url = url; m_Result = Http.Send("GET", url, null, null, m_Cancel.Token); }
		public WWW(string url, WWWForm form)
		{
			m_Url = url;
			m_Result = form == null ? Http.Send("GET", url, null, null, m_Cancel.Token) : Http.Send("POST", url, form.data, form.headers, m_Cancel.Token);
		}
		public WWW(string url, byte[] postData) { m_Url = url; m_Result = Http.Send(postData == null ? "GET" : "POST", url, postData, null, m_Cancel.Token); }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) { m_Url = url; m_Result = Http.Send(postData == null ? "GET" : "POST", url, postData, headers, m_Cancel.Token); }
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			m_Url = url;
			Dictionary<string, string> h = new Dictionary<string, string>();
			if (headers != null) foreach (DictionaryEntry e in headers) h[e.Key.ToString()] = e.Value == null ? "" : e.Value.ToString();
			m_Result = Http.Send(postData == null ? "GET" : "POST", url, postData, h, m_Cancel.Token);
		}

		/// <summary>
		/// The version, hash and crc arguments are ignored and nothing is cached: each call is a
		/// fresh download, unlike Unity, which keeps the download in its cache.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) { return new WWW(url); }
		public static string EscapeURL(string s) { return s == null ? null : WebUtility.UrlEncode(s); }
		/// <summary>
		/// The encoding argument is ignored and UTF-8 is always used, unlike Unity, which escapes
		/// with the given encoding.
		/// </summary>
		public static string EscapeURL(string s, Encoding e) { return EscapeURL(s); }
		public static string UnEscapeURL(string s) { return s == null ? null : WebUtility.UrlDecode(s); }
		public static string UnEscapeURL(string s, Encoding e) { return UnEscapeURL(s); }

		public override bool keepWaiting { get { return !m_Result.Done; } }
		public bool isDone { get { return m_Result.Done; } }
		public string url { get { return m_Url; } }
		/// <summary>
		/// While the request runs this reports a fixed 0.5, unlike Unity, which reports the real
		/// share of bytes moved.
		/// </summary>
		public float progress { get { return m_Result.Done ? 1f : 0.5f; } }
		public float uploadProgress { get { return m_Result.Done ? 1f : 0.5f; } }
		public int bytesDownloaded { get { return m_Result.Done ? m_Result.Body.Length : 0; } }
		public ThreadPriority threadPriority { get; set; }
		public string error { get { return m_Result.Done ? m_Result.Error : null; } }
		public byte[] bytes { get { return m_Result.Done ? m_Result.Body : new byte[0]; } }
		public string text { get { return m_Result.Done ? Http.Text(m_Result.Body) : ""; } }
		public Dictionary<string, string> responseHeaders { get { return m_Result.Done ? m_Result.Headers : new Dictionary<string, string>(); } }
		public int responseCode { get { return m_Result.Code; } }
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null) { m_Texture = new Texture2D(2, 2); m_Texture.name = m_Url; if (m_Result.Done) m_Texture.LoadImage(m_Result.Body); }
				return m_Texture;
			}
		}
		public Texture2D textureNonReadable { get { return texture; } }
		public AssetBundle assetBundle { get { if (m_Bundle == null && m_Result.Done && m_Result.Error == null) m_Bundle = AssetBundle.LoadFromMemory(m_Result.Body); return m_Bundle; } }
		public AudioClip audioClip { get { return GetAudioClip(); } }
		/// <summary>
		/// The downloaded bytes are never decoded: every overload returns a new clip with no
		/// samples, unlike Unity, which builds the clip from the response.
		/// </summary>
		public AudioClip GetAudioClip() { return AudioClip.Create(m_Url ?? "clip", 0, 1, 44100, false); }
		public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(); }
		public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(); }
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) { return GetAudioClip(); }
		public void LoadImageIntoTexture(Texture2D texture) { if (texture != null && m_Result.Done) texture.LoadImage(m_Result.Body); }
		public void Dispose() { if (!m_Result.Done) m_Cancel.Cancel(); }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> m_Fields = new List<KeyValuePair<string, byte[]>>();
		readonly List<string> m_FileNames = new List<string>();
		readonly List<string> m_Types = new List<string>();
		bool m_Multipart;
		readonly string m_Boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e) { m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, (e ?? Encoding.UTF8).GetBytes(value ?? ""))); m_FileNames.Add(null); m_Types.Add(null); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_Multipart = true;
			m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents ?? new byte[0]));
			m_FileNames.Add(fileName ?? (fieldName + ".dat"));
			m_Types.Add(mimeType ?? "application/octet-stream");
		}
		public Dictionary<string, string> headers
		{
			get
			{
				return new Dictionary<string, string> { { "Content-Type", m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded" } };
			}
		}
		public byte[] data
		{
			get
			{
				MemoryStream ms = new MemoryStream();
				if (!m_Multipart)
				{
					for (int i = 0; i < m_Fields.Count; i++)
					{
						if (i > 0) ms.WriteByte((byte)'&');
						byte[] k = Encoding.UTF8.GetBytes(WebUtility.UrlEncode(m_Fields[i].Key) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(m_Fields[i].Value)));
						ms.Write(k, 0, k.Length);
					}
					return ms.ToArray();
				}
				for (int i = 0; i < m_Fields.Count; i++)
				{
					StringBuilder sb = new StringBuilder();
					sb.Append("--").Append(m_Boundary).Append("\r\n");
					sb.Append("Content-Disposition: form-data; name=\"").Append(m_Fields[i].Key).Append('"');
					if (m_FileNames[i] != null) sb.Append("; filename=\"").Append(m_FileNames[i]).Append('"');
					sb.Append("\r\n");
					sb.Append("Content-Type: ").Append(m_Types[i] ?? "text/plain; charset=\"utf-8\"").Append("\r\n\r\n");
					byte[] head = Encoding.UTF8.GetBytes(sb.ToString());
					ms.Write(head, 0, head.Length);
					ms.Write(m_Fields[i].Value, 0, m_Fields[i].Value.Length);
					ms.Write(new byte[] { 13, 10 }, 0, 2);
				}
				byte[] end = Encoding.UTF8.GetBytes("--" + m_Boundary + "--\r\n");
				ms.Write(end, 0, end.Length);
				return ms.ToArray();
			}
		}
	}
}

namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public class DownloadHandler : IDisposable
	{
		internal HttpResult m_Result;
		public bool isDone { get { return m_Result != null && m_Result.Done; } }
		public byte[] data { get { return isDone ? m_Result.Body : null; } }
		public string text { get { return isDone ? Http.Text(m_Result.Body) : null; } }
		public void Dispose() { }
	}
	public class DownloadHandlerBuffer : DownloadHandler { }
	public class DownloadHandlerTexture : DownloadHandler
	{
		public DownloadHandlerTexture() { }
		public DownloadHandlerTexture(bool readable) { }
		public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); if (isDone) t.LoadImage(m_Result.Body); return t; } }
		public static Texture2D GetContent(UnityWebRequest www) { DownloadHandlerTexture d = www.downloadHandler as DownloadHandlerTexture; return d != null ? d.texture : null; }
	}
	public class UploadHandler : IDisposable
	{
		internal byte[] m_Data;
		public byte[] data { get { return m_Data; } }
		public string contentType { get; set; }
		public void Dispose() { }
	}
	public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { m_Data = data; } }

	public static class UnityWebRequestTexture
	{
		public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(), null); }
		public static UnityWebRequest GetTexture(string uri, bool nonReadable) { return GetTexture(uri); }
	}

	public class UnityWebRequest : IDisposable
	{
		public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
		public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbDELETE = "DELETE";
		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		HttpResult m_Result;

		public UnityWebRequest() { method = "GET"; }
		public UnityWebRequest(string url) : this() { this.url = url; }
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

		public string url { get; set; }
		public Uri uri { get { return new Uri(url); } set { url = value.ToString(); } }
		public string method { get; set; }
		/// <summary>
		/// The value is never read: requests wait for HttpClient's fixed 100-second limit, unlike
		/// Unity, which aborts after this many seconds.
		/// </summary>
		public int timeout { get; set; }
		/// <summary>
		/// The value is never read: redirects are left to HttpClient's own limit.
		/// </summary>
		public int redirectLimit { get; set; } = 32;
		public bool chunkedTransfer { get; set; }
		public bool useHttpContinue { get; set; }
		public bool disposeDownloadHandlerOnDispose { get; set; } = true;
		public bool disposeUploadHandlerOnDispose { get; set; } = true;
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public bool isDone { get { return m_Result != null && m_Result.Done; } }
		public long responseCode { get { return isDone ? m_Result.Code : 0; } }
		public string error { get { return isDone ? m_Result.Error : null; } }
		public bool isNetworkError { get { return isDone && m_Result.Error != null && m_Result.Code == 0; } }
		public bool isHttpError { get { return isDone && m_Result.Code >= 400; } }
		public Result result { get { return !isDone ? Result.InProgress : m_Result.Error == null ? Result.Success : m_Result.Code == 0 ? Result.ConnectionError : Result.ProtocolError; } }
		public float downloadProgress { get { return isDone ? 1f : 0f; } }
		public float uploadProgress { get { return isDone ? 1f : 0f; } }
		public ulong downloadedBytes { get { return isDone ? (ulong)m_Result.Body.Length : 0; } }

		public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }
		public string GetRequestHeader(string name) { string v; return m_Headers.TryGetValue(name, out v) ? v : null; }
		public string GetResponseHeader(string name) { string v; return isDone && m_Result.Headers.TryGetValue(name, out v) ? v : null; }
		public Dictionary<string, string> GetResponseHeaders() { return isDone ? m_Result.Headers : null; }

		/// <summary>
		/// A second call starts a new request and replaces the result, unlike Unity, which throws
		/// an InvalidOperationException when a request is sent twice.
		/// </summary>
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			Dictionary<string, string> h = new Dictionary<string, string>(m_Headers);
			if (uploadHandler != null && uploadHandler.contentType != null && !h.ContainsKey("Content-Type")) h["Content-Type"] = uploadHandler.contentType;
			m_Result = Http.Send(method ?? "GET", url, uploadHandler == null ? null : uploadHandler.data, h, m_Cancel.Token);
			// A request made without a download handler still gets a buffer here, unlike Unity,
			// where downloadHandler stays null and no body is kept.
			if (downloadHandler == null) downloadHandler = new DownloadHandlerBuffer();
			downloadHandler.m_Result = m_Result;
			UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation { webRequest = this };
			HttpResult r = m_Result;
			op.m_Activate = () => { if (r.Done) op.Finish(); };
			if (r.Done) op.Finish(); else Engine.s_Operations.Add(op);
			return op;
		}
		[Obsolete] public AsyncOperation Send() { return SendWebRequest(); }
		public void Abort() { m_Cancel.Cancel(); }
		/// <summary>
		/// Nothing is released and the dispose flags are ignored, unlike Unity, which frees the
		/// request and disposes its handlers when those flags are set.
		/// </summary>
		public void Dispose() { }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null); }
		public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, "DELETE"); }
		public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, "HEAD"); }
		public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest(uri, "PUT", new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData)); }
		public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? "")); }
		public static UnityWebRequest Post(string uri, string postData)
		{
			return new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = "application/x-www-form-urlencoded" });
		}
		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			UnityWebRequest r = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
			foreach (KeyValuePair<string, string> h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
			return r;
		}
		public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
		{
			WWWForm f = new WWWForm();
			foreach (KeyValuePair<string, string> p in formFields) f.AddField(p.Key, p.Value);
			return Post(uri, f);
		}
		public static string EscapeURL(string s) { return WWW.EscapeURL(s); }
		public static string UnEscapeURL(string s) { return WWW.UnEscapeURL(s); }
	}
}

// Stand-in for the game's web server: HTTP on 127.0.0.1, everything in memory. Every answer is a JSON object
// {"code": status, "data": object or array, "message": text} sent with HTTP 200, as the game's PR_Resource parsers
// read it. Requests come as GET query strings or POST forms (url-encoded or multipart).
// Route groups live in their own files as parts of this partial class: a method marked [Route("POST", "/path")]
// taking a Request and returning a JObject is found at construction; nothing else needs registering.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class RouteAttribute : Attribute
	{
		public string Method { get; }
		public string Path { get; }

		public RouteAttribute(string method, string path)
		{
			Method = method.ToUpperInvariant();
			Path = path;
		}
	}

	// One request: method, path and its parameters (query string and form fields together).
	public class Request
	{
		public string Method;
		public string Path;
		public Dictionary<string, string> Params = new Dictionary<string, string>();

		public string this[string name]
		{
			get { string value; return Params.TryGetValue(name, out value) ? value : string.Empty; }
		}

		public long Long(string name)
		{
			double value;
			return double.TryParse(this[name], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? (long)value : 0;
		}

		public double Double(string name)
		{
			double value;
			return double.TryParse(this[name], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		public bool Bool(string name)
		{
			return this[name] == "true" || this[name] == "1";
		}
	}

	public partial class GameServer
	{
		readonly Dictionary<string, Func<Request, JObject>> routes = new Dictionary<string, Func<Request, JObject>>();
		readonly object stateLock = new object();
		HttpListener listener;
		Thread thread;

		public int Port { get; private set; }
		public string Url { get { return "http://127.0.0.1:" + Port; } }

		public GameServer()
		{
			foreach (MethodInfo method in typeof(GameServer).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				foreach (RouteAttribute route in method.GetCustomAttributes<RouteAttribute>())
					routes[route.Method + " " + route.Path] = (Func<Request, JObject>)method.CreateDelegate(typeof(Func<Request, JObject>), this);
			}
			LoadData();
		}

		public void Start(int port)
		{
			Port = port;
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			thread = new Thread(Listen) { IsBackground = true, Name = "GameServer" };
			thread.Start();
		}

		public void Stop()
		{
			if (listener == null)
				return;
			listener.Close();
			listener = null;
		}

		void Listen()
		{
			HttpListener current = listener;
			while (current != null && current.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = current.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Serve(context));
			}
		}

		void Serve(HttpListenerContext context)
		{
			JObject answer;
			try
			{
				Request request = Read(context.Request);
				answer = Handle(request);
			}
			catch (Exception e)
			{
				answer = Error(500, e.Message);
			}
			byte[] body = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
			try
			{
				context.Response.StatusCode = 200;
				context.Response.ContentType = "application/json; charset=utf-8";
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
			catch (Exception)
			{
			}
		}

		// Runs one request against the state (also usable without HTTP).
		public JObject Handle(Request request)
		{
			Func<Request, JObject> route;
			if (!routes.TryGetValue(request.Method + " " + request.Path, out route))
				return Error(404, "No such path: " + request.Method + " " + request.Path);
			lock (stateLock)
			{
				return route(request);
			}
		}

		static Request Read(HttpListenerRequest http)
		{
			Request request = new Request { Method = http.HttpMethod.ToUpperInvariant(), Path = http.Url.AbsolutePath.TrimEnd('/') };
			if (request.Path == string.Empty)
				request.Path = "/";
			AddUrlEncoded(request, http.Url.Query.TrimStart('?'));
			if (!http.HasEntityBody)
				return request;
			string body;
			using (StreamReader reader = new StreamReader(http.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			string type = http.ContentType ?? string.Empty;
			if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
				AddMultipart(request, body, type);
			else
				AddUrlEncoded(request, body);
			return request;
		}

		static void AddUrlEncoded(Request request, string text)
		{
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0)
					continue;
				int equals = pair.IndexOf('=');
				string name = WebUtility.UrlDecode(equals < 0 ? pair : pair.Substring(0, equals));
				string value = equals < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(equals + 1));
				request.Params[name] = value;
			}
		}

		static void AddMultipart(Request request, string body, string contentType)
		{
			int at = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if (at < 0)
				return;
			string boundary = "--" + contentType.Substring(at + 9).Trim().Trim('"');
			foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None))
			{
				int headersEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
				if (headersEnd < 0)
					continue;
				string headers = part.Substring(0, headersEnd);
				int nameAt = headers.IndexOf("name=", StringComparison.OrdinalIgnoreCase);
				if (nameAt < 0)
					continue;
				string name = headers.Substring(nameAt + 5).Split(';', '\r', '\n')[0].Trim().Trim('"');
				string value = part.Substring(headersEnd + 4);
				if (value.EndsWith("\r\n"))
					value = value.Substring(0, value.Length - 2);
				request.Params[name] = value;
			}
		}

		// Answers

		public static JObject Ok(JToken data = null)
		{
			JObject answer = new JObject { { "code", 200 } };
			if (data != null)
				answer["data"] = data;
			return answer;
		}

		public static JObject Error(int code, string message, JToken data = null)
		{
			JObject answer = new JObject { { "code", code }, { "message", message } };
			if (data != null)
				answer["data"] = data;
			return answer;
		}

		public static string NewId()
		{
			return Guid.NewGuid().ToString("N").Substring(0, 24);
		}

		public static string Now()
		{
			return DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
		}

		[Route("GET", "/ping")]
		JObject Ping(Request request)
		{
			return Ok(new JObject { { "time", Now() } });
		}
	}
}

// Stands in for the game's web API server and asset bundle server: HttpListener on 127.0.0.1 over the world data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// POST /api/&lt;endpoint&gt; with form fields answers {"response":{"head":{"status","message"},"body":{...}}};
	/// an error answers HTTP 400 with status 1 and the message. GET /assetbundles/manifest answers the manifest,
	/// GET /assetbundles/&lt;name&gt; a blank bundle. One request at a time, under one lock on the world.
	/// </summary>
	public sealed class Server : IDisposable
	{
		private static readonly System.Text.Json.JsonSerializerOptions Json = new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		private readonly Api _api;
		private HttpListener _listener;
		private Thread _thread;
		private int _port;

		public Server(string worldPath = null)
		{
			string path = worldPath ?? Path.Combine(AppContext.BaseDirectory, "data", "world.json");
			_api = new Api(JsonNode.Parse(File.ReadAllText(path)).AsObject());
			Jalriren.Battle.Solo.RaidBattleHost.Clear();
		}

		/// <summary>"http://127.0.0.1:&lt;port&gt;" once started.</summary>
		public string Url
		{
			get { return "http://127.0.0.1:" + _port; }
		}

		/// <summary>Starts listening on 127.0.0.1 (port 0: a free one) and returns the port taken.</summary>
		public int Start(int port = 0)
		{
			for (int attempt = 0; _listener == null; attempt++)
			{
				_port = port;
				if (port == 0)
				{
					TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
					probe.Start();
					_port = ((IPEndPoint)probe.LocalEndpoint).Port;
					probe.Stop();
				}
				HttpListener listener = new HttpListener();
				listener.Prefixes.Add(Url + "/");
				try
				{
					listener.Start();
					_listener = listener;
				}
				catch (HttpListenerException)
				{
					// A free port taken meanwhile by someone else: try another one.
					if (port != 0 || attempt >= 5)
					{
						throw;
					}
				}
			}
			_api.url = Url;
			_thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			_thread.Start();
			return _port;
		}

		/// <summary>
		/// Billing stand-in: the shop answers unpaid until a test records a payment here; the paid charge points are
		/// added to the player's point and shown by payment_shop/buy_information.
		/// </summary>
		public void Pay(int playerId, int chargePoint)
		{
			lock (_api)
			{
				_api.Pay(playerId, chargePoint);
			}
		}

		public void Dispose()
		{
			if (_listener != null)
			{
				_listener.Close();
				_listener = null;
			}
		}

		private void Loop()
		{
			while (_listener != null && _listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = _listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Handle(context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("GameServer: " + e);
				}
			}
		}

		private void Handle(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath.Trim('/');
			int code = 200;
			byte[] bytes;
			string type = "application/json";
			if (path.StartsWith("assetbundles/"))
			{
				string name = Uri.UnescapeDataString(path.Substring("assetbundles/".Length));
				lock (_api)
				{
					if (name == "manifest")
					{
						bytes = Encoding.UTF8.GetBytes(_api.Manifest().ToJsonString(Json));
					}
					else if (_api.HasBundle(name))
					{
						bytes = Encoding.UTF8.GetBytes("blank bundle " + name);
						type = "application/octet-stream";
					}
					else
					{
						code = 404;
						bytes = Encoding.UTF8.GetBytes("no bundle " + name);
						type = "text/plain";
					}
				}
			}
			else
			{
				Dictionary<string, string> form = ReadForm(context.Request);
				JsonObject head = new JsonObject { ["status"] = 0, ["message"] = "" };
				JsonObject body;
				lock (_api)
				{
					try
					{
						body = _api.Call(path.StartsWith("api/") ? path.Substring(4) : path, form);
					}
					catch (Exception e)
					{
						ApiException api = e as ApiException;
						code = api != null ? api.httpCode : 500;
						head["status"] = 1;
						head["message"] = e.Message;
						body = new JsonObject();
						if (api == null)
						{
							Console.Error.WriteLine("GameServer: " + path + ": " + e);
						}
					}
				}
				JsonObject answer = new JsonObject { ["response"] = new JsonObject { ["head"] = head, ["body"] = Api.Strip(body) } };
				bytes = Encoding.UTF8.GetBytes(answer.ToJsonString(Json));
			}
			context.Response.StatusCode = code;
			context.Response.ContentType = type;
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.OutputStream.Close();
		}

		private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			string text = request.Url.Query.TrimStart('?');
			if (request.HasEntityBody)
			{
				using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				{
					text = text + "&" + reader.ReadToEnd();
				}
			}
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
				form[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
			}
			return form;
		}
	}

	/// <summary>An answer with HTTP 4xx, head.status 1 and the message.</summary>
	public class ApiException : Exception
	{
		public readonly int httpCode;

		public ApiException(string message, int httpCode = 400) : base(message)
		{
			this.httpCode = httpCode;
		}
	}
}

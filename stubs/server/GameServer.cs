// Stand-in for the game's web servers (game API, ranking, events, the offer wall's RewardService):
// a local HTTP server that keeps each device's data as JSON files under its data folder and
// answers from what was posted, what is kept and the settings (settings.json beside the program,
// overridden key by key by settings.json in the data folder, read on each request).
// A request is routed on the last two segments of its path (Routes.cs lists them).

namespace GameServerStub {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Net;
	using System.Net.Sockets;
	using System.Text;
	using System.Text.Encodings.Web;
	using System.Text.Json;
	using System.Text.Json.Nodes;
	using System.Threading;

	public sealed class GameServer : IDisposable {
		readonly HttpListener listener = new HttpListener();
		readonly string dir;
		static readonly object gate = new object();

		public string Url { get; }

		GameServer(string dataDir) {
			dir = Path.GetFullPath(dataDir);
			Directory.CreateDirectory(Path.Combine(dir, "devices"));
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port;
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			new Thread(Loop) { IsBackground = true, Name = "GameServer" }.Start();
		}

		public static GameServer Start(string dataDir) {
			return new GameServer(dataDir);
		}

		public void Dispose() {
			try { listener.Close(); } catch (ObjectDisposedException) { }
		}

		void Loop() {
			while (listener.IsListening) {
				HttpListenerContext c;
				try { c = listener.GetContext(); } catch (Exception) { return; }
				try { Handle(c); } catch (Exception) { }
			}
		}

		void Handle(HttpListenerContext c) {
			var segs = c.Request.Url.AbsolutePath.Trim('/').Split('/');
			string key = segs.Length >= 2 ? segs[segs.Length - 2] + "/" + segs[segs.Length - 1] : segs[0];
			int code = 200;
			string body = "";
			if (!Routes.Table.TryGetValue(key, out var route)) {
				code = 404;
			} else {
				var form = ReadForm(c.Request);
				try {
					JsonObject reply;
					lock (gate) {
						using (FileLock()) reply = route(new Req(this, form, Settings()));
					}
					body = reply.ToJsonString(Json.Out);
				} catch (BadRequest) {
					code = 400;
				} catch (Exception) {
					code = 500;
				}
			}
			var bytes = Encoding.UTF8.GetBytes(body);
			c.Response.StatusCode = code;
			c.Response.ContentType = "application/json; charset=utf-8";
			c.Response.ContentLength64 = bytes.Length;
			c.Response.OutputStream.Write(bytes, 0, bytes.Length);
			c.Response.Close();
		}

		static Dictionary<string, string> ReadForm(HttpListenerRequest r) {
			var form = new Dictionary<string, string>();
			string text = r.Url.Query.TrimStart('?');
			if (r.HasEntityBody) {
				using (var s = new StreamReader(r.InputStream, Encoding.UTF8)) text += "&" + s.ReadToEnd();
			}
			foreach (var pair in text.Split('&')) {
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string k = Unescape(eq < 0 ? pair : pair.Substring(0, eq));
				form[k] = eq < 0 ? "" : Unescape(pair.Substring(eq + 1));
			}
			return form;
		}

		static string Unescape(string s) {
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}

		// Two servers (two game processes) may share one data folder: a lock file keeps them apart.
		IDisposable FileLock() {
			string path = Path.Combine(dir, ".lock");
			for (int i = 0; ; i++) {
				try {
					return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
				} catch (IOException) when (i < 1000) {
					Thread.Sleep(10);
				}
			}
		}

		JsonObject Settings() {
			var s = ReadJson(Path.Combine(AppContext.BaseDirectory, "settings.json")) ?? new JsonObject();
			var over = ReadJson(Path.Combine(dir, "settings.json"));
			if (over != null) {
				foreach (var kv in over) s[kv.Key] = kv.Value?.DeepClone();
			}
			return s;
		}

		static JsonObject ReadJson(string path) {
			if (!File.Exists(path)) return null;
			return JsonNode.Parse(File.ReadAllText(path), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }) as JsonObject;
		}

		string DevicePath(string id) {
			return Path.Combine(dir, "devices", Uri.EscapeDataString(id) + ".json");
		}

		internal Device Load(string id) {
			string path = DevicePath(id);
			if (!File.Exists(path)) return new Device { id = id };
			return JsonSerializer.Deserialize<Device>(File.ReadAllText(path), Json.Store);
		}

		internal void Save(Device d) {
			File.WriteAllText(DevicePath(d.id), JsonSerializer.Serialize(d, Json.Store));
		}

		internal List<Device> All() {
			var list = new List<Device>();
			foreach (var f in Directory.GetFiles(Path.Combine(dir, "devices"), "*.json")) {
				list.Add(JsonSerializer.Deserialize<Device>(File.ReadAllText(f), Json.Store));
			}
			return list;
		}
	}

	sealed class BadRequest : Exception { }

	static class Json {
		public static readonly JsonSerializerOptions Out = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		public static readonly JsonSerializerOptions Store = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	}

	// What is kept for one device id.
	sealed class Device {
		public string id;
		public int userId;
		public string registeredId;
		public int deleteFlg;
		public Dictionary<string, string> status = new Dictionary<string, string>(); // the fields last posted to updateUserStatus
		public string statusTime;
		public string cats;                                                            // cat_state of updateCatStatus2
		public Dictionary<string, int[]> furniture = new Dictionary<string, int[]>();   // "h1Array" etc.
		public string changeCode, changeExpiry;
		public Dictionary<string, Dictionary<string, int>> scores = new Dictionary<string, Dictionary<string, int>>(); // day -> stage -> best clear score
		public Dictionary<string, int> eventScores = new Dictionary<string, int>();
		public Dictionary<string, string> eventTimes = new Dictionary<string, string>();
		public string facebookId;
		public List<string> invited = new List<string>();
		public Dictionary<string, int> lineSends = new Dictionary<string, int>();      // "type day" -> count
		public Dictionary<string, string> installs = new Dictionary<string, string>(); // offer-wall package -> install time
		public List<int> claimed = new List<int>();
		public List<int> seen = new List<int>();
		public List<Dictionary<string, string>> log = new List<Dictionary<string, string>>(); // logins, actions, item logs
	}

	// One request: its form fields, the settings, the store.
	sealed class Req {
		public readonly GameServer Server;
		public readonly Dictionary<string, string> Form;
		public readonly JsonObject Settings;
		public readonly DateTime Now = DateTime.Now;

		public Req(GameServer server, Dictionary<string, string> form, JsonObject settings) {
			Server = server;
			Form = form;
			Settings = settings;
		}

		public string Get(string name) {
			if (!Form.TryGetValue(name, out var v) || v.Length == 0) throw new BadRequest();
			return v;
		}

		public string Opt(string name) {
			return Form.TryGetValue(name, out var v) && v.Length > 0 ? v : null;
		}

		public int Int(string name, int def = 0) {
			var v = Opt(name);
			return v != null && int.TryParse(v, out int i) ? i : def;
		}

		public Device Device() {
			return Server.Load(Get("device_id"));
		}

		public JsonArray List(string key) {
			return Settings[key] as JsonArray ?? new JsonArray();
		}
	}
}

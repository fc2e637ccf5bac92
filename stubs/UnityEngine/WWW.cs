// Engine stand-in: web requests. Every address the game names is sent to the game server set by
// GAME_SERVER (the URL's path kept), so the requests land on this machine. The request completes
// before the constructor returns; a coroutine that yields it goes on in the next frame.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		public string url { get; private set; }
		public string text { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		public Texture2D texture { get { Texture2D t = new Texture2D(0, 0); t.LoadImage(bytes); return t; } }
		public Texture2D textureNonReadable { get { return texture; } }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			string path = url;
			Uri uri;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri)) path = uri.PathAndQuery;
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			string method = form == null ? "GET" : "POST";
			text = "";
			bytes = new byte[0];
			try
			{
				if (string.IsNullOrEmpty(server)) throw new InvalidOperationException("no game server (GAME_SERVER)");
				string target = server.TrimEnd('/') + path;
				HttpResponseMessage r = form == null ? client.GetAsync(target).Result
					: client.PostAsync(target, new FormUrlEncodedContent(form.fields)).Result;
				bytes = r.Content.ReadAsByteArrayAsync().Result;
				text = System.Text.Encoding.UTF8.GetString(bytes);
				if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
				Engine.Print("http: " + method + " " + path + " " + (int)r.StatusCode);
			}
			catch (Exception e)
			{
				error = (e.InnerException ?? e).Message;
				Engine.Print("http: " + method + " " + path + " failed: " + error);
			}
			isDone = true;
		}

		public void Dispose() { }
	}
}

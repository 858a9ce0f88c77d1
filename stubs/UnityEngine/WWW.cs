// Stands in for the Unity engine: WWW downloads, asset bundles (a text format, see below) and the assets in them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	// Reads file:// paths at once and fetches http:// addresses in the background (through the http_proxy setting).
	public class WWW : IDisposable
	{
		internal static int pending;
		static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		byte[] data;
		string err;
		float prog;
		AssetBundle bundle;

		readonly string url;

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("file://"))
			{
				string path = url.Substring("file://".Length);
				if (File.Exists(path)) data = File.ReadAllBytes(path); else err = "Couldn't open file " + path;
				Finish();
			}
			else if (url.StartsWith("http://") || url.StartsWith("https://"))
			{
				Interlocked.Increment(ref pending);
				Task.Run(Fetch);
			}
			else
			{
				err = "Unsupported URL " + url;
				Finish();
			}
		}

		async Task Fetch()
		{
			try
			{
				using (HttpResponseMessage res = await Client().GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
				using (Stream body = await res.Content.ReadAsStreamAsync(cancel.Token))
				{
					long length = res.Content.Headers.ContentLength ?? 0;
					MemoryStream got = new MemoryStream();
					byte[] buffer = new byte[16384];
					int n;
					while ((n = await body.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
					{
						got.Write(buffer, 0, n);
						if (length > 0) prog = Math.Min(0.99f, got.Length / (float)length);
					}
					data = got.ToArray();
					if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				err = e.Message;
			}
			Finish();
			Interlocked.Decrement(ref pending);
		}

		void Finish()
		{
			prog = 1;
			done = true;
		}

		static HttpClient Client()
		{
			string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? string.Empty;
			lock (clients)
			{
				HttpClient client;
				if (!clients.TryGetValue(proxy, out client))
				{
					HttpClientHandler handler = new HttpClientHandler();
					handler.UseProxy = proxy != string.Empty;
					if (handler.UseProxy) handler.Proxy = new WebProxy(proxy) { BypassProxyOnLocal = true };
					client = new HttpClient(handler);
					clients[proxy] = client;
				}
				return client;
			}
		}

		public bool isDone { get { return done; } }
		public float progress { get { return prog; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }

		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && done && err == null) bundle = AssetBundle.Parse(url, text);
				return bundle;
			}
		}

		public void Dispose()
		{
			cancel.Cancel();
			data = null;
		}
	}

	// A bundle file holds its assets as text: a line "== TYPE name" (TYPE is TextAsset, GameObject or Font)
	// begins each asset, whose text runs up to the next "== " line. A GameObject asset's text is its view, a
	// line a child: "path [x,y,z] [Toggle groupPath on|off]" gives the child at that path its local position,
	// and a Toggle in the ToggleGroup of the child at groupPath, starting on or off. Empty, it is a blank placeholder.
	public class AssetBundle : Object
	{
		readonly List<Object> assets = new List<Object>();
		bool unloaded;

		internal static AssetBundle Parse(string name, string text)
		{
			AssetBundle b = new AssetBundle();
			b.name = name;
			string[] head = null;
			List<string> lines = new List<string>();
			foreach (string raw in (text + "\n== ").Split('\n'))
			{
				string line = raw.TrimEnd('\r');
				if (!line.StartsWith("== "))
				{
					lines.Add(line);
					continue;
				}
				if (head != null) b.Add(head[0], head.Length > 1 ? head[1] : string.Empty, string.Join("\n", lines).TrimEnd('\n'));
				head = line.Substring(3).Split(new[] { ' ' }, 2);
				lines.Clear();
			}
			return b;
		}

		void Add(string type, string assetName, string body)
		{
			Object asset;
			switch (type)
			{
			case "TextAsset": asset = new TextAsset(body); break;
			case "GameObject": asset = View(new GameObject(assetName, true), body); break;
			case "Font": asset = new Font(); break;
			default: Debug.LogError("Unknown asset type " + type + " in " + name); return;
			}
			asset.name = assetName;
			assets.Add(asset);
		}

		static GameObject View(GameObject go, string body)
		{
			foreach (string line in body.Split('\n'))
			{
				string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (w.Length == 0) continue;
				Transform child = go.transform.FindChild(w[0]);
				int i = 1;
				if (i < w.Length && w[i].Contains(","))
				{
					float[] p = Array.ConvertAll(w[i++].Split(','), v => float.Parse(v, CultureInfo.InvariantCulture));
					child.localPosition = new Vector3(p[0], p[1], p[2]);
				}
				if (i + 2 < w.Length && w[i] == "Toggle")
				{
					UI.Toggle toggle = child.GetComponent<UI.Toggle>();
					toggle.group = go.transform.FindChild(w[i + 1]).GetComponent<UI.ToggleGroup>();
					toggle.isOn = w[i + 2] == "on";
				}
			}
			return go;
		}

		public Object mainAsset { get { return unloaded || assets.Count == 0 ? null : assets[0]; } }
		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type)
		{
			if (unloaded) return null;
			return assets.Find(a => a.name == name && type.IsInstanceOfType(a));
		}
		public Object[] LoadAll() { return unloaded ? new Object[0] : assets.ToArray(); }

		// With true the loaded assets are destroyed too.
		public void Unload(bool unloadAllLoadedObjects)
		{
			unloaded = true;
			if (!unloadAllLoadedObjects) return;
			foreach (Object asset in assets) asset.destroyed = true;
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
		public override string ToString() { return text; }
	}

	public class Font : Object { }
}

// Stand-in for Unity's WWW, Caching and AssetBundle: a WWW makes a real HTTP GET through HTTP_PROXY;
// LoadFromCacheOrDownload keeps what it downloaded in a cache folder under the data dir. An asset
// bundle here is a text file naming one asset a line, each loaded as a blank picture of that name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {

	public class WWW : IDisposable {
		internal readonly Task task;
		volatile bool done;
		byte[] bytes;
		public string error { get; private set; }
		public float progress { get; private set; }
		public bool isDone => done;

		public WWW(string url) : this(url, null) { }

		WWW(string url, string cacheFile) {
			if (cacheFile != null && File.Exists(cacheFile)) {
				bytes = File.ReadAllBytes(cacheFile);
				progress = 1;
				done = true;
				task = Task.CompletedTask;
				return;
			}
			Engine.requests.Add(this);
			task = Task.Run(() => Get(url, cacheFile));
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url, Caching.PathOf(url, version));

		async Task Get(string url, string cacheFile) {
			try {
				string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
				var handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy), Proxy = string.IsNullOrEmpty(proxy) ? null : new WebProxy(proxy) };
				using var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
				using HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
				if (!response.IsSuccessStatusCode) throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
				long total = response.Content.Headers.ContentLength ?? 0;
				var body = new MemoryStream();
				using Stream stream = await response.Content.ReadAsStreamAsync();
				var buffer = new byte[4096];
				for (int n; (n = await stream.ReadAsync(buffer)) > 0;) {
					body.Write(buffer, 0, n);
					if (total > 0) progress = (float)body.Length / total;
				}
				bytes = body.ToArray();
				if (cacheFile != null) {
					Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
					File.WriteAllBytes(cacheFile, bytes);
				}
				progress = 1;
			} catch (Exception e) {
				error = e.Message;
			}
			done = true;
		}

		public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);

		public AssetBundle assetBundle => bytes == null ? null : new AssetBundle(text);

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

		public void Dispose() { }
	}

	public static class Caching {
		public static bool ready => true;

		internal static string PathOf(string url, int version) =>
			Path.Combine(Application.persistentDataPath, "cache", new string(url.Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray()) + "_" + version);

		public static bool IsVersionCached(string url, int version) => File.Exists(PathOf(url, version));
	}

	public class AssetBundle : Object {
		readonly HashSet<string> assets;

		internal AssetBundle(string list) {
			assets = new HashSet<string>(list.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));
		}

		/// <summary>A blank Sprite or Texture2D of that name, or null for a name the bundle lacks.</summary>
		public T LoadAsset<T>(string name) where T : Object {
			if (!assets.Contains(name)) return null;
			Sprite sprite = Sprite.Blank(name);
			return typeof(T) == typeof(Texture2D) ? sprite.texture as T : sprite as T;
		}
	}
}

// Stand-in for the Unity engine: WWW, fetching through System.Net.Http from the data server set by DATA_SERVER_URL or WWW.DataServerUrl.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		// Base (scheme, host, port and optional path) that replaces the scheme and host of every requested URL;
		// DATA_SERVER_URL, when set, wins. With neither set, no request is made and error says so.
		public static string DataServerUrl { get; set; }

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task task;
		byte[] result;
		string failure;
		long total;
		int received;

		public WWW(string url)
		{
			string target = Redirect(url);
			if (target == null) {
				failure = "no data server set (DATA_SERVER_URL or WWW.DataServerUrl)";
				task = Task.CompletedTask;
				return;
			}
			task = Fetch(target);
		}

		public bool isDone => task.IsCompleted;
		public string error => isDone ? failure : null;
		public byte[] bytes => isDone && failure == null ? result : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		public int bytesDownloaded => Volatile.Read(ref received);
		public float progress => isDone ? 1f : total > 0 ? (float)bytesDownloaded / total : 0f;

		// The URL as sent: scheme and host swapped for the data server base; a relative URL is put under it.
		public static string Redirect(string url)
		{
			string baseUrl = Environment.GetEnvironmentVariable("DATA_SERVER_URL");
			if (string.IsNullOrEmpty(baseUrl)) baseUrl = DataServerUrl;
			if (string.IsNullOrEmpty(baseUrl)) return null;
			string rest = Uri.TryCreate(url, UriKind.Absolute, out Uri u) && u.Scheme.StartsWith("http") ? u.PathAndQuery : "/" + url.TrimStart('/');
			return baseUrl.TrimEnd('/') + rest;
		}

		async Task Fetch(string target)
		{
			try {
				using (HttpResponseMessage resp = await client.GetAsync(target, HttpCompletionOption.ResponseHeadersRead, cancel.Token)) {
					total = resp.Content.Headers.ContentLength ?? 0;
					MemoryStream ms = new MemoryStream();
					using (Stream s = await resp.Content.ReadAsStreamAsync(cancel.Token)) {
						byte[] buf = new byte[65536];
						int n;
						while ((n = await s.ReadAsync(buf, 0, buf.Length, cancel.Token)) > 0) {
							ms.Write(buf, 0, n);
							Interlocked.Add(ref received, n);
						}
					}
					result = ms.ToArray();
					if (!resp.IsSuccessStatusCode) failure = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			} catch (Exception e) {
				failure = e.Message;
			}
		}

		public void Dispose() { cancel.Cancel(); }

		// Form-style escaping (space as '+', other bytes as %xx) in UTF-8 or the given encoding.
		public static string EscapeURL(string s) => EscapeURL(s, Encoding.UTF8);
		public static string EscapeURL(string s, Encoding e) => System.Web.HttpUtility.UrlEncode(s, e);
	}
}

// Stand-in for UnityEngine.WWW, WWWForm and Ping. Requests go only to this machine: the host of every url and
// address is replaced by WWW.localHost (and the port by WWW.localPort when set). A WWW can be yielded in a coroutine.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		public static string localHost = "127.0.0.1";
		public static int localPort;  // 0: keep the url's port
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		readonly Task task;
		byte[] _bytes;
		string _error;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Task.Run(async () =>
			{
				try
				{
					var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, Local(url));
					if (form != null) request.Content = form.Content();
					var response = await client.SendAsync(request);
					_bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e) { _error = e.Message; _bytes = new byte[0]; }
			});
		}

		internal static Uri Local(string url)
		{
			var builder = new UriBuilder(url) { Host = localHost };
			if (localPort != 0) builder.Port = localPort;
			return builder.Uri;
		}

		public string url { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { task.Wait(); return _error; } }
		public byte[] bytes { get { task.Wait(); return _bytes; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		readonly List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { files.Add(new KeyValuePair<string, byte[]>(fieldName, contents)); }

		internal HttpContent Content()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			var m = new MultipartFormDataContent();
			foreach (var f in fields) m.Add(new StringContent(f.Value), f.Key);
			foreach (var f in files) m.Add(new ByteArrayContent(f.Value), f.Key, f.Key + ".dat");
			return m;
		}
	}

	public sealed class Ping
	{
		readonly Task task;
		public Ping(string address)
		{
			ip = WWW.localHost;
			task = Task.Run(async () =>
			{
				var watch = Stopwatch.StartNew();
				try
				{
					var reply = await new System.Net.NetworkInformation.Ping().SendPingAsync(ip, 2000);
					time = reply.Status == System.Net.NetworkInformation.IPStatus.Success ? (int)watch.ElapsedMilliseconds : -1;
				}
				catch (Exception) { time = -1; }
			});
		}
		public string ip { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		/// <summary>
		/// This stays 0 until the ping task finishes, whereas Unity's Ping reports -1 while the
		/// ping is not done. A failed ping, or one with no reply within 2000 ms, sets -1 here.
		/// </summary>
		public int time { get; private set; }
	}
}

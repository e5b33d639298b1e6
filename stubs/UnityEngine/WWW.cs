// Stands in for Unity's WWW and WWWForm: a real HTTP request made synchronously in the constructor (5 s timeout).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))));
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		/// <summary>
		/// Always true because the request already finished in the constructor; Unity's WWW runs
		/// asynchronously and reports false until the download ends.
		/// </summary>
		public bool isDone => true;
		public string text => Encoding.UTF8.GetString(bytes);
		public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form.data) { }
		public WWW(string url, byte[] postData)
		{
			try
			{
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) { req.Content = new ByteArrayContent(postData); req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded"); }
				using (HttpResponseMessage resp = client.Send(req))
				{
					var ms = new MemoryStream();
					resp.Content.ReadAsStream().CopyTo(ms);
					bytes = ms.ToArray();
					if (!resp.IsSuccessStatusCode) error = "HTTP " + (int)resp.StatusCode;
				}
			}
			catch (Exception e) { error = e.Message; }
		}
		public void Dispose() { }
	}
}

// Stand-in for the Unity engine's WWW: the request completes inside the constructor (blocking, with a
// short timeout), so it is done on the next check. file:// URLs read the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

		public bool isDone { get { return true; } }
		public string text { get; private set; } = "";
		/// <summary>Null on success, else the message.</summary>
		public string error { get; private set; }
		public Texture2D texture { get; private set; }

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			byte[] body = new byte[0];
			try
			{
				if (url.StartsWith("file://"))
					body = File.ReadAllBytes(new Uri(url).LocalPath);
				else
				{
					var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
					if (postData != null) request.Content = new ByteArrayContent(postData);
					if (headers != null)
						foreach (var header in headers)
						{
							if (header.Key == "Content-Type") request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
							else if (header.Key != "Content-Length") request.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
					HttpResponseMessage response = client.Send(request);
					body = response.Content.ReadAsByteArrayAsync().Result;
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.InnerException?.Message ?? e.Message;
			}
			text = System.Text.Encoding.UTF8.GetString(body);
			if (body.Length > 0) texture = new Texture2D();
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

		public void Dispose() { }
	}
}

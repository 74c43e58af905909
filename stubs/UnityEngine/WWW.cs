// Stands in for the Unity engine: UnityEngine.WWW, a real HTTP request (or a file:// read) that finishes in a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_client = new HttpClient();
		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		readonly int m_frame = Time.frameCount;
		readonly Task m_task;
		byte[] m_bytes = new byte[0];
		string m_error;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_task = Fetch(url, postData, headers);
		}

		// A POST when there is data, else a GET; an HTTP status outside 2xx is an error, as in Unity.
		async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
				{
					m_bytes = await File.ReadAllBytesAsync(uri.LocalPath, m_cancel.Token).ConfigureAwait(false);
					return;
				}
				HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
				if (postData != null)
					req.Content = new ByteArrayContent(postData);
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
				using (HttpResponseMessage res = await s_client.SendAsync(req, m_cancel.Token).ConfigureAwait(false))
				{
					m_bytes = await res.Content.ReadAsByteArrayAsync(m_cancel.Token).ConfigureAwait(false);
					if (!res.IsSuccessStatusCode)
						m_error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_error = e.Message;
			}
		}

		// Done in a later frame once the reply is in; the frame waits a moment for it, so that frames run
		// faster than real time (the frames command) don't outrun the network.
		public bool isDone
		{
			get { return Time.frameCount != m_frame && m_task.Wait(100); }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}

		public string error
		{
			get { return isDone ? m_error : null; }
		}

		public byte[] bytes
		{
			get { return isDone ? m_bytes : new byte[0]; }
		}

		public int size
		{
			get { return bytes.Length; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		public void Dispose()
		{
			m_cancel.Cancel();
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}
}

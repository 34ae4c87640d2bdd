// Stand-in for Unity's engine: WWW and WWWForm over real HTTP (HttpClient); GET, or POST of the form's fields.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task m_task;
		byte[] m_bytes = new byte[0];
		string m_error;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			m_task = Fetch(form != null ? s_http.PostAsync(url, new FormUrlEncodedContent(form.m_fields)) : s_http.GetAsync(url));
		}
		async Task Fetch(Task<HttpResponseMessage> request)
		{
			try
			{
				HttpResponseMessage r = await request.ConfigureAwait(false);
				m_bytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!r.IsSuccessStatusCode) m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { m_error = e.InnerException?.Message ?? e.Message; }
		}

		public bool isDone { get { return m_task.IsCompleted; } }
		/// <summary>
		/// Progress jumps straight from 0 to 1 when the request finishes, unlike Unity, which
		/// reports fractions while downloading.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? m_error : null; } }
		public byte[] bytes { get { return isDone ? m_bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public void Dispose() { }
	}
}

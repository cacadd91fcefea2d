// Stand-in for UnityEngine.WWW and WWWForm (Unity engine): real HTTP GET and form POST (done at once in
// the constructor, with a short timeout, so runs are repeatable), file:// reads, addresses relative to
// Application.absoluteURL; failures give an error string instead of throwing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		/// <summary>How long a request may take before it fails with an error.</summary>
		static readonly TimeSpan timeout = TimeSpan.FromSeconds(5);
		/// <summary>The site's sound files are blank placeholders that hold no decodable audio, so a clip made
		/// from a download gets this plain length in seconds.</summary>
		internal const float PlaceholderClipLength = 1f;

		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler()) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		readonly string m_Url;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		AudioClip m_Clip;
		MovieTexture m_Movie;

		public WWW(string url) { m_Url = Load(url, null); }
		public WWW(string url, WWWForm form) { m_Url = Load(url, form); }

		public string url { get { return m_Url; } }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		/// <summary>Null when the download worked.</summary>
		public string error { get { return m_Error; } }
		public byte[] bytes { get { return m_Bytes; } }
		/// <summary>The bytes decoded as UTF-8 (a byte order mark is dropped).</summary>
		public string text
		{
			get
			{
				using (StreamReader r = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true)) return r.ReadToEnd();
			}
		}
		/// <summary>The downloaded sound, named after the file without its extension; null when the download failed.</summary>
		public AudioClip oggVorbis
		{
			get
			{
				if (m_Error != null) return null;
				if (m_Clip == null) m_Clip = new AudioClip(FileName(), PlaceholderClipLength);
				return m_Clip;
			}
		}
		/// <summary>The downloaded video (blank art), ready to play when the download worked.</summary>
		public MovieTexture movie
		{
			get
			{
				if (m_Movie == null)
				{
					m_Movie = new MovieTexture();
					m_Movie.name = FileName();
					m_Movie.ready = m_Error == null;
					if (m_Error == null) m_Movie.clip = new AudioClip(FileName(), PlaceholderClipLength);
				}
				return m_Movie;
			}
		}

		string FileName()
		{
			string path = m_Url;
			Uri uri;
			if (Uri.TryCreate(m_Url, UriKind.Absolute, out uri)) path = uri.AbsolutePath;
			return Path.GetFileNameWithoutExtension(Uri.UnescapeDataString(path));
		}

		/// <summary>Fetches the address; returns it made absolute.</summary>
		string Load(string url, WWWForm form)
		{
			Uri uri;
			if (url.Contains("://")) uri = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri : null;
			else
			{
				Uri site;
				uri = Uri.TryCreate(Application.absoluteURL, UriKind.Absolute, out site) && Uri.TryCreate(site, url, out uri) ? uri : null;
			}
			if (uri == null)
			{
				m_Error = "Malformed URL: " + url;
				return url;
			}
			if (uri.IsFile) ReadFile(uri);
			else if (uri.Scheme == "http" || uri.Scheme == "https") Request(uri, form);
			else m_Error = "Unsupported protocol: " + uri.Scheme;
			return uri.AbsoluteUri;
		}

		void ReadFile(Uri uri)
		{
			try { m_Bytes = File.ReadAllBytes(uri.LocalPath); }
			catch (Exception) { m_Error = "Couldn't open file " + uri.LocalPath; }
		}

		void Request(Uri uri, WWWForm form)
		{
			HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, uri);
			if (form != null)
			{
				request.Content = new ByteArrayContent(form.data);
				foreach (DictionaryEntry h in form.headers)
					request.Content.Headers.TryAddWithoutValidation((string)h.Key, (string)h.Value);
			}
			try
			{
				using (System.Threading.CancellationTokenSource cancel = new System.Threading.CancellationTokenSource(timeout))
				using (HttpResponseMessage response = client.Send(request, cancel.Token))
				{
					MemoryStream body = new MemoryStream();
					response.Content.ReadAsStream(cancel.Token).CopyTo(body);
					m_Bytes = body.ToArray();
					if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (HttpRequestException e)
			{
				SocketException s = e.InnerException as SocketException;
				m_Error = s != null && s.SocketErrorCode == SocketError.ConnectionRefused ? "couldn't connect to host" : e.Message;
			}
			catch (OperationCanceledException) { m_Error = "timed out"; }
			catch (IOException e) { m_Error = e.Message; }
		}
	}

	/// <summary>Fields for a form POST, sent as application/x-www-form-urlencoded.</summary>
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

		/// <summary>The url-encoded fields: name=value pairs joined with &amp;.</summary>
		public byte[] data
		{
			get
			{
				List<string> parts = new List<string>();
				foreach (KeyValuePair<string, string> f in fields) parts.Add(WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value));
				return Encoding.UTF8.GetBytes(string.Join("&", parts));
			}
		}
		public Hashtable headers
		{
			get
			{
				Hashtable h = new Hashtable();
				h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}
	}
}

// Stand-in for UnityEngine.Networking (UnityWebRequest): real HTTP through HttpClient; the request runs to its end when it is sent.
using System;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public byte[] data { get; internal set; }

		public string text
		{
			get { return data == null ? null : Encoding.UTF8.GetString(data); }
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public class UnityWebRequest : IDisposable
	{
		private static readonly HttpClient s_Client = new HttpClient();

		private HttpContent m_Content;

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
			downloadHandler = new DownloadHandler();
		}

		public string url { get; set; }
		public string method { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get; private set; }

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, "GET");
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			UnityWebRequest request = new UnityWebRequest(uri, "POST");
			request.m_Content = new ByteArrayContent(formData.data);
			foreach (var header in formData.headers)
			{
				request.m_Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
			}
			return request;
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
			operation.webRequest = this;
			try
			{
				using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url))
				{
					message.Content = m_Content;
					using (HttpResponseMessage response = s_Client.Send(message))
					{
						responseCode = (long)response.StatusCode;
						downloadHandler.data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						if (responseCode >= 400)
						{
							isHttpError = true;
							error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
						}
					}
				}
			}
			catch (Exception e)
			{
				isNetworkError = true;
				error = e.Message;
			}
			isDone = true;
			operation.Finish();
			return operation;
		}

		public void Dispose()
		{
			if (m_Content != null)
			{
				m_Content.Dispose();
				m_Content = null;
			}
		}
	}
}

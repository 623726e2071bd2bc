// Stand-in for Unity's UnityWebRequest (UnityEngine is not available here): real HTTP through HttpClient;
// the operation completes on the engine's thread, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

		private static readonly HttpClient _client = new HttpClient(new HttpClientHandler { UseProxy = false });
		private readonly Dictionary<string, string> _requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private Dictionary<string, string> _responseHeaders;

		public string url { get; set; }
		public string method { get; set; }
		public UploadHandlerRaw uploadHandler { get; set; }
		public DownloadHandlerBuffer downloadHandler { get; set; }
		public Result result { get; private set; } = Result.InProgress;
		public string error { get; private set; }
		public long responseCode { get; private set; }

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

		public static UnityWebRequest Head(string url) => new UnityWebRequest(url, "HEAD");
		public static UnityWebRequest Delete(string url) => new UnityWebRequest(url, "DELETE");

		/// <summary>Form POST, sent as application/x-www-form-urlencoded.</summary>
		public static UnityWebRequest Post(string url, Dictionary<string, string> formFields)
		{
			string body = string.Join("&", formFields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")));
			return WithBody(url, Encoding.UTF8.GetBytes(body), "application/x-www-form-urlencoded");
		}

		/// <summary>multipart/form-data POST, one part per section.</summary>
		public static UnityWebRequest Post(string url, List<IMultipartFormSection> multipartFormSections)
		{
			string boundary = Guid.NewGuid().ToString("N");
			var body = new List<byte>();
			void Add(string s) => body.AddRange(Encoding.UTF8.GetBytes(s));
			foreach (IMultipartFormSection s in multipartFormSections)
			{
				Add($"--{boundary}\r\nContent-Disposition: form-data; name=\"{s.sectionName}\"");
				if (s.fileName != null) Add($"; filename=\"{s.fileName}\"");
				Add($"\r\nContent-Type: {s.contentType}\r\n\r\n");
				body.AddRange(s.sectionData);
				Add("\r\n");
			}
			Add($"--{boundary}--\r\n");
			return WithBody(url, body.ToArray(), "multipart/form-data; boundary=" + boundary);
		}

		private static UnityWebRequest WithBody(string url, byte[] body, string contentType) =>
			new UnityWebRequest(url, "POST") { uploadHandler = new UploadHandlerRaw(body) { contentType = contentType }, downloadHandler = new DownloadHandlerBuffer() };

		/// <summary>
		/// This stub accepts any header name and value without checks, while Unity throws on a null
		/// or empty name and refuses to override headers the system controls.
		/// </summary>
		public void SetRequestHeader(string name, string value) => _requestHeaders[name] = value;

		public Dictionary<string, string> GetResponseHeaders() => _responseHeaders;

		/// <summary>Sends the request; the operation completes, on the engine's thread, once the answer (or the failure) is in.</summary>
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			// Unity throws an InvalidOperationException when a request is sent a second time; this
			// stub has no such check and starts another HTTP call on each call.
			var op = new UnityWebRequestAsyncOperation(this);
			var message = new HttpRequestMessage(new HttpMethod(method), url);
			if (uploadHandler != null)
			{
				message.Content = new ByteArrayContent(uploadHandler.data);
				message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
			}
			foreach (var h in _requestHeaders)
			{
				if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
				{
					message.Content ??= new ByteArrayContent(Array.Empty<byte>());
					message.Content.Headers.Remove(h.Key);
					message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				else message.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			Action<Action> postToMain = Engine.RunPoster();
			Task.Run(async () =>
			{
				try
				{
					using HttpResponseMessage response = await _client.SendAsync(message);
					byte[] data = await response.Content.ReadAsByteArrayAsync();
					var headers = response.Headers.Concat(response.Content.Headers)
						.ToDictionary(h => h.Key, h => string.Join(", ", h.Value), StringComparer.OrdinalIgnoreCase);
					long code = (long)response.StatusCode;
					string status = $"HTTP/{response.Version} {code} {response.ReasonPhrase}";
					postToMain(() =>
					{
						responseCode = code;
						_responseHeaders = headers;
						if (downloadHandler != null) downloadHandler.data = data;
						result = code >= 400 ? Result.ProtocolError : Result.Success;
						if (code >= 400) error = status;
						op.Complete();
					});
				}
				catch (Exception e)
				{
					postToMain(() => { result = Result.ConnectionError; error = e.Message; op.Complete(); });
				}
			});
			return op;
		}

		public void Dispose()
		{
			uploadHandler?.Dispose();
			downloadHandler?.Dispose();
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; }
		public UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
	}
}

/*
 * Uses HEAD requests to learn about a remote file without downloading its body: its response
 * headers, its image type from Content-Type, its size from Content-Length, and whether a local
 * copy needs replacing. Each method creates its own request, awaits SendWebRequest and checks
 * RequestResultIsSuccess before reading headers. FileNeedUpdate builds on RequestHeaders and
 * compares the server's size and Last-Modified with the local file.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Globalization;
using SELVILIN.Extensions;
using System.Threading.Tasks;
using System;
using System.IO;

namespace SELVILIN.Async
{
	public static class WebRequestUtility
	{
		public enum TextureContentType { none, gif, jpg, png }

		public static async Task<Dictionary<string, string>> RequestHeaders(this string url)
		{
			UnityWebRequest webRequest = UnityWebRequest.Head(url);
			await webRequest.SendWebRequest();

			bool hasResult = webRequest.RequestResultIsSuccess();
			// On failure the caller gets null, not an exception; FileNeedUpdate handles this with
			// a null-conditional lookup.
			Dictionary<string, string> result = hasResult ? webRequest.GetResponseHeaders() : null;

			return result;

		}

		public static async Task<TextureContentType> RequestTextureContentType(this string url)
		{
			UnityWebRequest webRequest = UnityWebRequest.Head(url);
			await webRequest.SendWebRequest();

			bool hasResult = webRequest.RequestResultIsSuccess();
			if (!hasResult) return TextureContentType.none;

			// A missing header leaves contentType null, which matches no case and reaches the
			// throw.
			webRequest.GetResponseHeaders().TryGetValue("Content-Type", out var contentType);
			switch (contentType)
			{
				case "image/gif":
					return TextureContentType.gif;
				case "image/png":
					return TextureContentType.png;
				case "image/jpeg":
					return TextureContentType.jpg;
				case "binary/octet-stream":
					Debug.LogWarning("Content type not handled binary/octet-stream. set to default extension jpg.");
					return TextureContentType.jpg;
				case "application/octet-stream":
					Debug.LogWarning("Content type not handled application/octet-stream. set to default extension jpg.");
					return TextureContentType.jpg;
				default:
					throw new Exception("The file type is not a Texture!");
			}
		}

		public static async Task<ulong> RequestFileSize(this string url)
		{
			UnityWebRequest webRequest = UnityWebRequest.Head(url);
			await webRequest.SendWebRequest();

			try
			{
				if (webRequest.RequestResultIsSuccess())
				{
					webRequest.GetResponseHeaders().TryGetValue("Content-Length", out var value);
					// A missing or non-numeric header makes ulong.Parse throw; the catch logs it
					// and the method returns 0, the same value as a failed request.
					ulong size = ulong.Parse(value);
					return size;
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning(e.Message);
			}

			return 0;

		}

		/// <summary>
		/// Returns true whenever a check cannot complete; false only when sizes match and
		/// Last-Modified is not later than the local file's last write time.
		/// </summary>
		public static async Task<bool> FileNeedUpdate(this string pLocalPath, string pUrl)
		{
			Dictionary<string, string> _headers = await pUrl.RequestHeaders();
			string _sizeOnServer = null;
			_headers?.TryGetValue("Content-Length", out _sizeOnServer);
			if (_sizeOnServer != null)
			{
				// The header is parsed as an int and widened to long so it compares with
				// FileInfo.Length.
				long serverFileSize = int.Parse(_sizeOnServer);
				// Nothing at pLocalPath means the file still has to be downloaded.
				FileInfo localFileInfo = new FileInfo(pLocalPath);
				if (!localFileInfo.Exists) return true;
				if (localFileInfo.Length == serverFileSize)
				{
					_headers.TryGetValue("Last-Modified", out string date);
					if (date != null)
					{
						// Any other text throws from ParseExact; AssumeUniversal reads the value
						// as UTC and returns local time, so it compares directly with
						// LastWriteTime.
						DateTime fileDate = DateTime.ParseExact(date, "ddd, dd MMM yyyy HH:mm:ss 'GMT'", CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeUniversal);
						if (fileDate > localFileInfo.LastWriteTime)
						{
							Debug.LogWarning("A new version is availabe on Server");
							return true;
						}
						else
						{
							Debug.Log($"{pUrl.GetFileNameFromUrl()} found on local after all checks");
							return false;
						}
					}
					else
					{
						Debug.LogWarning("Can't read the header key 'Last-Modified' for " + pUrl);
						return true;
					}
				}
				else
				{
					Debug.LogWarning($"The local file as a different size ! Local {localFileInfo.Length} / On server {serverFileSize}");
					return true;

				}
			}
			else
			{
				Debug.LogWarning("Can't read the header key 'Content-Length' for " + pUrl);
				return true;
			}
		}
	}
}

/*
 * Tests what the web request extensions conclude from a local HTTP server's response headers: file
 * size, texture type, and whether a local copy must be refreshed. Each test picks its case by the
 * path it appends to server.Url. The write time of a LocalCopy file is compared with the server's
 * Last-Modified. Failed requests either throw HTTPException or only log a warning, depending on
 * the call.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SELVILIN.Async;
using StandIn.Servers;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part004WebRequestTests : EngineTest
	{
		/// <summary>
		/// The body served for every known path; its length, eleven, is both the advertised
		/// Content-Length and the size RequestFileSize is expected to return.
		/// </summary>
		private static readonly byte[] Png = { 137, 80, 78, 71, 13, 10, 26, 10, 1, 2, 3 };

		/// <summary>Serves /img.png, /blob (octet-stream) and /page (html), last modified yesterday; 404 for anything else.</summary>
		private static LoopbackServer FileServer() => new LoopbackServer(context =>
		{
			string type = context.Request.Url.AbsolutePath switch { "/img.png" => "image/png", "/blob" => "application/octet-stream", "/page" => "text/html", _ => null };
			if (type == null) { context.Response.StatusCode = 404; return; }
			context.Response.ContentType = type;
			context.Response.ContentLength64 = Png.Length;
			// One day back, in RFC 1123 ("R") form: a copy written now is newer than this, while
			// one dated two days back is older.
			context.Response.Headers["Last-Modified"] = DateTime.UtcNow.AddDays(-1).ToString("R");
			// HEAD requests get the same headers without a body, so header-only checks still see
			// the length.
			if (context.Request.HttpMethod != "HEAD") context.Response.OutputStream.Write(Png);
		});

		private static T Run<T>(Task<T> task) => Await(task);

		private static string LocalCopy(byte[] bytes)
		{
			string path = Path.GetTempFileName();
			File.WriteAllBytes(path, bytes);
			return path;
		}

		[Fact]
		public void RemoteFileIsCheckedByItsHeaders()
		{
			using var server = FileServer();
			string url = server.Url + "img.png";

			Assert.Equal((ulong)Png.Length, Run(url.RequestFileSize()));
			Assert.Equal(WebRequestUtility.TextureContentType.png, Run(url.RequestTextureContentType()));
			Assert.False(Run(LocalCopy(Png).FileNeedUpdate(url)));

			// A copy written before the server's Last-Modified is out of date.
			string old = LocalCopy(Png);
			File.SetLastWriteTimeUtc(old, DateTime.UtcNow.AddDays(-2));
			Assert.True(Run(old.FileNeedUpdate(url)));
		}

		[Fact]
		public void LocalFileOfAnotherSizeNeedsUpdate()
		{
			using var server = FileServer();

			// Three local bytes against eleven remote ones need an update even though the copy is
			// newer; the next line shows that a path with no file needs one too.
			Assert.True(Run(LocalCopy(new byte[3]).FileNeedUpdate(server.Url + "img.png")));
			Assert.Contains(Logs, l => l.type == LogType.Warning && l.text.Contains("different size"));
			Assert.True(Run(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png").FileNeedUpdate(server.Url + "img.png")));
		}

		[Fact]
		public void OnlyImageOrBinaryContentIsATexture()
		{
			using var server = FileServer();

			// Binary content is accepted and reported as jpg, with a warning naming the type; HTML
			// throws instead.
			Assert.Equal(WebRequestUtility.TextureContentType.jpg, Run((server.Url + "blob").RequestTextureContentType()));
			Assert.Contains(Logs, l => l.type == LogType.Warning && l.text.Contains("application/octet-stream"));
			Assert.Equal("The file type is not a Texture!", Assert.Throws<Exception>(() => Run((server.Url + "page").RequestTextureContentType())).Message);
		}

		[Fact]
		public void MissingRemoteFileRaisesHttpErrorExceptWhenAskingItsSize()
		{
			using var server = FileServer();
			string url = server.Url + "gone.png";

			Assert.Equal(404, Assert.Throws<HTTPException>(() => Run(url.RequestHeaders())).ResponseCode);
			// The size request swallows the same 404, returning 0 and logging a warning rather
			// than throwing.
			Assert.Equal(0UL, Run(url.RequestFileSize()));
			Assert.Contains(Logs, l => l.type == LogType.Warning && l.text.Contains("404"));
		}
	}
}

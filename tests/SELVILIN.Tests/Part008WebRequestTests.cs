/*
 * Sends POST requests to a local loopback server and checks how RequestResultIsSuccess reports the
 * outcome. The server accepts only a JSON request that carries the expected bearer token. Send
 * steps the engine until the operation is done, so each assertion reads a finished request. The
 * expected outcomes are true with the body for an accepted call, HTTPException with code 401 for a
 * refused one, and a plain Exception when nothing is listening.
 */
using System;
using System.Threading;
using SELVILIN.Extensions;
using StandIn.Servers;
using UnityEngine.Networking;
using UnityEngine.StandIn;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part008WebRequestTests : EngineTest
	{
		/// <summary>Answers 200 with a JSON body to a JSON request carrying "Bearer secret", 401 otherwise.</summary>
		private static LoopbackServer AuthServer() => new LoopbackServer(context =>
		{
			// Both checks must pass, so a request with only the JSON header still gets 401, which
			// the refusal assertions rely on.
			bool ok = context.Request.Headers["Authorization"] == "Bearer secret" && context.Request.ContentType == "application/json";
			context.Response.StatusCode = ok ? 200 : 401;
			if (ok) context.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes("{\"status\":200}"));
		});

		private static UnityWebRequest Send(string url, Action<UnityWebRequest> prepare)
		{
			var request = new UnityWebRequest(url, "POST") { downloadHandler = new DownloadHandlerBuffer() };
			prepare(request);
			UnityWebRequestAsyncOperation op = request.SendWebRequest();
			// Asserting StepUntil's result fails the test on a request that never finishes, rather
			// than reading an unfinished one.
			Assert.True(StepUntil(() => op.isDone));
			return request;
		}

		[Fact]
		public void RequestResultIsSuccessPassesAnAnswerAndRaisesTheHttpCode()
		{
			using var server = AuthServer();

			UnityWebRequest accepted = Send(server.Url, r => r.SetRequestJsonHeaderWithBearer("secret"));
			UnityWebRequest refused = Send(server.Url, r => r.SetRequestJsonHeader());

			Assert.True(accepted.RequestResultIsSuccess());
			Assert.Equal("{\"status\":200}", accepted.downloadHandler.text);
			var e = Assert.Throws<HTTPException>(() => refused.RequestResultIsSuccess());
			Assert.Equal(401, e.ResponseCode);
			Assert.Equal("HTTP/1.1 401 Unauthorized", e.Message);
		}

		[Fact]
		public void NoServerIsAConnectionErrorNotAnHttpError()
		{
			string url;
			// The server is disposed before the request is sent, so the URL points at a port with
			// no listener.
			using (var server = AuthServer()) url = server.Url;

			// xUnit's Assert.Throws matches the exact type, so the connection failure must be a
			// base Exception and not an HTTPException.
			Assert.Throws<Exception>(() => Send(url, r => r.SetRequestJsonHeader()).RequestResultIsSuccess());
		}
	}
}

/*
 * Checks that the The100 achievement follows the game server's answer. Each test starts a local
 * GameServer and points the SELVILIN_GAME_SERVER environment variable at it. It then creates a
 * SteamManager with an app id, calls CheckThe100Sucess, and watches the Steam client, the
 * achievement state and the logs.
 */
using System;
using System.Linq;
using System.Threading;
using StandIn.Servers;
using Steamworks;
using Steamworks.Data;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part016SteamTests : EngineTest
	{
		/// <summary>
		/// Shuts down any client left over from a previous test, so each test starts with Steam
		/// off.
		/// </summary>
		public Part016SteamTests() { SteamClient.Shutdown(); }

		private static SteamManager StartSteam(uint appId)
		{
			SteamManager steam;
			using (Engine.Loading())
				steam = Scene.Add<SteamManager>("Steam").Set("_steamAppID", appId);
			Engine.Step();
			return steam;
		}

		private static void CheckThe100Against(GameServer server, uint appId = 480)
		{
			Environment.SetEnvironmentVariable("SELVILIN_GAME_SERVER", server.GameUrl);
			// finally clears the variable even when the check throws, so it cannot carry into
			// later tests.
			try { StartSteam(appId).CheckThe100Sucess(); }
			finally { Environment.SetEnvironmentVariable("SELVILIN_GAME_SERVER", null); }
		}

		[Fact]
		public void The100UnlocksWhenTheGameServerAgrees()
		{
			// Earn makes this server grant The100 for that id.
			using var server = new GameServer().Earn("1234567890", "The100");
			CheckThe100Against(server);

			Assert.True(SteamClient.IsValid);
			Assert.True(StepUntil(() => new Achievement("The100").State));
		}

		[Fact]
		public void The100StaysLockedWhenTheGameServerRefuses()
		{
			using var server = new GameServer();
			CheckThe100Against(server);

			Assert.True(StepUntil(() => Logs.Any(l => l.text.Contains("HttpError"))));
			// A refusing server answers 403, which is the last line logged.
			Assert.Contains("403", Logs.Last().text);
			Assert.False(new Achievement("The100").State);
		}

		[Fact]
		public void WithoutAnAppIdSteamStaysOffAndNothingIsAsked()
		{
			using var server = new GameServer().Earn("1234567890", "The100");
			CheckThe100Against(server, 0);
			Engine.Step(20);

			Assert.False(SteamClient.IsValid);
			Assert.Contains(Logs, l => l.type == LogType.Warning && l.text.Contains("Steam Not Activated"));
			Assert.False(new Achievement("The100").State);
		}
	}
}

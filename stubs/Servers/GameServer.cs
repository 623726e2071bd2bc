// Stand-in for the game server named by SteamManager (https://game-server.example/game/): answers
// POST <base>/game/<AchievementId>.php with the form fields token and mr; 200 when the player with that
// token has earned the achievement, 403 when not, 400 on a malformed form, 404/405 otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace StandIn.Servers
{
	public sealed class GameServer : IDisposable
	{
		private readonly LoopbackServer _server;
		private readonly HashSet<(string token, string achievement)> _earned = new HashSet<(string, string)>();

		/// <summary>The address to give the game (SELVILIN_GAME_SERVER): base URL of the achievement scripts.</summary>
		public string GameUrl => _server.Url + "game/";

		public GameServer() { _server = new LoopbackServer(Answer); }

		/// <summary>Records that the player holding this token has earned the achievement.</summary>
		public GameServer Earn(string token, string achievementId)
		{
			lock (_earned) _earned.Add((token, achievementId));
			return this;
		}

		private void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath;
			if (!path.StartsWith("/game/") || !path.EndsWith(".php")) { context.Response.StatusCode = 404; return; }
			if (request.HttpMethod != "POST") { context.Response.StatusCode = 405; return; }
			string achievement = path.Substring(6, path.Length - 10);
			Dictionary<string, string> form = ReadForm(request);
			if (form == null || !form.TryGetValue("token", out string token) || token == "" || !form.ContainsKey("mr"))
			{
				context.Response.StatusCode = 400;
				return;
			}
			bool earned;
			lock (_earned) earned = _earned.Contains((token, achievement));
			context.Response.StatusCode = earned ? 200 : 403;
		}

		private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			if (request.ContentType == null || !request.ContentType.StartsWith("application/x-www-form-urlencoded")) return null;
			string body = new StreamReader(request.InputStream).ReadToEnd();
			return body.Split('&', StringSplitOptions.RemoveEmptyEntries)
				.Select(pair => pair.Split('=', 2))
				.ToDictionary(kv => Uri.UnescapeDataString(kv[0].Replace('+', ' ')), kv => kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "");
		}

		public void Dispose() => _server.Dispose();
	}
}

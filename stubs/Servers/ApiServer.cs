// Stand-in for the game backend named by ApiConnect (https://game-api-test.example/auth/, SELVILIN_API_URL) and
// for its feedback mailer (https://feedback.example/mailer/sendMail.php, SELVILIN_MAIL_URL). Under <base>/auth/:
// login (address + secret → access token), getUserSettings / setUserSettings (kept per user), startGame / endGame
// (a session id; the reward is the posted result read as a score, divided by 10, added to the balance) and
// DELETE users/logout. Replies are JSON {"status","msg",...}; a refused call answers a non-200 "status"
// (401 wrong secret, 403 bad verificationHash or another user's address, 404 unknown session, 400 bad input).
// A missing or unknown Bearer token is an HTTP 401. Verification hashes are checked with BCrypt against the
// input the client hashes. The mailer keeps each multipart mail received (sender, subject, message, JPG).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace StandIn.Servers
{
	public sealed class ApiServer : IDisposable
	{
		public sealed class Mail
		{
			public string Sender, Subject, Message, FileName;
			public byte[] Screenshot;
		}

		private sealed class User
		{
			public string Secret, Nickname = "", Region = "English", Settings = "{\"options\":{}}";
			public int Balance;
		}

		private readonly LoopbackServer _server;
		private readonly Dictionary<string, User> _users = new Dictionary<string, User>();
		private readonly Dictionary<string, string> _tokens = new Dictionary<string, string>();
		private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
		private readonly List<Mail> _mails = new List<Mail>();

		/// <summary>The address to give the game (SELVILIN_API_URL).</summary>
		public string ApiUrl => _server.Url + "auth/";
		/// <summary>The address to give the game (SELVILIN_MAIL_URL).</summary>
		public string MailUrl => _server.Url + "mailer/sendMail.php";

		public ApiServer() { _server = new LoopbackServer(Answer); }

		/// <summary>Registers a player who signs in with this address and secret.</summary>
		public ApiServer AddUser(string address, string secret)
		{
			lock (_users) _users[address] = new User { Secret = secret };
			return this;
		}

		/// <summary>The mails received so far, oldest first.</summary>
		public Mail[] Mails { get { lock (_users) return _mails.ToArray(); } }

		private void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath;
			byte[] body;
			using (var buffer = new MemoryStream()) { request.InputStream.CopyTo(buffer); body = buffer.ToArray(); }
			lock (_users)
			{
				if (path == "/mailer/sendMail.php" && request.HttpMethod == "POST") { ReceiveMail(context, body); return; }
				if (!path.StartsWith("/auth/")) { context.Response.StatusCode = 404; return; }
				string action = path.Substring(6);
				if (action == "login" && request.HttpMethod == "POST") { Login(context, Parse(body)); return; }

				string auth = request.Headers["Authorization"] ?? "";
				if (!auth.StartsWith("Bearer ") || !_tokens.TryGetValue(auth.Substring(7), out string address))
				{
					context.Response.StatusCode = 401;
					return;
				}
				string token = auth.Substring(7);
				if (action == "users/logout" && request.HttpMethod == "DELETE")
				{
					_tokens.Remove(token);
					Reply(context, 200, "Logged out");
					return;
				}
				if (request.HttpMethod != "POST") { context.Response.StatusCode = 405; return; }
				Dictionary<string, JsonElement> json = Parse(body);
				if (json == null) { Reply(context, 400, "Body is not a JSON object"); return; }
				if (Text(json, "address") != address) { Reply(context, 403, "Address does not match the token"); return; }
				User user = _users[address];
				string tokenEnd = token.Substring(190);
				switch (action)
				{
					case "getUserSettings":
						Reply(context, 200, "Settings", ("nickname", user.Nickname), ("region", user.Region), ("settings", user.Settings));
						return;
					case "setUserSettings":
						if (!Verify(json, Text(json, "nickname") + " SELVILIN SettingsX Hash " + Text(json, "region") + " " + tokenEnd)) break;
						user.Nickname = Text(json, "nickname");
						user.Region = Text(json, "region");
						user.Settings = Text(json, "settings");
						Reply(context, 200, "Settings saved");
						return;
					case "startGame":
						if (!Verify(json, Text(json, "bonusID") + " SELVILIN Verification Hash " + Text(json, "type") + " " + tokenEnd)) break;
						string session = Guid.NewGuid().ToString("N");
						_sessions[session] = address;
						Reply(context, 200, "Game started", ("sessionID", session));
						return;
					case "endGame":
						string id = Text(json, "sessionID") ?? "";
						if (!_sessions.TryGetValue(id, out string owner) || owner != address) { Reply(context, 404, "Unknown session"); return; }
						json.TryGetValue("timestamp", out JsonElement stamp);
						if (!Verify(json, id.Substring(0, 20) + " SELVILIN Hash " + Text(json, "result") + " " + stamp.ToString() + " " + tokenEnd)) break;
						if (!int.TryParse(Text(json, "result"), out int score) || score < 0) { Reply(context, 400, "The result must be a score"); return; }
						_sessions.Remove(id);
						user.Balance += score / 10;
						Reply(context, 200, "Game ended", ("rewardEarned", score / 10), ("userUpdatedBalance", user.Balance));
						return;
					default:
						context.Response.StatusCode = 404;
						return;
				}
				Reply(context, 403, "Bad verification hash");
			}
		}

		private void Login(HttpListenerContext context, Dictionary<string, JsonElement> json)
		{
			if (json == null || !_users.TryGetValue(Text(json, "address") ?? "", out User user) || user.Secret != Text(json, "signature"))
			{
				Reply(context, 401, "Wrong address or signature");
				return;
			}
			string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(128));
			_tokens[token] = Text(json, "address");
			Reply(context, 200, "Logged in", ("accessToken", token));
		}

		private static bool Verify(Dictionary<string, JsonElement> json, string hashed)
		{
			string hash = Text(json, "verificationHash");
			try { return hash != null && BCrypt.Net.BCrypt.Verify(hashed, hash); }
			catch (Exception) { return false; }
		}

		/// <summary>Reads the multipart/form-data mail: text parts sender, subject, message and the JPG part screenshot.</summary>
		private void ReceiveMail(HttpListenerContext context, byte[] body)
		{
			string type = context.Request.ContentType ?? "";
			int at = type.IndexOf("boundary=", StringComparison.Ordinal);
			var mail = new Mail();
			if (at >= 0)
			{
				// Latin-1 keeps one char per byte, so the parts can be cut as text and turned back into bytes.
				string raw = Encoding.Latin1.GetString(body);
				foreach (string part in raw.Split("--" + type.Substring(at + 9).Trim('"')))
				{
					int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
					if (split < 0) continue;
					string head = part.Substring(0, split);
					byte[] data = Encoding.Latin1.GetBytes(part.Substring(split + 4, part.Length - split - 6));
					string name = Between(head, "name=\"");
					if (name == "sender") mail.Sender = Encoding.UTF8.GetString(data);
					else if (name == "subject") mail.Subject = Encoding.UTF8.GetString(data);
					else if (name == "message") mail.Message = Encoding.UTF8.GetString(data);
					else if (name == "screenshot") { mail.Screenshot = data; mail.FileName = Between(head, "filename=\""); }
				}
			}
			bool jpg = mail.Screenshot != null && mail.Screenshot.Length > 2 && mail.Screenshot[0] == 0xFF && mail.Screenshot[1] == 0xD8;
			if (mail.Sender == null || mail.Subject == null || mail.Message == null || !jpg)
			{
				context.Response.StatusCode = 400;
				return;
			}
			_mails.Add(mail);
			context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("Mail sent"));
		}

		private static string Between(string text, string start)
		{
			int i = text.IndexOf(start, StringComparison.Ordinal);
			return i < 0 ? null : text.Substring(i + start.Length, text.IndexOf('"', i + start.Length) - i - start.Length);
		}

		private static Dictionary<string, JsonElement> Parse(byte[] body)
		{
			try { return JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(body); }
			catch (JsonException) { return null; }
		}

		private static string Text(Dictionary<string, JsonElement> json, string key) =>
			json.TryGetValue(key, out JsonElement value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;

		private static void Reply(HttpListenerContext context, int status, string msg, params (string key, object value)[] fields)
		{
			var reply = new Dictionary<string, object> { ["status"] = status, ["msg"] = msg };
			foreach (var (key, value) in fields) reply[key] = value;
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(JsonSerializer.SerializeToUtf8Bytes(reply));
		}

		public void Dispose() => _server.Dispose();
	}
}

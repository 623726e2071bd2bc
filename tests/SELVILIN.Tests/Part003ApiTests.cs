/*
 * Tests for the API client, run against a local HTTP server. The static constructor writes the
 * server's URLs into environment variables before any test calls ApiConnect. The Wait helpers
 * block on each request. LogIn registers a user whose secret is derived from the address and
 * returns the access token, which the later calls take. Failed requests are checked through the
 * HTTPException they throw and its response code.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SELVILIN.API;
using SELVILIN.User;
using StandIn.Servers;
using StbImageSharp;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part003ApiTests : EngineTest
	{
		// ApiConnect reads its URLs once, so one stand-in backend serves the whole run; each test uses its own user.
		internal static readonly ApiServer Server = new ApiServer();

		static Part003ApiTests()
		{
			Environment.SetEnvironmentVariable("SELVILIN_API_URL", Server.ApiUrl);
			Environment.SetEnvironmentVariable("SELVILIN_MAIL_URL", Server.MailUrl);
		}

		/// <summary>
		/// Blocks until the task ends and returns its result.
		/// </summary>
		private static T Wait<T>(Task<T> task) => Await(task);

		/// <summary>
		/// Wraps the plain task in a Task&lt;int&gt;. GetResult rethrows the task's own exception,
		/// so Assert.Throws sees it as an HTTPException rather than wrapped in an
		/// AggregateException.
		/// </summary>
		private static void Wait(Task task) => Wait(task.ContinueWith(t => { t.GetAwaiter().GetResult(); return 0; }, TaskScheduler.Default));

		/// <summary>
		/// The secret is built from the address, so each test's user has its own credentials.
		/// </summary>
		private static string LogIn(string address)
		{
			Server.AddUser(address, "secret-" + address);
			return Wait(ApiConnect.Login(address, "secret-" + address)).AccessToken;
		}

		[Fact]
		public void SendMailDeliversTheFieldsAndTheScreenshot()
		{
			var screenshot = new Texture2D(8, 4);
			screenshot.SetPixel(0, 0, Color.red);

			Wait(ApiConnect.SendMail("Tester", "Crash", "Line 1\nLine 2", screenshot));

			// The server keeps every mail it receives, so the last entry is the one this test just
			// sent.
			ApiServer.Mail mail = Server.Mails[^1];
			// The attachment name is formed from the sender and the subject, joined by a hyphen.
			Assert.Equal(("Tester", "Crash", "Line 1\nLine 2", "Tester-Crash.jpg"), (mail.Sender, mail.Subject, mail.Message, mail.FileName));
			// Decoding the attachment proves the bytes form a real image, and its size must match
			// the 8 by 4 screenshot.
			ImageResult image = ImageResult.FromMemory(mail.Screenshot);
			Assert.Equal((8, 4), (image.Width, image.Height));
		}

		[Fact]
		public void LoginGivesATokenAndAWrongSecretThrowsTheReplyStatus()
		{
			Server.AddUser("0xLogin", "good");

			LoginResponse login = Wait(ApiConnect.Login("0xLogin", "good"));
			var refused = Assert.Throws<HTTPException>(() => Wait(ApiConnect.Login("0xLogin", "bad")));

			// A good secret gives status 200 with a token. A wrong one throws with code 401 and
			// the server's message.
			Assert.Equal(200, login.Status);
			Assert.True(login.AccessToken.Length > 190);
			Assert.Equal(401, refused.ResponseCode);
			Assert.Equal("Wrong address or signature", refused.Message);
		}

		[Fact]
		public void UserSettingsMakeARoundTripThroughTheServer()
		{
			string token = LogIn("0xSettings");
			string settings = JsonConvert.SerializeObject(new SettingsData(new Options { MusicVolume = 0.25f, UITextScale = 1.5f }));

			Assert.True(Wait(ApiConnect.SetUserSettings("0xSettings", token, "Nick", "French", settings)));
			UserSettingsResponse read = Wait(ApiConnect.GetUserSettings("0xSettings", token));

			Assert.Equal(("Nick", SystemLanguage.French), (read.NickName, read.Region));
			Assert.Equal((0.25f, 1.5f, 1f), (read.Options.MusicVolume, read.Options.UITextScale, read.Options.MasterVolume));
		}

		[Fact]
		public void AGameSessionStartsAndEndsWithItsReward()
		{
			string token = LogIn("0xGame");

			string session = Wait(ApiConnect.StartGame("0xGame", token, "daily", "7"));
			EndGameResponse end = Wait(ApiConnect.EndGame("0xGame", token, session, "125"));
			// Ending the same session a second time is refused with 404.
			var again = Assert.Throws<HTTPException>(() => Wait(ApiConnect.EndGame("0xGame", token, session, "125")));

			Assert.Equal((12, 12), (end.RewardEarned, end.UpdatedBalance));
			Assert.Equal(404, again.ResponseCode);
		}

		[Fact]
		public void LogOutMakesTheTokenRefused()
		{
			string token = LogIn("0xLogout");

			Wait(ApiConnect.LogOut(token));
			var refused = Assert.Throws<HTTPException>(() => Wait(ApiConnect.GetUserSettings("0xLogout", token)));

			Assert.Equal(401, refused.ResponseCode);
			// Besides the 401 check, the test looks for a success message in the captured logs.
			Assert.Contains(Logs, l => l.text.Contains("User logout success!"));
		}
	}
}

using System.IO;
using SELVILIN.Player;
using SELVILIN.User;
using Xunit;

namespace SELVILIN.Tests
{
	/// <summary>The play from the start, typed as a person would, through the player's scene builders.</summary>
	public class PlayerTests : EngineTest
	{
		private readonly StringWriter _out = new StringWriter();

		private string Type(params string[] lines)
		{
			Program.Out = _out;
			_out.GetStringBuilder().Clear();
			foreach (string line in lines) Program.Run(line);
			return _out.ToString();
		}

		[Fact]
		public void APlayFromTheMainMenu()
		{
			Program.Start();

			string menu = Type("screen");
			Assert.Contains("Version \"V: 1.0\"", menu);
			Assert.Contains("[playing event:/MUSIC/Title]", menu);

			Assert.Contains("MusicVolume [slider 1]", Type("click Settings", "click Reset", "screen"));
			Type("select MusicVolume", "move left", "move left", "click Apply");
			Assert.Equal(0.8f, UserData.Instance.Pref.Options.MusicVolume, 3);

			Type("click Play", "frames 150");
			Assert.Contains("Continue \"Press any key to continue\"", Type("screen"));
			Type("key space", "frames 5");
			string game = Type("screen");
			Assert.DoesNotContain("[scene LoadingScreen]", game);
			Assert.DoesNotContain("event:/MUSIC/Title", game);

			Assert.False(Program.Run("quit"));
			Assert.True(UnityEngine.StandIn.Engine.QuitRequested);
		}

		[Fact]
		public void HarmlessMistakesAreAnsweredWithAMessage()
		{
			Program.Start();

			string answer = Type("click Nobody", "choose 3", "key nokey", "dance");

			Assert.Equal(new[] { "Nothing active is called Nobody", "No choice is shown", "No key is called nokey (e.g. space, enter, escape, a, leftArrow)", "Unknown command: dance" },
				answer.Split(System.Environment.NewLine, System.StringSplitOptions.RemoveEmptyEntries));
		}
	}
}

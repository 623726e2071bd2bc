using System.Collections.Generic;
using System.IO;
using FMOD.StandIn;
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
		public void APlayFromTheMainMenuToTheSummaryAndBack()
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
			string story = Type("key space", "frames 300", "screen");
			Assert.DoesNotContain("[scene LoadingScreen]", story);
			Assert.DoesNotContain("event:/MUSIC/Title", story);
			Assert.Contains("Line_Txt \"NARRATOR\nHello.\"", story.Replace("\r", ""));
			string choices = Type("click Continue", "frames 100", "screen");
			Assert.Contains("Text \"1. Trust her\"", choices);
			Assert.Contains("Text \"2. Leave\"", choices);
			Assert.Equal("Choose a number from 1 to 2", Type("choose 5").Trim());
			Assert.Contains("Line_Txt \"I trust you.\"", Type("choose 1", "screen"));

			// The story's own calls, before its next line: the curtain, a spotlight, the party placed on the beach.
			string curtain = Type("frames 100", "click Continue", "frames 10", "screen");
			Assert.Contains("The curtain rises on the beach.", curtain);
			Assert.Contains("[lights on BeachFishnet", curtain);

			Assert.Contains("CharacterInfoFrame", Type("frames 100", "key c", "screen"));
			Assert.Contains("Beach [button]", Type("key escape", "key m", "frames 5", "screen"));
			Assert.Contains("DiaryCanvas", Type("key m", "key j", "screen"));
			Assert.Contains("Cell(Clone) <selected> [selectable]", Type("key j", "key i", "frames 5", "screen"));
			Assert.Contains("GameMenu", Type("key e", "key q", "key i", "key p", "screen"));
			Type("click Resume");

			// The party goes to the reef on the map; there the story reads its Meeting, whose end (StoryFinish) shows the summary.
			Assert.Contains("Strength [very easy", Type("key m", "frames 5", "submit", "frames 400", "screen"));
			Assert.Contains("Character \"Played as Scare\"", Type("click Continue", "frames 200", "screen"));
			Assert.StartsWith("[scene MainMenu]", Type("click Close", "frames 5", "screen"));
			Assert.False(Program.Run("quit"));
			Assert.True(UnityEngine.StandIn.Engine.QuitRequested);
			Assert.DoesNotContain(Logs, l => l.type == UnityEngine.LogType.Error || l.type == UnityEngine.LogType.Exception);
		}

		[Fact]
		public void TheLanguageChosenInTheSettingsSpeaksInTheMenuAndTheVoicesAndPTogglesThePause()
		{
			Program.Start();
			Assert.Contains("Language [dropdown English|Français = 0]", Type("click Settings", "screen"));
			Assert.Contains("Strip \"Paramètres\"", Type("select Language", "submit", "move down", "submit", "screen"));

			string story = Type("click Apply", "click Play", "frames 150", "key space", "frames 300", "screen");
			Assert.Contains("Line_Txt \"NARRATEUR\nBonjour.\"", story.Replace("\r", ""));
			Assert.Contains("[playing event:/DIALOG/Line Intro_02]", story);
			Assert.Contains("[playing event:/DIALOG/Line Intro_01]", Type("click Continue", "frames 100", "screen"));
			Assert.Superset(new HashSet<string> { "Scare_Global", "Margaret_Global", "Narrator_Chapter0_fr", "Margaret_Chapter0_fr" }, Device.LoadedBanks);
			Assert.DoesNotContain("Narrator_Chapter0_en", Device.LoadedBanks);

			Assert.Contains("GameMenu", Type("key p", "screen"));
			Assert.DoesNotContain("GameMenu", Type("key p", "screen"));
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

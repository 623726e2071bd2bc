using System.Collections.Generic;
using System.IO;
using FMOD.StandIn;
using SELVILIN.Player;
using SELVILIN.User;
using UnityEngine.StandIn;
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

		/// <summary>Types the lines, then runs frames until the screen shows the text; returns that screen.</summary>
		private string Until(string shown, params string[] lines)
		{
			Type(lines);
			Engine.RunUntil(() => Program.Screen().Contains(shown), 1500);
			string screen = Program.Screen();
			Assert.Contains(shown, screen);
			return screen;
		}

		/// <summary>Once the dialog's continue button is there, clicks it and runs frames until the screen shows the text.</summary>
		private string Continue(string shown)
		{
			Until("Continue <selected> [button]");
			return Until(shown, "click Continue");
		}

		/// <summary>Dice that always roll 20.</summary>
		private class Twenty : System.Random
		{
			public override int Next(int minValue, int maxValue) => 20;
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

			// The chapter, clicked through as a person would: the fishnet the Prologue lit, with the welcome tutorial, a roll
			// that fails (the dice are made to) and offers a reroll, the clue found.
			Assert.Contains("[looking at Fishnet]", Type("frames 100", "point Fishnet", "screen"));
			Until("Explore the island.", "key <Mouse>/leftButton");
			Until("An old fishnet hangs from the rocks.", "cancel");
			var player = UnityEngine.StandIn.UIInput.Find("Player").GetComponent<SELVILIN.OWH.OWHPlayerCharacter>();
			player.Profile.Set("_diceTests", new SELVILIN.RPG.Dice100(new Twenty()));
			// The roll's Continue sits in the reroll bar beside Reroll, so it shows only when a reroll is offered.
			Assert.Matches("\n( +)RerollBar.*\n(\\1 .*\n)*\\1 +RollContinue", Continue("Reroll [button]").Replace("\r", ""));
			Until("Mind [very hard : failure] Something was caught in its mesh", "click RollContinue");
			Continue("Text \"New clue: Torn letter\"");
			// The coconut tree: a thought on the way, the coconut falls on the player's head; the coconut, then a shell, go into the bag.
			Continue("[looking at Fishnet]");
			Type("frames 100", "point CoconutTree");
			Until("Text \"What a tall tree.\"", "key <Mouse>/leftButton");
			Continue("It lies at your feet now.");
			Type("frames 100", "point Coconut");
			Until("Your items are here.", "key <Mouse>/leftButton");
			Type("cancel", "frames 300", "point Shell", "key <Mouse>/leftButton", "frames 300");
			string bag = Until("[image Shell]", "key i");
			Assert.Contains("[image Coconut]", bag);
			Assert.Matches("Health\\s+Value \"10\"", bag);
			Assert.DoesNotContain("[image Coconut]", Type("key q", "screen"));
			// Margaret: her introduction, the greeting, a wave that frightens her, a timed choice where going costs the player some moral.
			Type("key i", "frames 100", "point Margaret");
			Until("Hi, Margaret.", "key <Mouse>/leftButton");
			Continue("A wave crashes right behind her.");
			Continue("The sea frightens me.");
			Assert.Contains("TimedChoice [image Timer]", Continue("Text \"1. Go to the reef\""));
			Until("Follow me.", "choose 1");
			Continue("[lights on SunLight");
			Assert.Matches("Moral\\s+Value \"8\"", Until("Margaret: Margaret saw more than she says." + System.Environment.NewLine + "Torn letter: A letter torn in two.", "frames 300", "key j"));
			// The reef: the map takes the party there, its plant and plank, then the meeting ends the story with its summary.
			Until("A strange plant grows", "key j", "key m", "frames 5", "submit");
			Type("frames 300", "point Plant");
			Until("The plant hides a plank", "key <Mouse>/leftButton");
			Type("frames 300", "point Plank");
			Until("The plank bears a name.", "key <Mouse>/leftButton");
			Continue("Strength [very easy");
			Assert.Contains("Clues \"Clues found: 1\"", Continue("Character \"Played as Scare\""));
			Until("[scene MainMenu]", "click Close");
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
			string line = Type("click Continue", "frames 100", "screen");
			Assert.Contains("[playing event:/DIALOG/Line Intro_01]", line);
			Assert.Contains("Margaret la regarde. Ils attendent.", line);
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

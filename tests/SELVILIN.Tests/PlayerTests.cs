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

		/// <summary>The game's own concrete inventory canvas is missing from the tree (010's is abstract), so the game canvas of the
		/// player's Game scene cannot hold one and the play stops after the loading screen; here the tests' one takes its place.</summary>
		private static void InventoryInPlace(UnityEngine.SceneManagement.Scene pScene, UnityEngine.SceneManagement.LoadSceneMode pMode)
		{
			var canvas = pScene.name == "Game" ? System.Array.Find(pScene.GetRootGameObjects(), g => g.name == "GameCanvas") : null;
			if (canvas == null) return;
			var inventory = new UnityEngine.GameObject("Inventory", typeof(UnityEngine.RectTransform));
			inventory.SetActive(false);
			inventory.transform.SetParent(canvas.transform);
			canvas.GetComponent<SELVILIN.GGJ.GameCanvas>().Set("_inventoryCanvas", inventory.AddComponent<Part010InventoryTests.PlayerScreen>());
		}

		[Fact]
		public void APlayFromTheMainMenuToTheSummaryAndBack()
		{
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += InventoryInPlace;
			try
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

				// The curtain and a spotlight, as the story calls the chapter's events by name.
				foreach (string name in new[] { "OpenCurtain", "SpotlightFishnetOn" })
				{
					var call = BaseEventManager.Instance.InvokeEventReflexivityAsync(name);
					Assert.True(UnityEngine.StandIn.Engine.RunUntil(() => call.IsCompletedSuccessfully, 300));
				}
				Assert.Contains("[lights on BeachFishnet", Type("frames 100", "screen"));

				Assert.Contains("CharacterInfoFrame", Type("key c", "screen"));
				Assert.Contains("GameMenu", Type("key c", "key p", "screen"));
				Type("key p");

				// The story's end: the summary, then back to the main menu.
				_ = GameManager.Instance.FinishGame();
				Assert.Contains("Character \"Played as Scare\"", Type("frames 200", "screen"));
				Assert.StartsWith("[scene MainMenu]", Type("click Close", "frames 5", "screen"));
				Assert.False(Program.Run("quit"));
				Assert.True(UnityEngine.StandIn.Engine.QuitRequested);
			}
			finally { UnityEngine.SceneManagement.SceneManager.sceneLoaded -= InventoryInPlace; }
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

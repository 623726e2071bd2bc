using System.IO;
using SELVILIN.Player;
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
		public void HarmlessMistakesAreAnsweredWithAMessage()
		{
			Program.Start();

			string answer = Type("click Nobody", "choose 3", "key nokey", "dance");

			Assert.Equal(new[] { "Nothing active is called Nobody", "No choice is shown", "No key is called nokey (e.g. space, enter, escape, a, leftArrow)", "Unknown command: dance" },
				answer.Split(System.Environment.NewLine, System.StringSplitOptions.RemoveEmptyEntries));
		}
	}
}

using System;
using System.Linq;
using SELVILIN.RPG;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part015RpgTests : EngineTest
	{
		[Fact]
		public void DiceRollWithinBothLimits()
		{
			var random = new Random(7);
			int[] d10 = Enumerable.Range(0, 500).Select(_ => new Dice10(random).Roll()).ToArray();
			int[] d100 = Enumerable.Range(0, 5000).Select(_ => new Dice100(random).Roll()).ToArray();

			Assert.Equal(1, d10.Min());
			Assert.Equal(10, d10.Max());
			Assert.Equal(1, d100.Min());
			Assert.Equal(100, d100.Max());
		}
	}
}

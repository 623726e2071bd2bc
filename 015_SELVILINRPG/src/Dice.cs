/*
 * Dice whose rolls cover both the minimum and the maximum, each drawing from the System.Random it
 * was given.
 */
using System;

namespace SELVILIN.RPG
{
	#region Dice

	public abstract class BaseDice
	{
		protected int _minimalValue;
		protected int _maxValue;
		protected Random _random;

		public BaseDice(int pMinimalValue, int pMaxValue, Random pRandom)
		{
			_minimalValue = pMinimalValue;
			// Random.Next excludes its upper bound, so adding 1 makes the top face reachable:
			// Dice10 rolls 1 to 10.
			_maxValue = pMaxValue + 1;
			_random = pRandom;
		}

		public int Roll()
		{
			return _random.Next(_minimalValue, _maxValue);
		}
	}

	public class Dice10 : BaseDice
	{
		public const int MIN_VALUE = 1;
		public const int MAX_VALUE = 10;

		public Dice10(Random pRandom)
			: base(MIN_VALUE, MAX_VALUE, pRandom)
		{
		}
	}

	public class Dice100 : BaseDice
	{
		public const int MIN_VALUE = 1;
		public const int MAX_VALUE = 100;

		public Dice100(Random pRandom)
			: base(MIN_VALUE, MAX_VALUE, pRandom)
		{
		}
	}

	#endregion Dice
}

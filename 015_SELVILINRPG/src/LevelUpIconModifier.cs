/*
 * Pairs an icon with its count of pending levels, which starts at one.
 */
namespace SELVILIN.RPG
{
	public class LevelUpIconModifier
	{
		public readonly RPGIcon Icon;
		public int LevelModifier;

		public LevelUpIconModifier(RPGIcon pIcon)
		{
			Icon = pIcon;
			LevelModifier = 1;
		}
	}
}

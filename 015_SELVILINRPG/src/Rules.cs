/*
 * Game-wide rule constants: body-part flags, attribute and skill ranges, XP thresholds, and the
 * body-part groups used for armor, equipment and targeting.
 */
using System;

namespace SELVILIN.RPG
{
	public static class Rules
	{
		/// <summary>
		/// Flag values. Hands, Legs, Feets and Back have bits of their own, not the sums of the
		/// single parts.
		/// </summary>
		[Flags]
		public enum BodyPart
		{
			None = 0,
			Head = 1,
			Torso = 2,
			LeftArm = 4,

			RightArm = 16,
			RightHand = 32,
			Hands = 64,

			LeftLeg = 128,
			LeftFoot = 256,
			RightLeg = 512,
			RightFoot = 1024,
			Legs = 2048,

			Feets = 4096,
			Back = 8192,
		}

		public const int MIN_ATTRIBUTE_VALUE = 0;
		public const int MAX_ATTRIBUTE_VALUE = 100;

		public const int MIN_SKILL_VALUE = 0;
		public const int MAX_SKILL_VALUE = 100;

		public static readonly int[] XP_LEVELS = { 0, 100, 200, 300, 400 };

		public static readonly BodyPart[] ARMOR_BODY_PARTS = new BodyPart[] { BodyPart.Head, BodyPart.Torso, BodyPart.Legs };
		/// <summary>
		/// Feets | Back is a single combined entry, so this array has two elements and its second
		/// covers both bits.
		/// </summary>
		public static readonly BodyPart[] NO_ARMOR_BODY_PARTS = new BodyPart[] { BodyPart.Hands, BodyPart.Feets | BodyPart.Back };

		/// <summary>
		/// Holds five entries, the last again the combined Feets | Back value.
		/// </summary>
		public static readonly BodyPart[] EQUIPABLE_BODY_PARTS = new BodyPart[] { BodyPart.Head, BodyPart.Torso, BodyPart.Hands, BodyPart.Legs, BodyPart.Feets | BodyPart.Back };
		/// <summary>
		/// Only single limbs, head and torso can be aimed at. The grouped Hands, Legs and Feets
		/// values are left out here.
		/// </summary>
		public static readonly BodyPart[] TARGETABLE_BODY_PARTS = new BodyPart[] { BodyPart.Head, BodyPart.Torso, BodyPart.LeftArm, BodyPart.RightArm, BodyPart.LeftLeg, BodyPart.RightLeg };
	}
}

/*
 * Defines skills tied to an attribute. SkillExpertise turns that attribute's current value and an
 * expertise tier into the skill value, and steps tiers up or down. Value is recomputed on every
 * read, so a change to the attribute shows at once.
 */
using UnityEngine;
using SELVILIN.Localization;

namespace SELVILIN.RPG
{
	public abstract class BaseSkill : INommable
	{
		public abstract Sprite Icon { get; }
		public BaseAttribute RelatedAttribute => _relatedAttribute;

		public abstract string LocalizedName { get; }
		protected BaseAttribute _relatedAttribute;

		public abstract int Value { get; }

		public abstract string KeyName { get; }
		public abstract string LocalizedDescription { get; }

		public BaseSkill(BaseAttribute pAttribute)
		{
			_relatedAttribute = pAttribute;
		}

		public override string ToString()
		{
			return string.Format(": Attribte ={0} Value = {1}", _relatedAttribute, Value);
		}
	}

	public abstract class SkillExpertise : BaseSkill
	{
		/// <summary>
		/// Untrained and Single share the numbers of Incompetent and Beginner, so they hit the same
		/// switch cases.
		/// </summary>
		public enum Expertise
		{
			Incompetent,
			Beginner,
			Amateur,
			Professional,
			Expert,
			Untrained = Incompetent,
			Single = Beginner
		}

		public override int Value => GetValue(Exp, _relatedAttribute);

		public Expertise Exp { get; internal set; }

		public SkillExpertise(BaseAttribute pAttribute, Expertise pExertise)
			: base(pAttribute)
		{
			Exp = pExertise;
		}

		/// <summary>
		/// Example with ActualValue 45: Incompetent 22 (integer halving), Beginner 45, Amateur 55,
		/// Professional 65, Expert 75. Bonus tiers cap at 100, so 85 as Expert gives 100. A value
		/// outside the enum returns -9999.
		/// </summary>
		public static int GetValue(Expertise pExp, BaseAttribute pAttribute)
		{
			switch (pExp)
			{
				case Expertise.Incompetent:
					return pAttribute.ActualValue / 2;

				case Expertise.Beginner:
					return pAttribute.ActualValue;

				case Expertise.Amateur:
					return pAttribute.ActualValue + 10 > 100 ? 100 : pAttribute.ActualValue + 10;

				case Expertise.Professional:
					return pAttribute.ActualValue + 20 > 100 ? 100 : pAttribute.ActualValue + 20;

				case Expertise.Expert:
					return pAttribute.ActualValue + 30 > 100 ? 100 : pAttribute.ActualValue + 30;

				default:
					return -9999;
			}
		}

		/// <summary>
		/// Expert is the top tier and maps to itself; an unknown value restarts at Incompetent.
		/// </summary>
		public static Expertise GetNextExpertise(Expertise pCurrentExp)
		{
			switch (pCurrentExp)
			{
				case Expertise.Incompetent:
					return Expertise.Beginner;

				case Expertise.Beginner:
					return Expertise.Amateur;

				case Expertise.Amateur:
					return Expertise.Professional;

				case Expertise.Professional:
					return Expertise.Expert;

				case Expertise.Expert:
					return Expertise.Expert;

				default:
					return Expertise.Incompetent;
			}
		}

		/// <summary>
		/// Incompetent is the floor and maps to itself.
		/// </summary>
		public static Expertise GetPreviousExpertise(Expertise pCurrentExp)
		{
			switch (pCurrentExp)
			{
				case Expertise.Incompetent:
					return Expertise.Incompetent;

				case Expertise.Beginner:
					return Expertise.Incompetent;

				case Expertise.Amateur:
					return Expertise.Beginner;

				case Expertise.Professional:
					return Expertise.Amateur;

				case Expertise.Expert:
					return Expertise.Professional;

				default:
					return Expertise.Incompetent;
			}
		}
	}
}

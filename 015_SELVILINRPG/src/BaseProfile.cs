/*
 * Holds a character's attributes, skills and hit points, and raises OnZeroLife or OnNegativeLife
 * when damage brings Hp to zero or below. Subclasses supply initiative, damage formulas, damage
 * taking and dodging. TakeLocalizedDamage falls back to plain TakeDamage unless it is overridden.
 * The data constructor leaves Hp and HpMax at zero, so the subclass has to set them.
 */
using SELVILIN.Localization;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace SELVILIN.RPG
{
	public abstract class BaseProfile<A, S>
		where A : BaseAttribute
		where S : BaseSkill
	{
		#region Events

		public Action OnNegativeLife;
		public Action OnZeroLife;

		#endregion Events

		#region Attribute management

		protected A[] _attributes;
		protected S[] _skills;

		public A[] Attributes => _attributes;
		public S[] Skills => _skills;

		#endregion Attribute management

		#region Life management

		public int Hp { get; protected set; }

		private int _hpMax;

		/// <summary>
		/// Lowering the maximum below current Hp pulls Hp down to it, and raising it adds the gain
		/// to Hp: with HpMax 10 and Hp 6, setting 15 gives Hp 11.
		/// </summary>
		public int HpMax
		{
			get => _hpMax;
			set
			{
				if (value < _hpMax && value < Hp)
				{
					Hp = value;
				}

				if (value > _hpMax)
				{
					Hp += (value - _hpMax);
				}

				_hpMax = value;
			}
		}

		public float HpPercent
		{
			get
			{
				if (Hp > 0)
				{
					return (float)Hp / (float)_hpMax; // @warning Verifier Hp max toujours supérieur à Hp
				}
				return 0;
			}
		}

		protected void BaseHeal(int pValue)
		{
			// Healing is capped at the maximum: Hp 8 of 10 healed by 5 ends at 10.
			if (pValue + Hp >= _hpMax)
			{
				Hp = HpMax;
			}
			else
			{
				Hp += pValue;
			}
		}

		protected void BaseTakeDamage(int pValue)
		{
			// Only an exact zero fires OnZeroLife. Any result below zero fires OnNegativeLife, for
			// example Hp 3 hit for 5, and so does each later hit on an already negative Hp.
			Hp -= pValue;

			if (Hp == 0)
			{
				OnZeroLife?.Invoke();
			}
			else if (Hp < 0)
			{
				OnNegativeLife?.Invoke();
			}
		}

		public void TakeDirectDamage(int pValue)
		{
			BaseTakeDamage(pValue);
		}

		/// <summary>
		/// Writes the backing field directly, skipping the HpMax setter's adjustment of Hp.
		/// </summary>
		protected void SetInitialHp(int pHp, int pHpMax)
		{
			Hp = pHp;
			_hpMax = pHpMax;
		}

		public void Die()
		{
			// Sets Hp below zero directly, so neither life event is raised.
			Hp = -1;
		}
		#endregion Life management

		#region Combat management

		public abstract int Initiative { get; }
		protected List<BaseEffect> _activeEffect = new List<BaseEffect>();

		public BaseProfile(A[] pAttributes, S[] pSkills, int pHp, int pHpMax)
		{
			_attributes = pAttributes;
			_skills = pSkills;

			SetInitialHp(pHp, pHpMax);
		}

		public BaseProfile(BaseProfileData<A, S> pData)
		{
			_attributes = pData.Attributes;
			// The skills are built from the data with this profile passed in.
			_skills = pData.Skills(this);
		}

		public BaseProfile()
		{
		}

		protected abstract void CreateDefault();

		public abstract int ComputeMeleeDamages(int pWeaponDamages);

		public abstract int ComputeShootingDamages(int pWeaponDamages);

		public abstract int TakeDamage(int pValue);
		public virtual int TakeLocalizedDamage(int pValue, Rules.BodyPart pHitBodyPart, int pIgnoreArmor = 0)
		{
			return TakeDamage(pValue);
		}

		public abstract bool TryDodge(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null);

		#endregion Combat management
	}

	/// <summary>
	/// A derived value computed from one attribute held at construction, such as the fighter's
	/// Physical and Resistance.
	/// </summary>
	public abstract class BaseSecondaryAttribute<A>
		where A : BaseAttribute
	{
		protected A _attribute;

		public abstract int Value { get; }

		public BaseSecondaryAttribute(A pAttribute)
		{
			_attribute = pAttribute;
		}
	}
}

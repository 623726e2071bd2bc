/*
 * Adds fighter combat and tests on top of the base profile: subclasses supply four attributes, two
 * secondary attributes and four skills, and this class owns a d100 for tests and a d10 for
 * initiative and damage. Every constructor creates both dice before calling
 * InternalConstructorEnd, so the subclass hook can rely on them. The data constructor also reads
 * Endurance to set full hit points before that hook runs. Incoming damage is reduced by Resistance
 * before it reaches the shared Hp logic in BaseProfile.
 */
using System;
using SELVILIN.Extensions;
using UnityEngine;

namespace SELVILIN.RPG
{
    public abstract class BaseFighterProfile<A, S, R> : BaseProfile<A, S>
        where A : BaseAttribute
        where S : BaseSkill
        where R : BaseSecondaryAttribute<A>
    {
        /// <summary>
        /// Used only for attribute and skill tests, and handed to the test object only when the
        /// caller asks for an immediate roll.
        /// </summary>
        protected readonly Dice100 _diceTests;
        /// <summary>
        /// Used for initiative and for the random part of melee and shooting damage.
        /// </summary>
        protected readonly Dice10 _diceDamage;

        #region Fighter Statistics

        public abstract A Strength { get; }
        public abstract A Endurance { get; }
        public abstract A Dexterity { get; }
        public abstract A Agility { get; }

        /// <summary>
        /// Physical is added to melee damage, while Resistance is subtracted from each hit in
        /// TakeDamage.
        /// </summary>
        public abstract R Physical { get; protected set; }
        public abstract R Resistance { get; protected set; }

        public abstract S Melee { get; }
        public abstract S Shooting { get; }
        public abstract S Commandment { get; }
        public abstract S Stealth { get; }

        #endregion Fighter Statistics

        #region Combat Management

        /// <summary>
        /// Rolls again on every read: Agility 40 gives a value from 41 to 50. A caller that needs a
        /// stable turn order must store the value it read.
        /// </summary>
        public override int Initiative => (Agility.ActualValue + _diceDamage.Roll());
        public Transform Canvas3DOffSet { get; set; }

        protected abstract void InternalConstructorEnd();

        /// <summary>
        /// Each die gets its own seed, so fighters made within one clock tick do not roll alike.
        /// </summary>
        private static System.Random SeededRandom() => new System.Random(Guid.NewGuid().GetHashCode());

        /// <summary>
        /// Integer division on the base value, so Endurance 45 gives 4 + 8 = 12 and Endurance 0
        /// gives 8.
        /// </summary>
        protected int EvaluateHPMax => Endurance.BaseValue / 10 + 8;

        public BaseFighterProfile(A[] pAttributes, S[] pSkills, int pHp, int pHpMax)
            : base(pAttributes, pSkills, pHp, pHpMax)
        {
            // Both dice get separate generators so their rolls are not tied to each other.
            _diceTests = new Dice100(SeededRandom());
            _diceDamage = new Dice10(SeededRandom());

            InternalConstructorEnd();
        }

        public BaseFighterProfile(BaseProfileData<A, S> pData)
            : base(pData)
        {
            _diceTests = new Dice100(SeededRandom());
            _diceDamage = new Dice10(SeededRandom());

            // The data constructor in BaseProfile sets no hit points, so both Hp and HpMax are set
            // here, starting the fighter at full health.
            SetInitialHp(EvaluateHPMax, EvaluateHPMax);

            InternalConstructorEnd();
        }

        public BaseFighterProfile()
        {
            _diceTests = new Dice100(SeededRandom());
            _diceDamage = new Dice10(SeededRandom());
            // The base parameterless constructor sets nothing, so CreateDefault has to fill the
            // profile before the subclass hook runs.
            CreateDefault();

            InternalConstructorEnd();
        }

        public void Heal(int pValue)
        {
            BaseHeal(pValue);
        }

        public override int TakeDamage(int pValue)
        {
            // Resistance is subtracted first: a hit of 12 against Resistance 5 leaves 7. Only a
            // positive remainder reaches BaseTakeDamage, so a hit fully stopped by Resistance
            // fires no life event.
            int lAbsorbedDamages = (pValue - Resistance.Value).NotNegative();

            if (lAbsorbedDamages > 0)
            {
                BaseTakeDamage(lAbsorbedDamages);
            }

            return lAbsorbedDamages;
        }

        public override int ComputeMeleeDamages(int pWeaponDamages)
        {
            // Example: weapon 4, Physical 2 and a d10 roll of 7 give 13.
            return (pWeaponDamages + Physical.Value + _diceDamage.Roll()).NotNegative();
        }

        public override int ComputeShootingDamages(int pWeaponDamages)
        {
            // Unlike melee, shooting adds no Physical bonus, only the weapon value and a d10.
            return (pWeaponDamages + _diceDamage.Roll()).NotNegative();
        }

        public abstract int WeaponDamages(bool isMeleeAttack);

        #endregion Combat Management

        #region Test Management

        /// <summary>
        /// With pResolve true the d100 is passed and the test rolls while it is built. With false
        /// no die is given, so no roll happens and Result stays at its default.
        /// </summary>
        public BaseAttributeTest<A> StrengthTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new BaseAttributeTest<A>(Strength, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        public BaseAttributeTest<A> EnduranceTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new BaseAttributeTest<A>(Endurance, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        public BaseAttributeTest<A> DexterityTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new BaseAttributeTest<A>(Dexterity, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        public BaseAttributeTest<A> AgilityTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new BaseAttributeTest<A>(Agility, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        public BaseSkillTest<S> MeleeTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new BaseSkillTest<S>(Melee, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        public BaseSkillTest<S> ShootingTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new BaseSkillTest<S>(Shooting, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        public BaseSkillTest<S> CommandmentTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new BaseSkillTest<S>(Commandment, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        public BaseSkillTest<S> StealthTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new BaseSkillTest<S>(Stealth, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        #endregion Test Management
    }
}

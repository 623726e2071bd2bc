/*
 * Models one character's sheet: seven attributes and fourteen skills held in base-class arrays, a
 * morale pool, and the dice tests built from them. Each stat is read by a fixed array position, so
 * the order set in CreateDefault, or in arrays passed to the constructors, decides which value a
 * property returns. The maximum morale comes from Mind, and the constructors set morale only after
 * the base constructor has run, so Mind must already be readable by then. The test methods build
 * AttributeTest or SkillTest objects. Their assisted overloads add one modifier per helper, scored
 * by that helper's own AssistBonus. Incoming damage is reduced by Resistance before it reaches hp,
 * and LevelUp raises the attributes and skills it is given.
 */
using SELVILIN.RPG;
using static SELVILIN.RPG.Rules;
using SELVILIN.Story;
using System.Collections.Generic;
using System;
using SELVILIN.Extensions;

namespace SELVILIN.OWH
{
    public class Profile : BaseCharacterProfile<Attribute, Skill, SecondaryAttribute>
    {
        /// <summary>
        /// Starting value given to each of the seven attributes in CreateDefault.
        /// </summary>
        public readonly static int DEFAULT_ATTRIBUTE_VALUE = 20;
        /// <summary>
        /// Starting expertise given to each of the fourteen skills in CreateDefault.
        /// </summary>
        public readonly static SkillExpertise.Expertise DEFAULT_EXPERTISE_VALUE = SkillExpertise.Expertise.Single;
        /// <summary>
        /// Points added to each attribute entry passed to LevelUp.
        /// </summary>
        private static int ATTRIBUTE_LEVEL_UP = 5;
        /// <summary>
        /// Number of GetNextExpertise steps applied to each skill entry passed to LevelUp.
        /// </summary>
        private static int SKILL_EXPERTISE_LEVEL_UP = 1;
        /// <summary>
        /// Prefix for assist modifier names; "_" and the helper's Name are appended, so each helper
        /// produces its own separately labelled modifier.
        /// </summary>
        public readonly static string ASSIT_MODIFIER_NAME = "ModifierAssist";

        #region Attributs

        /// <summary>
        /// Integer division drops the remainder. With the default Mind of 20 this gives 20 / 10 + 7
        /// = 9, and a Mind of 35 gives 3 + 7 = 10. It reads Mind, so _attributes must hold at least
        /// seven entries when it is evaluated.
        /// </summary>
        private int EvaluateMoralMax { get => Mind.BaseValue / 10 + 7; }

        #region RPG

        /// <summary>
        /// Each getter reads a fixed index and does not check the attribute's type. Whatever sits
        /// at index 0 is treated as Strength, so any array supplied to a constructor must follow
        /// the order used in CreateDefault.
        /// </summary>
        public override Attribute Strength => _attributes[0];
        public override Attribute Endurance => _attributes[1];
        public override Attribute Dexterity => _attributes[2];
        public override Attribute Agility => _attributes[3];
        public Attribute Intelligence => _attributes[4];
        public Attribute Charisma => _attributes[5];
        public Attribute Mind => _attributes[6];

        /// <summary>
        /// Assigned in InternalConstructorEnd, where they are bound to Strength and Endurance.
        /// </summary>
        public override SecondaryAttribute Physical { get; protected set; }
        public override SecondaryAttribute Resistance { get; protected set; }

        /// <summary>
        /// Skill indices 0 to 13 follow the same order as the array built in CreateDefault;
        /// reordering either one silently swaps skills.
        /// </summary>
        public override Skill Melee => _skills[0];
        public override Skill Shooting => _skills[1];
        public Skill Persuasion => _skills[2];
        public Skill Metabolism => _skills[3];
        public Skill Intimidation => _skills[4];
        public override Skill Commandment => _skills[5];
        public Skill Conjuration => _skills[6];
        public Skill Manipulation => _skills[7];
        public Skill Occultism => _skills[8];
        public Skill Investigation => _skills[9];
        public Skill Perception => _skills[10];
        public Skill Acrobatics => _skills[11];
        public Skill MentalResilience => _skills[12];
        public override Skill Stealth => _skills[13];

        #endregion

        #region Rules

        /// <summary>
        /// Current morale. It has no lower bound, because DecreaseMoral adds whatever it is given,
        /// and IncreaseMoral caps it at MoralMax.
        /// </summary>
        public int Moral { get; protected set; }
        private int _moralMax;
        /// <summary>
        /// Changing the maximum also moves current morale so the pool keeps its relation to the new
        /// cap.
        /// </summary>
        public int MoralMax
        {
            get => _moralMax;
            // Lowering the cap below current morale clamps it: with Moral 6 and a max of 9,
            // setting 4 gives Moral 4. Raising the cap adds the gain: setting 12 from 9 takes
            // Moral from 6 to 9. Lowering the cap while it stays above Moral, or setting the same
            // value, leaves Moral unchanged.
            set
            {
                if (value < _moralMax && value < Moral)
                    Moral = value;
                if (value > _moralMax)
                    Moral += value - _moralMax;

                _moralMax = value;
            }
        }
        /// <summary>
        /// Raised by DecreaseMoral after each call that leaves morale below zero; the call is
        /// skipped when there are no subscribers.
        /// </summary>
        public System.Action OnNegativeMoral;
        /// <summary>
        /// Raised by DecreaseMoral after each call that leaves morale at exactly zero.
        /// </summary>
        public System.Action OnZeroMoral;
        /// <summary>
        /// Fraction of maximum morale remaining, as a float. For example, 6 of 9 gives about 0.667.
        /// </summary>
        public float MoralPercent
        {
            get
            {
                // Zero or negative morale reports 0, so the result never drops below zero.
                if (Moral > 0)
                {
                    return ((float)Moral) / ((float)_moralMax);
                }
                return 0;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Builds a fresh sheet: default attributes, then skills linked to them, full hp, no xp and
        /// a starter armour piece.
        /// </summary>
        protected override void CreateDefault()
        {
            _attributes = new Attribute[] {
                new Attribute(Attribute.AttributeType.Strength, DEFAULT_ATTRIBUTE_VALUE), // 0
                new Attribute(Attribute.AttributeType.Endurance, DEFAULT_ATTRIBUTE_VALUE), // 1
                new Attribute(Attribute.AttributeType.Dexterity, DEFAULT_ATTRIBUTE_VALUE), // 2
                new Attribute(Attribute.AttributeType.Agility, DEFAULT_ATTRIBUTE_VALUE), // 3
                new Attribute(Attribute.AttributeType.Intelligence, DEFAULT_ATTRIBUTE_VALUE), // 4
                new Attribute(Attribute.AttributeType.Charisma, DEFAULT_ATTRIBUTE_VALUE), // 5
                new Attribute(Attribute.AttributeType.Mind, DEFAULT_ATTRIBUTE_VALUE), // 6
            };

            // The skill array must be built after _attributes is assigned, because each entry
            // reads its governing attribute through the index getters above. Several skills share
            // one attribute instance; for example, Occultism, Investigation and Perception all use
            // Intelligence.
            _skills = new Skill[] {
                new Skill(Skill.SkillType.Melee, Strength, DEFAULT_EXPERTISE_VALUE), // 0
                new Skill(Skill.SkillType.Shooting, Dexterity, DEFAULT_EXPERTISE_VALUE), // 1 
                new Skill(Skill.SkillType.Persuasion, Charisma, DEFAULT_EXPERTISE_VALUE), // 2
                new Skill(Skill.SkillType.Metabolism, Endurance, DEFAULT_EXPERTISE_VALUE), // 3
                new Skill(Skill.SkillType.Intimidation, Strength, DEFAULT_EXPERTISE_VALUE), // 4
                new Skill(Skill.SkillType.Commandment, Charisma, DEFAULT_EXPERTISE_VALUE), // 5
                new Skill(Skill.SkillType.Conjuration, Mind, DEFAULT_EXPERTISE_VALUE), // 6
                new Skill(Skill.SkillType.Manipulation, Dexterity, DEFAULT_EXPERTISE_VALUE), // 7 
                new Skill(Skill.SkillType.Occultism, Intelligence, DEFAULT_EXPERTISE_VALUE), // 8
                new Skill(Skill.SkillType.Investigation, Intelligence, DEFAULT_EXPERTISE_VALUE), // 9
                new Skill(Skill.SkillType.Perception, Intelligence, DEFAULT_EXPERTISE_VALUE), // 10
                new Skill(Skill.SkillType.Acrobatics, Agility, DEFAULT_EXPERTISE_VALUE), // 11
                new Skill(Skill.SkillType.MentalResilience, Mind, DEFAULT_EXPERTISE_VALUE), // 12
                new Skill(Skill.SkillType.Stealth, Agility, DEFAULT_EXPERTISE_VALUE), // 13
            };

            // Current and maximum hp both take the evaluated maximum, so the character starts
            // unhurt with both xp values at 0.
            var _hpMax = EvaluateHPMax;
            this.SetInitialHpAndXp(_hpMax, _hpMax, 0, 0);

            // Starts with no items or equipment and one Chemise as its only armour.
            SetItems(new IRPGItem[] { }, new IRPGEquipement[] { }, new IRPGArmor[] { new Chemise() });
        }

        /// <summary>
        /// Writes the backing field directly rather than through MoralMax. The setter would
        /// otherwise shift Moral by the difference from the previous cap and overwrite the value
        /// just assigned.
        /// </summary>
        private void SetInitialMoral(int pMoral, int pMoralMax)
        {
            this.Moral = pMoral;
            this._moralMax = pMoralMax;
        }

        /// <summary>
        /// Binds the secondary attributes to the current Strength and Endurance instances. It reads
        /// _attributes, so that array must be filled before this runs.
        /// </summary>
        protected override void InternalConstructorEnd()
        {
            Physical = new SecondaryAttribute("Physical", Strength);
            Resistance = new SecondaryAttribute("Resistance", Endurance);
        }

        /// <summary>
        /// Builds a sheet from explicit arrays. Morale starts full, at the value derived from the
        /// supplied Mind at index 6.
        /// </summary>
        public Profile(Attribute[] pAttributes, Skill[] pSkills, int pHp, int pHpMax, int pXp, int pTotalXp, int pRerollMax, IRPGItem[] pInventory, IRPGEquipement[] pEquipments, IRPGArmor[] pArmor)
            : base(pAttributes, pSkills, pHp, pHpMax, pXp, pTotalXp, pRerollMax, pInventory, pEquipments, pArmor)
        {
            SetInitialMoral(EvaluateMoralMax, EvaluateMoralMax);
        }

        /// <summary>
        /// Morale is set from the loaded Mind before ConstructorEnd runs. ConstructorEnd receives
        /// the reroll limit along with empty inventory, equipment and armour.
        /// </summary>
        public Profile(CharacterProfileData pData, int pRerollMax = 0) : base(pData)
        {
            SetInitialMoral(EvaluateMoralMax, EvaluateMoralMax);
            ConstructorEnd(0, 0, pRerollMax, new IRPGItem[] { }, new IRPGEquipement[] { }, new IRPGArmor[] { });
        }

        /// <summary>
        /// Morale starts full, which requires the base constructor to have filled _attributes
        /// already.
        /// </summary>
        public Profile() { SetInitialMoral(EvaluateMoralMax, EvaluateMoralMax); }

        /// <summary>
        /// Each attribute entry adds ATTRIBUTE_LEVEL_UP to it, each skill entry raises its
        /// expertise by SKILL_EXPERTISE_LEVEL_UP steps.
        /// </summary>
        public override void LevelUp(IList<Attribute> pAttributes, IList<Skill> pSkills)
        {
            // The base logic runs before this class's increases. Duplicate entries in either list
            // are raised once for each occurrence.
            base.LevelUp(pAttributes, pSkills);
            foreach (Attribute lAttribute in pAttributes)
                lAttribute.IncreaseValue(ATTRIBUTE_LEVEL_UP);
            foreach (Skill lSkill in pSkills)
                for (int i = 0; i < SKILL_EXPERTISE_LEVEL_UP; i++)
                    lSkill.Exp = SkillExpertise.GetNextExpertise(lSkill.Exp);
        }

        /// <summary>
        /// Resistance is subtracted from incoming damage before it touches hp. For example, 12
        /// damage against Resistance 5 removes 7. Only a positive remainder is applied and returned;
        /// a hit fully absorbed returns 0.
        /// </summary>
        public override int TakeDamage(int pValue)
        {
            int subValue = pValue - Resistance.Value;
            // A remainder of exactly 0 also skips BaseTakeDamage, so a hit that only matches
            // Resistance changes nothing.
            if (subValue > 0)
                BaseTakeDamage(subValue);
            return subValue.NotNegative();
        }

        /// <summary>
        /// Adds pValue as given, so callers lower morale by passing a negative amount. A positive
        /// amount raises it with no cap. For example, Moral 2 with -2 becomes 0 and raises
        /// OnZeroMoral; with -3 it becomes -1 and raises OnNegativeMoral.
        /// </summary>
        public void DecreaseMoral(int pValue)
        {
            this.Moral += pValue;
            // These checks run on every call, so morale that is already negative raises
            // OnNegativeMoral again on each later decrease.
            if (Moral == 0)
            {
                OnZeroMoral?.Invoke();
            }
            else if (Moral < 0)
            {
                OnNegativeMoral?.Invoke();
            }
        }

        /// <summary>
        /// Caps at the maximum: Moral 7 with a max of 9 plus 5 gives 12, which is at least 9, so
        /// Moral becomes 9. A negative pValue lowers morale here without raising either event.
        /// </summary>
        public void IncreaseMoral(int pValue)
        {
            if (pValue + Moral >= _moralMax)
            {
                this.Moral = MoralMax;
                return;
            }
            this.Moral += pValue;
        }

        #region Tests

        /// <summary>
        /// Maps a test's TargetValue to a flat bonus: below 10 gives 5, 10 to 19 gives 10, 20 to 39
        /// gives 15, 40 to 59 gives 20, 60 to 69 gives 25, and 70 or more gives 30. A target of 45
        /// gives 20. The assisted tests call this on each helper's profile with a test built from
        /// that helper's matching stat.
        /// </summary>
        public int AssistBonus(BaseTest pTest)
        {
            if (pTest.TargetValue < 10)
            {
                return 5;
            }
            else if (pTest.TargetValue >= 10 && pTest.TargetValue < 20)
            {
                return 10;
            }
            else if (pTest.TargetValue >= 20 && pTest.TargetValue < 40)
            {
                return 15;
            }
            else if (pTest.TargetValue >= 40 && pTest.TargetValue < 60)
            {
                return 20;
            }
            else if (pTest.TargetValue >= 60 && pTest.TargetValue < 70)
            {
                return 25;
            }
            else
            {
                return 30;
            }
        }

        #region Attribute

        /// <summary>
        /// The profile's _diceTests is passed only when pResolve is true; otherwise null is passed.
        /// pModifiers may be null, and the assisted overloads below delegate here.
        /// </summary>
        public AttributeTest IntelligenceTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new AttributeTest(Intelligence, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        public AttributeTest CharismaTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new AttributeTest(Charisma, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        public AttributeTest MindTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new AttributeTest(Mind, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        #region Assit

        /// <summary>
        /// The caller's pModifiers list is modified in place: one assist modifier per helper is
        /// appended to it. pAssists must not be null, and an empty array adds nothing. Each
        /// helper's AssistBonus is scored on a two-argument AttributeTest of the helper's own
        /// Strength, which carries no modifiers or dice.
        /// </summary>
        public AttributeTest StrengthTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                // The bonus depends on the helper's TargetValue for the same difficulty, not on
                // this character's value.
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new AttributeTest(pAssists[i].Profile.Strength, pDifficulty))));
            }

            // Strength, Endurance, Dexterity and Agility have no modifier-only overload here, so
            // their assisted versions construct the test directly.
            return new AttributeTest(Strength, pDifficulty, pModifiers.ToArray(), pResolve ? _diceTests : null);
        }

        /// <summary>
        /// Same assist pattern as StrengthTest, scored on each helper's Endurance.
        /// </summary>
        public AttributeTest EnduranceTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new AttributeTest(pAssists[i].Profile.Endurance, pDifficulty))));
            }

            return new AttributeTest(Endurance, pDifficulty, pModifiers.ToArray(), pResolve ? _diceTests : null);
        }

        /// <summary>
        /// Same assist pattern as StrengthTest, scored on each helper's Dexterity.
        /// </summary>
        public AttributeTest DexterityTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new AttributeTest(pAssists[i].Profile.Dexterity, pDifficulty))));
            }

            return new AttributeTest(Dexterity, pDifficulty, pModifiers.ToArray(), pResolve ? _diceTests : null);
        }

        /// <summary>
        /// Same assist pattern as StrengthTest, scored on each helper's Agility.
        /// </summary>
        public AttributeTest AgilityTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new AttributeTest(pAssists[i].Profile.Agility, pDifficulty))));
            }

            return new AttributeTest(Agility, pDifficulty, pModifiers.ToArray(), pResolve ? _diceTests : null);
        }

        /// <summary>
        /// Same assist pattern, scored on each helper's Intelligence. The finished list is then
        /// handed to the modifier-array overload.
        /// </summary>
        public AttributeTest IntelligenceTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new AttributeTest(pAssists[i].Profile.Intelligence, pDifficulty))));
            }

            // Passing the list as an array selects the overload without assists, which applies the
            // same pResolve handling.
            return IntelligenceTest(pDifficulty, pResolve, pModifiers.ToArray());
        }

        /// <summary>
        /// Same assist pattern, scored on each helper's Charisma, then delegated to the array
        /// overload.
        /// </summary>
        public AttributeTest CharismaTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new AttributeTest(pAssists[i].Profile.Charisma, pDifficulty))));
            }

            return CharismaTest(pDifficulty, pResolve, pModifiers.ToArray());
        }

        /// <summary>
        /// Same assist pattern, scored on each helper's Mind, then delegated to the array overload.
        /// </summary>
        public AttributeTest MindTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new AttributeTest(pAssists[i].Profile.Mind, pDifficulty))));
            }

            return MindTest(pDifficulty, pResolve, pModifiers.ToArray());
        }

        #endregion

        #endregion

        #region Skills

        /// <summary>
        /// Skill tests that take only modifiers follow the same pResolve rule as the attribute
        /// tests. Ten skills have this form. Melee, Shooting, Commandment and Stealth are reached
        /// only through their assisted overloads.
        /// </summary>
        public SkillTest PersuasionTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new SkillTest(Persuasion, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        public SkillTest MetabolismTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new SkillTest(Metabolism, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        public SkillTest IntimidationTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new SkillTest(Intimidation, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        public SkillTest ConjurationTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new SkillTest(Conjuration, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        public SkillTest ManipulationTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new SkillTest(Manipulation, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        public SkillTest OccultismTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new SkillTest(Occultism, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        public SkillTest InvestigationTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new SkillTest(Investigation, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        public SkillTest AcrobaticsTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new SkillTest(Acrobatics, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        public SkillTest MentalResilienceTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new SkillTest(MentalResilience, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        public SkillTest PerceptionTest(BaseTest.Difficulty pDifficulty, bool pResolve, BaseTest.TestModifier[] pModifiers = null)
        {
            return new SkillTest(Perception, pDifficulty, pModifiers, pResolve ? _diceTests : null);
        }

        #region Assit

        /// <summary>
        /// The caller's list is appended to in place, one modifier per helper. Each bonus is scored
        /// on a two-argument SkillTest of the helper's own Melee skill, and pAssists must not be
        /// null.
        /// </summary>
        public SkillTest MeleeTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new SkillTest(pAssists[i].Profile.Melee, pDifficulty))));
            }

            return new SkillTest(Melee, pDifficulty, pModifiers.ToArray(), pResolve ? _diceTests : null);
        }

        /// <summary>
        /// Same assist pattern as MeleeTest, scored on each helper's Shooting and built directly.
        /// </summary>
        public SkillTest ShootingTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new SkillTest(pAssists[i].Profile.Shooting, pDifficulty))));
            }

            return new SkillTest(Shooting, pDifficulty, pModifiers.ToArray(), pResolve ? _diceTests : null);
        }

        /// <summary>
        /// Same assist pattern, scored on each helper's Persuasion, then handed to the
        /// modifier-array overload above.
        /// </summary>
        public SkillTest PersuasionTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new SkillTest(pAssists[i].Profile.Persuasion, pDifficulty))));
            }

            return PersuasionTest(pDifficulty, pResolve, pModifiers.ToArray());
        }

        public SkillTest MetabolismTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new SkillTest(pAssists[i].Profile.Metabolism, pDifficulty))));
            }

            return MetabolismTest(pDifficulty, pResolve, pModifiers.ToArray());
        }

        public SkillTest IntimidationTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new SkillTest(pAssists[i].Profile.Intimidation, pDifficulty))));
            }

            return IntimidationTest(pDifficulty, pResolve, pModifiers.ToArray());
        }

        /// <summary>
        /// Same assist pattern, scored on each helper's Commandment and built directly, since no
        /// modifier-only overload exists for it.
        /// </summary>
        public SkillTest CommandmentTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new SkillTest(pAssists[i].Profile.Commandment, pDifficulty))));
            }

            return new SkillTest(Commandment, pDifficulty, pModifiers.ToArray(), pResolve ? _diceTests : null);
        }

        public SkillTest ConjurationTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new SkillTest(pAssists[i].Profile.Conjuration, pDifficulty))));
            }

            return ConjurationTest(pDifficulty, pResolve, pModifiers.ToArray());
        }

        public SkillTest ManipulationTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new SkillTest(pAssists[i].Profile.Manipulation, pDifficulty))));
            }

            return ManipulationTest(pDifficulty, pResolve, pModifiers.ToArray());
        }

        public SkillTest OccultismTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new SkillTest(pAssists[i].Profile.Occultism, pDifficulty))));
            }

            return OccultismTest(pDifficulty, pResolve, pModifiers.ToArray());
        }

        public SkillTest InvestigationTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new SkillTest(pAssists[i].Profile.Investigation, pDifficulty))));
            }

            return InvestigationTest(pDifficulty, pResolve, pModifiers.ToArray());
        }

        public SkillTest AcrobaticsTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new SkillTest(pAssists[i].Profile.Acrobatics, pDifficulty))));
            }

            return AcrobaticsTest(pDifficulty, pResolve, pModifiers.ToArray());
        }

        public SkillTest PerceptionTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new SkillTest(pAssists[i].Profile.Perception, pDifficulty))));
            }

            return PerceptionTest(pDifficulty, pResolve, pModifiers.ToArray());
        }

        public SkillTest MentalResilienceTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new SkillTest(pAssists[i].Profile.MentalResilience, pDifficulty))));
            }

            return MentalResilienceTest(pDifficulty, pResolve, pModifiers.ToArray());
        }

        /// <summary>
        /// Same assist pattern, scored on each helper's Stealth and built directly.
        /// </summary>
        public SkillTest StealthTest(BaseTest.Difficulty pDifficulty, bool pResolve, OWHCharacter[] pAssists, List<BaseTest.TestModifier> pModifiers = null)
        {
            if (pModifiers == null)
            {
                pModifiers = new List<BaseTest.TestModifier>();
            }

            for (int i = 0; i < pAssists.Length; i++)
            {
                pModifiers.Add(new BaseTest.TestModifier(ASSIT_MODIFIER_NAME + "_" + pAssists[i].Name, pAssists[i].Profile.AssistBonus(new SkillTest(pAssists[i].Profile.Stealth, pDifficulty))));
            }

            return new SkillTest(Stealth, pDifficulty, pModifiers.ToArray(), pResolve ? _diceTests : null);
        }

        #endregion

        #endregion

        #endregion
        #region IRPGItems

        /// <summary>
        /// Private nested armour, so it can only be created inside this class; CreateDefault uses
        /// it as the starting kit. It gives 1 armour point, covers both arms and the torso, is worn
        /// on the torso and weighs 1.
        /// </summary>
        class Chemise : IRPGArmor
        {
            public int ArmorPoint => 1;

            public BodyPart CoveredBodyParts => BodyPart.LeftArm | BodyPart.RightArm | BodyPart.Torso;

            public BodyPart EquipableBodyPart => BodyPart.Torso;

            public int Weight => 1;
        }

        #endregion
    }
}

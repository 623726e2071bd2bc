/*
 * Binds the game's attributes and skills to the shared RPG base classes. The two test classes only
 * forward an attribute or skill, a difficulty, and optional modifiers and dice to their RPG bases.
 * SecondaryAttribute derives its value from an attribute. Skill draws its icon and localized texts
 * from the global managers, using its enum name as the key.
 */
using System;
using UnityEngine;
using RPG = SELVILIN.RPG;

namespace SELVILIN.OWH
{
    public class AttributeTest : RPG.BaseAttributeTest<Attribute>
    {
        public AttributeTest(Attribute pAttribute, RPG.BaseTest.Difficulty pDifficulty, RPG.BaseTest.TestModifier[] pModifiers = null, RPG.BaseDice pDice = null) : base(pAttribute, pDifficulty, pModifiers, pDice)
        {
        }
    }

    public class SecondaryAttribute : RPG.BaseSecondaryAttribute<Attribute>
    {
        /// <summary>
        /// Uses integer division of the attribute's actual value: 47 gives 4, and 9 gives 0.
        /// </summary>
        public override int Value { get { return _attribute.ActualValue / 10; } }

        protected string _name;

        public SecondaryAttribute(string pName, Attribute pAttribute) : base(pAttribute)
        {
            _name = pName;
        }
    }

    public class Skill : RPG.SkillExpertise
    {
        public enum SkillType
        {
            Melee,
            Shooting,
            Persuasion,
            Metabolism,
            Intimidation,
            Commandment,
            Conjuration,
            Manipulation,
            Occultism,
            Investigation,
            Perception,
            Acrobatics,
            MentalResilience,
            Stealth
        }

        /// <summary>
        /// Needs StaticReferenceManager.Instance to be set, which happens in that manager's Awake.
        /// </summary>
        public override Sprite Icon => StaticReferenceManager.Instance.GetIcon(_type);

        public override string KeyName => _type.ToString();

        /// <summary>
        /// The enum name, such as "Melee", is used as the localization key.
        /// </summary>
        public override string LocalizedName => Localization.LocalizationManager.Instance.RPG(KeyName);

        /// <summary>
        /// The tooltip text: the entry KeyName + "_Tltp", e.g. "Melee_Tltp".
        /// </summary>
        public override string LocalizedDescription => Localization.LocalizationManager.Instance.RPG(KeyName + "_Tltp");

        private readonly SkillType _type;

        public Skill(SkillType pType, RPG.BaseAttribute pAttribute, Expertise pExertise) : base(pAttribute, pExertise) { _type = pType; }
        /// <summary>
        /// Takes both the skill type and the expertise from the data record.
        /// </summary>
        public Skill(SkillData pData, RPG.BaseAttribute pAttribute) : base(pAttribute, pData.Expertise) { _type = pData.Type; }
        public override string ToString()
        {
            return $"{LocalizedName} {base.ToString()}";
        }
    }

    public class SkillTest : RPG.BaseSkillTest<Skill>
    {
        public SkillTest(Skill pSkill, RPG.BaseTest.Difficulty pDifficulty, RPG.BaseTest.TestModifier[] pModifiers = null, RPG.BaseDice pDice = null) : base(pSkill, pDifficulty, pModifiers, pDice) {}
    }
}

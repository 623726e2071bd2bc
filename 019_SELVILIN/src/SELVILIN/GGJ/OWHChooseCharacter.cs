/*
 * Serializable choose-character entry for OWH profiles that also serves as an IOWHCharacterInfo.
 */
using SELVILIN.OWH;
using SELVILIN.RPG;
using System;
using Attribute = SELVILIN.OWH.Attribute;

namespace SELVILIN.GGJ
{
    [Serializable]public class OWHChooseCharacter : RPGChooseCharacter<Profile, CharacterProfileData, Attribute, AttributeData, Attribute.AttributeType, Skill, SkillData, Skill.SkillType, SecondaryAttribute>, IOWHCharacterInfo
    {
        /// <summary>
        /// Each read builds a new Profile from ProfileData with 0, so changes to one instance are
        /// not kept between reads.
        /// </summary>
        public override Profile Profile => new Profile(ProfileData, 0);
    }
}

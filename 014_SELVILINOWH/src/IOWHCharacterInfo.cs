using SELVILIN.RPG;

namespace SELVILIN.OWH
{
    /// <summary>
    /// What the OWH character sheet reads of a character: its Profile, Face and Name.
    /// </summary>
    public interface IOWHCharacterInfo : IRPGCharacterInfo<Profile, Attribute, Skill, SecondaryAttribute>
    {
    }
}

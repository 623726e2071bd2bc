using UnityEngine;

namespace SELVILIN.RPG
{
    /// <summary>
    /// Interface that define an armor item.
    /// </summary>
    public interface IRPGArmor : IRPGEquipement
    {
        int ArmorPoint { get; }
        /// <summary>
        /// A single value holding the covered body parts.
        /// </summary>
        Rules.BodyPart CoveredBodyParts { get; }
    }
}

/*
 * Extends the character info contract with a face sprite and a profile whose exact class is fixed
 * by P.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace SELVILIN.RPG
{
	public interface IRPGCharacterInfo<P, A, S, SA> : ICharacterInfo 
        where P : BaseCharacterProfile<A, S, SA>
        where A : BaseAttribute
        where S : BaseSkill
        where SA : BaseSecondaryAttribute<A>
    {
        P Profile { get; }
        Sprite Face { get; }
    }
}

/*
 * Serializable base for a selectable character. It exposes the profile data asset and portrait
 * sprite set in the inspector and leaves the runtime profile to subclasses, which makes it an info
 * object that RPGCharacterInfoFrame can display.
 */
using System;
using UnityEngine;

#nullable enable

namespace SELVILIN.RPG
{
	[Serializable]
	public abstract class RPGChooseCharacter<P, PD, A, AD, AT, S, SD, ST, SA> : BaseCharacterChoose, IRPGCharacterInfo<P, A, S, SA> 
	where P : BaseCharacterProfile<A, S, SA>
	where PD : BaseFighterProfileData<A, S, AD, SD, AT, ST> 
	where A : BaseAttribute
	where AD : BaseAttributeData<AT>
	where AT : Enum
	where S : BaseSkill
	where SD : BaseSkillData<ST>
	where ST : Enum
	where SA : BaseSecondaryAttribute<A>
	{
		#region Fields

		/// <summary>
		/// Abstract, so each subclass decides how the profile is built or held.
		/// </summary>
		public abstract P Profile { get; }

		#endregion

		#region Properties
		
		/// <summary>
		/// Visual Asset for Fighters
		/// </summary>
		[field: SerializeField]
		public PD ProfileData { get; protected set; }
		/// <summary>
		/// Visual Asset for choosing Fighter
		/// </summary>
		[field: SerializeField]
		public UnityEngine.Sprite Face { get; protected set; }
		
		#endregion
	}
}

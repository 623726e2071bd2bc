/*
 * Adds no members of its own. It binds the generic chooser to RPG types: T must be an
 * RPGChooseCharacter that also implements I, and U must be an RPGCharacterInfoFrame that displays
 * I.
 */
namespace SELVILIN.RPG
{
	public abstract class RPGChooseYourCharacter<P, PD, A, AD, AT, S, SD, ST, SA, T, I, U> : ChooseYourCharacter<T, I, U>
	where P : BaseCharacterProfile<A, S, SA>
	where PD : BaseFighterProfileData<A, S, AD, SD, AT, ST> 
	where A : BaseAttribute
	where AD : BaseAttributeData<AT>
	where AT : System.Enum
	where S : BaseSkill
	where SD : BaseSkillData<ST>
	where ST : System.Enum
	where SA : BaseSecondaryAttribute<A>
	where T : RPGChooseCharacter<P, PD, A, AD, AT, S, SD, ST, SA>, I
	where I : IRPGCharacterInfo<P, A, S, SA>
	where U : RPGCharacterInfoFrame<P, A, S, SA, I>
	{
	}
}

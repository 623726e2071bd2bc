/*
 * Exposes a named story character enum value, which may be marked constant, as a graph property
 * that reports the Character value type.
 */
using SELVILIN.Story;
using System;

namespace SELVILIN.Graph
{
    [Serializable]
    public class ExposedCharacter : ExposedEnum<StoryCharacter.CharacterEnum>
    {
        public override IValuable.ValuableType ValueType => IValuable.ValuableType.Character;
        public ExposedCharacter(string pName, StoryCharacter.CharacterEnum pValue, bool pConstant) : base(pName, pValue, pConstant)
        {
        }
    }
}

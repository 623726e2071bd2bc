/*
 * Exposed property holding any enum value, reported as the Enum type. Its ink text comes entirely
 * from the InkEnumFlagsFormatedValue extension, so flag combinations are formatted there.
 */
using SELVILIN.RPG;
using SELVILIN.Extensions;
using System;

namespace SELVILIN.Graph
{
    [Serializable]
    public class ExposedEnum<T> : ExposedProperty<T> where T : System.Enum
    {
        public override SELVILIN.Graph.IValuable.ValuableType ValueType => SELVILIN.Graph.IValuable.ValuableType.Enum;
        public override string InkFormatedValue => Value.InkEnumFlagsFormatedValue();

        public ExposedEnum(string pName, T pValue, bool pConstant) : base(pName, pValue, pConstant)
        {
        }
    }
}

/*
 * Exposed boolean property whose ink text is lowered, so C#'s True prints as true.
 */
using System;

namespace SELVILIN.Graph
{
    [Serializable]
    public class ExposedBoolean : ExposedProperty<bool>
    {
        public override IValuable.ValuableType ValueType => IValuable.ValuableType.Bool;
        public override string InkFormatedValue => Value.ToString().ToLower();

        public ExposedBoolean(string pName, bool pValue, bool pConstant) : base(pName, pValue, pConstant)
        {
        }
    }
}

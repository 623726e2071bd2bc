/*
 * Exposed integer property that keeps the base ink and display text, which is the value's plain
 * ToString.
 */
using System;

namespace SELVILIN.Graph
{
    [Serializable]
    public class ExposedInteger : ExposedProperty<int>
    {
        public override IValuable.ValuableType ValueType => IValuable.ValuableType.Int;

        public ExposedInteger(string pName, int pValue, bool pConstant) : base(pName, pValue, pConstant)
        {
        }
    }
}

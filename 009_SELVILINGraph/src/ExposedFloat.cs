/*
 * Exposed float property reported as the Float type for ink.
 */
using System;

namespace SELVILIN.Graph
{
    [Serializable]
    public class ExposedFloat : ExposedProperty<float>
    {
        public override SELVILIN.Graph.IValuable.ValuableType ValueType => SELVILIN.Graph.IValuable.ValuableType.Float;

        /// <summary>
        /// ToString follows the current culture, so a decimal comma such as 1,5 is rewritten to 1.5
        /// for ink.
        /// </summary>
        public override string InkFormatedValue => Value.ToString().Replace(',','.');
        public ExposedFloat(string pName, float pValue, bool pConstant) : base(pName, pValue, pConstant)
        {
        }
    }
}

/*
 * Exposed string property whose ink text wraps the value in double quotes, so hello prints as
 * "hello".
 */
using System;

namespace SELVILIN.Graph
{
    [Serializable]
    public class ExposedString : ExposedProperty<string>
    {
        public override SELVILIN.Graph.IValuable.ValuableType ValueType => SELVILIN.Graph.IValuable.ValuableType.String;
        public override string InkFormatedValue => "\"" + Value + "\"";

        public ExposedString(string pName, string pValue, bool pConstant) : base(pName, pValue, pConstant)
        {
        }
    }
}

/*
 * Pairs a TypedParameter with a string value. Name, type, printing and their change callbacks are
 * forwarded to the wrapped parameter, and only the value and its own callback are kept here.
 * Because the forwarding goes by reference, callbacks set on this object are actually stored on
 * the wrapped TypedParameter.
 */
using SELVILIN.Extensions;
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    /// <summary>
    /// A typed parameter with a string value
    /// </summary>
    [Serializable]
    public class ValuableParameterRuntime : IParameter, IStringValuable
    {
        [field: SerializeField]
        public TypedParameter Parameter { get; private set; }

        [SerializeField]
        private string _value;

        // Used to notify the graph element of the parameter value
        public Action<string> OnStringValueChanged { get; set; }

        public string StringValue
        { 
            get
            {
                return _value;
            } 
            // Unlike the name and type callbacks, this one receives the new value, not the old
            // one.
            set
            {
                if (OnStringValueChanged != null)
                {
                    var oldvalue = _value;
                    _value = value;
                    OnStringValueChanged.Invoke(value);
                }
                else
                {
                    _value = value;
                }
            } 
        }

        public IValuable.ValuableType ValueType 
        {
            get => Parameter.ValueType;
            set 
            {
                Parameter.ValueType = value;
            }
        }

        public string PrintedValue => Parameter.PrintedValue;

        public string Name 
        {
            get => Parameter.Name;
            set => Parameter.Name = value;
        }

        public Action<string> OnNameChanged 
        {
            get => Parameter.OnNameChanged;
            set => Parameter.OnNameChanged = value;
        }

        public Action<IValuable.ValuableType> OnValuableTypeChanged 
        { 
            get => Parameter.OnValuableTypeChanged;
            set =>Parameter.OnValuableTypeChanged = value;
        }

        public ValuableParameterRuntime(string pParameterName, IValuable.ValuableType pValueType, string pStringValue = null)
        {
            Parameter = new TypedParameter(pParameterName,pValueType);
            _value = pStringValue;
        }

        /// <summary>
        /// Shares pParameter itself, so later renames or type changes show through every holder of
        /// it.
        /// </summary>
        public ValuableParameterRuntime(TypedParameter pParameter, string pStringValue = null)
        {
            Parameter = pParameter;
            _value = pStringValue;
        }
        /// <summary>
        /// Builds a fresh TypedParameter copy, so the copy's name and type change independently and
        /// its name and type callbacks start empty. The string value is copied across, but its
        /// change callback is not.
        /// </summary>
        public ValuableParameterRuntime(ValuableParameterRuntime pParameter)
        {
            Parameter = new TypedParameter(pParameter.Parameter);
            _value = pParameter.StringValue;
        }

        /// <summary>
        /// Returns default here because the wrapped TypedParameter stores no value; read the string
        /// form through StringValue.
        /// </summary>
        public virtual T GetValue<T>()
        {
            return Parameter.GetValue<T>();
        }

        public override string ToString()
        {
            return $"{Parameter} Value {_value}";
        }

    }
}

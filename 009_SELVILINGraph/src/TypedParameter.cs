/*
 * Stores a parameter's name and value type and reports changes to listeners. Setting Name or
 * ValueType keeps the old value, stores the new one, then passes the old value to the callback, so
 * a listener that reads the property sees the new value. The parameter prints as its name, with a
 * divert prefix for groups, and equality depends on name alone.
 */
using System;
using UnityEngine;
namespace SELVILIN.Graph
{
    /// <summary>
    /// A serializable parameter, with its name and value type.
    /// </summary>
    [Serializable]
    public class TypedParameter : IParameter
    {
        [SerializeField] 
        private string _name;
        [SerializeField]
        private IValuable.ValuableType _valueType;

        // Used to update the graph elements, when the parameters change 
        public Action<string> OnNameChanged { get; set; }
        public Action<IValuable.ValuableType> OnValuableTypeChanged { get; set; }
        public string Name 
        {
            get => _name; 
            // With no listener the value is simply replaced; with one, the old name is handed over
            // only after the field is updated.
            set
            {
                if (OnNameChanged != null)
                {
                    string oldvalue = _name;
                    _name = value;
                    OnNameChanged.Invoke(oldvalue);
                }
                else
                {
                    _name = value;  
                }
            } 
        }
        public IValuable.ValuableType ValueType 
        {
            get => _valueType;
            set
            {
                if (OnValuableTypeChanged != null)
                {
                    IValuable.ValuableType oldvalue = _valueType;
                    _valueType = value;
                    OnValuableTypeChanged?.Invoke(oldvalue);
                } else
                {
                    _valueType = value;
                }
            }
        }

        /// <summary>
        /// Return the name of the parameter, prefixed with a divert when it is a group
        /// </summary>
        public string PrintedValue => ValueType == IValuable.ValuableType.Group ? "->" + Name : Name;

        public TypedParameter(string pParameterName, IValuable.ValuableType pValueType = IValuable.ValuableType.None)
        {
            _name = pParameterName;
            _valueType = pValueType;
        }

        /// <summary>
        /// Copies the name and type but not the change callbacks, so the copy starts with no
        /// listeners.
        /// </summary>
        public TypedParameter(TypedParameter pParameter)
        {
            _name = pParameter.Name;
            _valueType = pParameter.ValueType;
        }

        /// <summary>
        /// Text starting with -&gt; becomes a Group named without the arrow, and anything else is
        /// kept whole with the Unknown type. Example: -&gt;Intro gives Group Intro, while x gives
        /// Unknown x.
        /// </summary>
        public static TypedParameter CreateFromInkParameter(string pInkParameter)
        {
            if (!pInkParameter.StartsWith("->"))
            {
                return new TypedParameter(pInkParameter, IValuable.ValuableType.Unknown);
            }
            string name = pInkParameter;
            return new TypedParameter(name[2..], IValuable.ValuableType.Group);
        }

        public T GetValue<T>()
        {
            // You cant get the value from a TypedParameter, this functions is solely here for the purpose of inheritance.
            return default;
        }

        /// <summary>
        /// Example: a parameter named x of type Int prints as x: Int.
        /// </summary>
        public override string ToString()
        {
            return $"{_name}: {ValueType}";
        }

        /// <summary>
        /// Any object that is not a TypedParameter, including null, is unequal; otherwise the typed
        /// overload decides.
        /// </summary>
        public override bool Equals(object pObj)
        {
            if (pObj is not TypedParameter || (this is null && pObj is not null)) {
                return false;
            }
            return Equals((TypedParameter)pObj);
        }

        /// <summary>
        /// Only names are compared, so x of type Int equals x of type Bool.
        /// </summary>
        public bool Equals(TypedParameter pOther)
        {
            if (this is null && pOther is not null)
            {
                return false;
            }
            if (this is null && pOther is null || pOther.Name == _name)
            {
                return true;
            }
            return false;
        }
    }
}

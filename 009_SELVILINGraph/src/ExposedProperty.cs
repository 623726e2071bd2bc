using System;
using UnityEngine;
namespace SELVILIN.Graph
{
    /// <summary>
    /// Exposed property data, Properties are used as parameters in Ink Functions
    /// </summary>
    /// <typeparam name="T"> A serializable type </typeparam>
    /// See SELVILIN.Graph.ExposedString | ExposedBoolean | ExposedObject | ExposedEnum
    [Serializable]
    public abstract class ExposedProperty<T> : BaseExposedProperty
    {
        [SerializeField]
        private string _name;

        /// <summary>
        /// A second serialized name field, read only when _name is empty.
        /// </summary>
        [SerializeField]
        private string Name;

        // The value of the property
        public T Value;

        /// <summary>
        /// Throws when Value is null.
        /// </summary>
        public override string InkFormatedValue => Value.ToString();
        public override string StringValue => Value.ToString();
        public override string NamePropertyToRenameAfterSave 
        {
            get
            {
                return string.IsNullOrEmpty(_name) ? Name : _name;
            }
            set
            {
                _name = value; 
            }
        }

        public ExposedProperty(string pName, T pValue, bool pConstant) : base(pName,pConstant)
        {
            Value = pValue;
        }
        /// <summary>
        /// The requested type must equal T or be exactly System.Enum, otherwise it throws; the
        /// value is boxed and then cast.
        /// </summary>
        public override Q GetValue<Q>()
        {
            Type GenericType = typeof(Q);
            if ( GenericType != typeof(T) && GenericType != typeof(Enum) ){
                throw new InvalidOperationException($"{GenericType} is not the Value Type {ValueType} ! Expected {typeof(T)}");
            }
            return (Q)(object)Value;
        }
    }
}

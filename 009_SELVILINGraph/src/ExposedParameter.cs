/*
 * Exposes ink function parameters as graph properties by forwarding value type, ink text, display
 * text and name to a wrapped IParameter. The typed variant carries only a name and type, so it
 * yields no value. The valuable variant also exposes the parameter's string value through
 * IStringValuable and delegates GetValue to it. Renaming through NamePropertyToRenameAfterSave
 * renames the wrapped parameter, which runs its name-change callback when one is set.
 */
using System;

namespace SELVILIN.Graph
{
    /// <summary>
    /// Exposed properties of ink functions
    /// </summary>
    /// <typeparam name="T"> A parameter, either typed or valuable </typeparam>
    [Serializable]
    public abstract class ExposedParameter<T> : BaseExposedProperty where T : IParameter
    {
        public T Parameter;

        public override IValuable.ValuableType ValueType => Parameter.ValueType;

        public override string InkFormatedValue => Parameter.PrintedValue ;

        public override string StringValue => Parameter.ToString();

        public override string NamePropertyToRenameAfterSave
        {
            get => (Parameter).Name;
            set => (Parameter).Name = value;
        }

        /// <summary>
        /// Parameters are never constant, so false is passed to the base.
        /// </summary>
        public ExposedParameter(T pParameter) : base(false)
        {
            Parameter = pParameter;
        }
    }
    public class ExposedTypedParameter : ExposedParameter<TypedParameter>
    {
        public ExposedTypedParameter(TypedParameter pParameter) : base(pParameter)
        {
        }
        /// <summary>
        /// Always default, because a typed parameter has a name and type but no stored value.
        /// </summary>
        public override T GetValue<T>()
        {
            return default;
        }
    }

    public abstract class ExposedValuableParameter<T> : ExposedParameter<T>, IStringValuable where T : ValuableParameterRuntime
    {
        string IStringValuable.StringValue 
        {
            get => Parameter.StringValue;
            set => Parameter.StringValue = value;
        }

        public ExposedValuableParameter(T pParameter) : base(pParameter)
        {
        }

        public override V GetValue<V>()
        {
            return Parameter.GetValue<V>();
        }
    }

    public class ExposedValuableParameter : ExposedValuableParameter<ValuableParameterRuntime>
    {
        public ExposedValuableParameter(ValuableParameterRuntime pParameter) : base(pParameter)
        {
        }
    }


}

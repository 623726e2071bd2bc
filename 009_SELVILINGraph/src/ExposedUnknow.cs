/*
 * Provides a fallback exposed property for values whose type is not known: it reports the Unknown
 * type tag, returns the fixed text "Unknow" for both plain and Ink-formatted output, and yields
 * the default of whatever type is requested. Only its name varies, so its equality with other
 * properties rests on that name.
 */
using System;
using UnityEngine;
namespace SELVILIN.Graph {
    [Serializable]
    public class ExposedUnknow : BaseExposedProperty {
        // -----------------------------------------------------------------------//
        // Properties
        // -----------------------------------------------------------------------//
        private string _name;
        public override IValuable.ValuableType ValueType {
            get {
                return IValuable.ValuableType.Unknown;
            }
        }
        public override string StringValue {
            get {
                return "Unknow";
            }
        }
        public override string InkFormatedValue {
            get {
                return "Unknow";
            }
        }

        public override string NamePropertyToRenameAfterSave {
            get {
                return _name;
            }
            set {
                _name = value;
            }
        }

        // -----------------------------------------------------------------------//
        // Constructors
        // -----------------------------------------------------------------------//
        public ExposedUnknow(string pName, bool pConstant) : base(pName, pConstant) { }

        // -----------------------------------------------------------------------//
        // Public methods
        // -----------------------------------------------------------------------//
        public override T GetValue<T>() {
            // Gives null for reference types, 0 for numeric types and false for bool, whatever T
            // is asked for.
            return default(T);
        }
    }
}

/*
 * Defines the abstract base for named values exposed by the graph: subclasses supply the name
 * storage, type tag, plain and Ink-formatted text and typed value, while the base holds the
 * constant flag and implements equality. Two properties count as equal when their names match,
 * whatever their type, value or constant flag, and the == and != operators use that same name
 * comparison.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace SELVILIN.Graph {
    [Serializable]
    public abstract class BaseExposedProperty : IValuable, IEquatable<BaseExposedProperty> {
        // -----------------------------------------------------------------------//
        // Properties
        // -----------------------------------------------------------------------//
        public abstract string NamePropertyToRenameAfterSave {
            get;
            set;
        }
        /// <summary>
        /// Returns the name rather than the value, so printing a property shows its identifier.
        /// </summary>
        public string PrintedValue {
            get { return NamePropertyToRenameAfterSave; }
        }
        public abstract IValuable.ValuableType ValueType {
            get;
        }
        public abstract string StringValue {
            get;
        }
        public abstract string InkFormatedValue {
            get;
        }
        /// <summary>
        /// The field: target puts SerializeField on the auto-property's backing field so Unity can
        /// store the flag despite the protected setter.
        /// </summary>
        [field: SerializeField]
        public bool IsConstant { get; protected set; }

        // -----------------------------------------------------------------------//
        // Constructors
        // -----------------------------------------------------------------------//
        public BaseExposedProperty(string pName, bool pConstant) {
            NamePropertyToRenameAfterSave = pName;
            IsConstant = pConstant;
        }

        /// <summary>
        /// Leaves the name unset, so the subclass must assign NamePropertyToRenameAfterSave itself.
        /// </summary>
        public BaseExposedProperty(bool pConstant) {
            IsConstant = pConstant;
        }

        // -----------------------------------------------------------------------//
        // Public methods
        // -----------------------------------------------------------------------//
        public abstract T GetValue<T>();
        // -----------------------------------------------------------------------//
        // Operators
        // -----------------------------------------------------------------------//
        public override bool Equals(object pObj) {
            // A null or non-property argument gives false; any other argument goes to the typed
            // overload.
            if (pObj == null || !(pObj is BaseExposedProperty) && this != null) {
                return false;
            } else {
                return Equals((BaseExposedProperty)pObj);
            }
        }
        public bool Equals(BaseExposedProperty pOther) {
            if  (this == null && pOther != null) {
                return false;
            }
            // Equality is by name alone: two ExposedUnknow instances both named "hp", one constant
            // and one not, compare equal.
            if (this == null && pOther == null || !ReferenceEquals(pOther, null) && pOther.NamePropertyToRenameAfterSave == NamePropertyToRenameAfterSave) {
                return true;
            }
            return false;
        }
        public static bool operator ==(BaseExposedProperty left, BaseExposedProperty right) {
            // The default comparer calls the IEquatable overload on a non-null left operand and
            // treats two nulls as equal, so == compares names.
            return EqualityComparer<BaseExposedProperty>.Default.Equals(left, right);
        }

        public static bool operator !=(BaseExposedProperty left, BaseExposedProperty right) {
            return !(left == right);
        }
    }
}

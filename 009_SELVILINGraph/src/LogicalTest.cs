/*
 * Evaluates single condition tests and gives display text for the And/Or operators that chain
 * them. Ordering tests go through the IComparable or enum overloads, null tests through the object
 * overload, and true/false tests through the bool overload. Each overload returns false for any
 * operation outside its own set, so the caller has to pick the overload that matches the
 * operation. Has and Hasnt are handled by none of these overloads.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    public static class LogicalTest
    {
        public enum LogicalOperation
        {
            Equals,
            Different,
            GreaterOrEqual,
            Greater,
            SmallerOrEqual,
            Smaller,
            IsNull,
            IsNotNull,
            IsTrue,
            IsFalse,
            Has,
            Hasnt
        }

        public enum LogicalOperator
        {
            And,
            Or
        }

        /// <summary>
        /// Every value other than And, including an out-of-range cast, prints as "||".
        /// </summary>
        public static string OperatorPrintedValue(LogicalOperator pLogicalOperator)
        {
            switch (pLogicalOperator)
            {
                case LogicalOperator.And:
                    return "&&";
                default:
                    return "||";
            }
        }

        public static string OperatorValue(LogicalOperator pLogicalOperator)
        {
            switch (pLogicalOperator)
            {
                case LogicalOperator.And:
                    return "And";
                default:
                    return "Or";
            }
        }

        /// <summary>
        /// Only the sign of CompareTo matters. For example, (3, 5, Smaller) computes 3.CompareTo(5)
        /// = -1, which is less than 0, so it returns true. A null reference-type pVar1 throws on
        /// the CompareTo call.
        /// </summary>
        public static bool Resolve<T> (T pVar1, T pVar2, LogicalOperation pOperation)
            where T : IComparable<T>
        {
            switch (pOperation)
            {
                case LogicalOperation.Equals:
                    return pVar1.CompareTo(pVar2) == 0 ;
                case LogicalOperation.Different:
                    return pVar1.CompareTo(pVar2) != 0;
                case LogicalOperation.GreaterOrEqual:
                    return pVar1.CompareTo(pVar2) >= 0;
                case LogicalOperation.Greater:
                    return pVar1.CompareTo(pVar2) > 0;
                case LogicalOperation.SmallerOrEqual:
                    return pVar1.CompareTo(pVar2) <= 0;
                case LogicalOperation.Smaller:
                    return pVar1.CompareTo(pVar2) < 0;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Enum.CompareTo orders by the underlying numeric value, so Greater (3) is greater than
        /// GreaterOrEqual (2). When T is System.Enum itself, the two arguments can be of different
        /// enum types, and CompareTo then throws ArgumentException.
        /// </summary>
        public static bool ResolveEnum<T>(T pVar1, T pVar2, LogicalOperation pOperation)
            where T : Enum
        {
            switch (pOperation)
            {
                case LogicalOperation.Equals:
                    return pVar1.CompareTo(pVar2) == 0;
                case LogicalOperation.Different:
                    return pVar1.CompareTo(pVar2) != 0;
                case LogicalOperation.GreaterOrEqual:
                    return pVar1.CompareTo(pVar2) >= 0;
                case LogicalOperation.Greater:
                    return pVar1.CompareTo(pVar2) > 0;
                case LogicalOperation.SmallerOrEqual:
                    return pVar1.CompareTo(pVar2) <= 0;
                case LogicalOperation.Smaller:
                    return pVar1.CompareTo(pVar2) < 0;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Because the parameter is typed object, this is a plain reference check. It does not use
        /// Unity's overloaded null check for destroyed objects.
        /// </summary>
        public static bool Resolve(object pObject, LogicalOperation pOperation)
        {
            switch (pOperation)
            {
                case LogicalOperation.IsNull:
                    return pObject == null;
                case LogicalOperation.IsNotNull:
                    return pObject != null;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Handles only IsTrue and IsFalse.
        /// </summary>
        public static bool Resolve(bool pBoolValue, LogicalOperation pOperation)
        {
            switch (pOperation)
            {
                case LogicalOperation.IsTrue:
                    return pBoolValue == true;
                case LogicalOperation.IsFalse:
                    return pBoolValue == false;
                default:
                    return false;
            }
        }
    }
}

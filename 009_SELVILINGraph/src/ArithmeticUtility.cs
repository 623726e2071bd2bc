/*
 * Holds helpers for arithmetic on graph values. They sort value types into numeric and arithmetic
 * groups, give each operator a symbol and a word name, and apply an operator to two operands at
 * run time. Resolve binds the operator through dynamic dispatch, so any operand pair with a
 * matching operator works, and the result is converted back to the first operand's type.
 */
using System;
using UnityEngine;

namespace SELVILIN.Graph
{
    public static class ArithmeticUtility
    {
        public enum Operator
        {
            None,
            Addition,
            Subtraction,
            Multiplication,
            Division,
            Modulus,
        }

        /// <summary>
        /// Numeric means Int and Float, plus the Numeric grouping value itself.
        /// </summary>
        public static bool IsNumeric(IValuable.ValuableType pValuableType)
        {
            return pValuableType == IValuable.ValuableType.Int
                    || pValuableType == IValuable.ValuableType.Float
                    || pValuableType == IValuable.ValuableType.Numeric;
        }

        /// <summary>
        /// Arithmetic widens the numeric set with Enum, Character and Emotion.
        /// </summary>
        public static bool IsArithmetic(IValuable.ValuableType pValuableType)
        {
            return IsNumeric(pValuableType)
                    || pValuableType == IValuable.ValuableType.Enum
                    || pValuableType == IValuable.ValuableType.Character
                    || pValuableType == IValuable.ValuableType.Emotion;
        }

        /// <summary>
        /// Returns null for None or any value outside the switch, so callers must handle a missing
        /// symbol.
        /// </summary>
        public static string OperatorPrintedValue(Operator pOperator)
        {
            switch (pOperator)
            {
                case Operator.Addition:
                    return "+";
                case Operator.Subtraction:
                    return "-";
                case Operator.Multiplication:
                    return "*";
                case Operator.Division:
                    return "/";
                case Operator.Modulus:
                    return "%";
                default:
                    return null;
            }
        }

        public static string OperatorValue(Operator pOperator)
        {
            switch (pOperator)
            {
                case Operator.Addition:
                    return "Plus";
                case Operator.Subtraction:
                    return "Minus";
                case Operator.Multiplication:
                    return "Times";
                case Operator.Division:
                    return "DividedBy";
                case Operator.Modulus:
                    return "Modulo";
                default:
                    return null;
            }
        }

        /// <summary>
        /// The operator is chosen at run time from the operands' actual types. For example, (7, 2,
        /// Division) gives 3 through integer division, while (7f, 2, Division) gives 3.5f. The
        /// result must convert implicitly to T: (7, 2.5f, Addition) yields a float 9.5 that cannot
        /// become int, so the binder throws. Integer division or modulus by zero throws
        /// DivideByZeroException. None returns default(T).
        /// </summary>
        public static T Resolve<T, K>(T pVar1, K pVar2, Operator pOperator)
        {
            dynamic lDynVar1 = pVar1;
            dynamic lDynVar2 = pVar2;

            switch (pOperator)
            {
                case Operator.Addition:
                    return lDynVar1 + lDynVar2;
                case Operator.Subtraction:
                    return lDynVar1 - lDynVar2;
                case Operator.Multiplication:
                    return lDynVar1 * lDynVar2;
                case Operator.Division:
                    return lDynVar1 / lDynVar2;
                case Operator.Modulus:
                    return lDynVar1 % lDynVar2;
                default:
                    return default;
            }
        }
    }
}

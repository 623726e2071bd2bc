/*
 * Describes a graph value that can be read as any requested type, reports what kind of value it is
 * and supplies display text.
 */
using UnityEngine;

namespace SELVILIN.Graph
{
    public interface IValuable
    {
        public enum ValuableType
        {
            None,
            Unknown,
            Bool,
            Int,
            Float,
            String,
            Object,
            Enum,
            Character,
            Group,
            Emotion,
            GameObject,
            List,
            /// <summary>
            /// These aliases share numbers with earlier members, so EmotionalState, Divert and Void
            /// cannot be told apart at run time. Members from 100 upward are groupings, not
            /// concrete kinds.
            /// </summary>
            EmotionalState = Emotion,
            Divert = Group,
            Void = None,
            Multiple = 100,
            Numeric = 101,
            Arithmetic = 102,
        }

        T GetValue<T>();
        ValuableType ValueType { get; }
        string PrintedValue { get; }
    }
}

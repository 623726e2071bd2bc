/*
 * Represents a call to an Ink function as a graph value: a name, optional typed parameters and a
 * return type. ToString prints a call such as Name(a, b) from each parameter's PrintedValue.
 * Functions listed in SPECIAL_PRINTED_FUNCTION print differently through PrintedValue.
 * FunctionFallbackBody gives an Ink return line that matches the return type, and equality
 * compares function names only.
 */
using SELVILIN.Extensions;
using SELVILIN.Graph;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SELVILIN.Story
{
    public class InkFunction : IValuable, IInkFunctionCall, IEquatable<InkFunction>
    {
        public List<TypedParameter> Parameters => _parameters;
        public string FunctionName => _functionName;
        public IValuable.ValuableType ValueType => _returnType;
        public bool IsSpecialPrinted => SPECIAL_PRINTED_FUNCTION.Any(x => x == _functionName);
        public string PrintedValue => IsSpecialPrinted ? SpecialPrintedValue : ToString();
        /// <summary>
        /// For CountDivert, the printed value is the first parameter's own printed value rather
        /// than a call, and a null parameter list gives null.
        /// </summary>
        private string SpecialPrintedValue => _functionName == "CountDivert" ? _parameters?[0]?.PrintedValue : null;
        string[] IInkFunctionCall.FunctionParameters => _parameters?.Select(x => x.PrintedValue).ToArray();

        /// <summary>
        /// Each return type maps to an Ink return statement with a value of that type; None and
        /// unlisted types get a bare return.
        /// </summary>
        public string FunctionFallbackBody => _returnType switch
        {
            IValuable.ValuableType.Float => "~return 1.0",
            IValuable.ValuableType.Group => "~return ->DefaultGroup",
            IValuable.ValuableType.Bool => "~return true",
            IValuable.ValuableType.Character => $"~return {StoryCharacter.CharacterEnum.None}",
            IValuable.ValuableType.EmotionalState => $"~return {SELVILIN.AI.EmotionalState.Emotion.NONE}",
            IValuable.ValuableType.GameObject => "~return ",
            IValuable.ValuableType.Int => "~return 1",
            IValuable.ValuableType.None => "~return",
            IValuable.ValuableType.Object => "~return \"Object\"",
            IValuable.ValuableType.String => "~return \"String\"",
            IValuable.ValuableType.Unknown => "~return \"Unknown\"",
            _ => "~return",
        };

        public IValuable.ValuableType FunctionReturnType => _returnType;

        public static string[] SPECIAL_PRINTED_FUNCTION = new string[] { "CountDivert" };

        private readonly string _functionName;
        private readonly List<TypedParameter> _parameters = null;
        private readonly IValuable.ValuableType _returnType = IValuable.ValuableType.None;


        public InkFunction(string pFunctionName, List<TypedParameter> pParametersList = null, IValuable.ValuableType pReturnType = IValuable.ValuableType.None)
        {
            _functionName = pFunctionName;
            _parameters = pParametersList;
            _returnType = pReturnType;
        }

        public bool Equals(InkFunction other)
        {
            // Parameters and return type are ignored, so two calls to the same function with
            // different arguments count as equal.
            return other != null && _functionName == other._functionName;
        }

        public override string ToString()
        {
            // For example, the name Add with parameters printing 1 and 2 gives "Add(1, 2)", and a
            // null list gives "Add()".
            return _functionName + "(" + (_parameters != null ? string.Join(", ", _parameters.Select(x => x.PrintedValue)) : "") + ")";
        }
        public T GetValue<T>()
        {
            return default;
        }
    }
}

/*
 * Describes an ink function by name, parameter list and fallback body, and builds the lines ink
 * needs from them: the EXTERNAL declaration, and the "=== function ... ===" fallback header
 * followed by its body. For name Roll with parameters a and b, FullFunctionName is Roll(a, b), and
 * a null parameter array gives Roll().
 */
using SELVILIN.Extensions;
using SELVILIN.Story;
using UnityEngine;


namespace SELVILIN.Graph
{
    public interface IInkFunctionCall
    {
        string FunctionName { get; }
        string[] FunctionParameters { get; }
        string FunctionFallbackBody { get; }

        string FullFunctionName
        {
            get
            {
                return $"{FunctionName}({(FunctionParameters != null ? string.Join(", ", FunctionParameters) : "")})";
            }
        }
        string FunctionDeclaration
        {
            get
            {
                return $"EXTERNAL {FullFunctionName}";
            }
        }
        string FunctionFallback
        {
            get
            {
                return $"=== function {FullFunctionName} ===";
            }
        }
        string FunctionFallbackFull
        {
            get
            {
                return $"{FunctionFallback}\n{FunctionFallbackBody}\n";
            }
        }
        IValuable.ValuableType FunctionReturnType { get; }
    }
}

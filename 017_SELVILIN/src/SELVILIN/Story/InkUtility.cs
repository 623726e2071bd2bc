/*
 * Scans Ink script files line by line with regular expressions to pull out CONST and VAR
 * properties, function headers, LIST declarations, EXTERNAL declarations, knot and stitch headers,
 * and top-of-file INCLUDE paths. Pattern builders at the top compose shared name and parameter
 * fragments into whole-line patterns. Per-line helpers return a result or null, so the public
 * file-level methods can collect hits in file order. Quoted property values in object-reference
 * form are resolved through a caller-supplied loader that takes an identifier and a type.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using SELVILIN.Graph;
using UnityEngine;
using IValuable = SELVILIN.Graph.IValuable;

namespace SELVILIN.Story
{
    public static class InkUtility
    {
        /// <summary>
        /// Matches zero or more comma-separated parameters, each either a plain word or a divert
        /// written "-&gt; word"; every parameter is a separate capture of the named group, so "a,
        /// -&gt; b" yields the captures "a" and "-&gt; b".
        /// </summary>
        private static string ParamsRegex(string pName)
        {
            return $"(\\s*(?<{pName}>(->\\s*\\w+|\\w+))\\s*,?\\s*)*";
        }

        private static string NameRegex(string pName)
        {
            return $"(?<{pName}>\\w+)\\s*";
        }

        private static string DestinationRegex(string pName)
        {
            // Appends "Name" and "Params" to the prefix, so the prefix "knot" gives the groups
            // "knotName" and "knotParams" that MatchDestinationRegex reads; the parenthesised
            // parameter list is optional.
            return $"{NameRegex(pName + "Name")}(\\({ParamsRegex(pName + "Params")}\\))?";
        }

        /// <summary>
        /// Alternatives are tried in order, so bool wins over the enum fallback and a float needs a
        /// decimal point: "VAR x = 3.5" fills varFloat, "VAR x = 3" fails the float branch and
        /// fills varInt, a quoted value fills varString, "VAR x = -&gt; Intro" fills varDivert, and
        /// anything else falls to varEnum.
        /// </summary>
        private static string PropertiesRegex(string pPropertyType)
        {
            return
                $"^\\s*{pPropertyType}\\s*{NameRegex("propName")}=\\s*((?<varBool>true|false)|(?<varFloat>[+-]?([0-9]+\\.[0-9]+))|(?<varInt>[+-]?\\d+)|\"(?<varString>.*)\"|(?<varDivert>->.*)|(?<varEnum>.*))";
        }

        /// <summary>
        /// Captures everything after a leading triple slash; used to gather XML documentation lines
        /// placed above a function header.
        /// </summary>
        private static string XmlCommentPatern => "^///(?<Xml>.*)$";
        /// <summary>
        /// Requires two or three "=" and the keyword "function", e.g. "=== function Add(a, b)"
        /// gives functionName "Add" and parameterName captures "a" and "b".
        /// </summary>
        private static string FunctionPatern => "^\\s*[=]{2,3}\\s*(?:function\\s+)" + NameRegex("functionName") + "[(]" + ParamsRegex("parameterName") + "[)]";
        /// <summary>
        /// For "LIST Mood = (Happy, Sad)" gives listName "Mood" and the listValues captures "Happy"
        /// and "Sad".
        /// </summary>
        private static string ListPatern => "^\\s*LIST\\s*" + NameRegex("listName") + "=\\s*[(](" + NameRegex("listValues") + ",?\\s*)+[)]";
        /// <summary>
        /// Captures only the function name; the parenthesised parameter list must be present, but
        /// its contents are discarded.
        /// </summary>
        private static string ExternalFunctionPatern => "^\\s*EXTERNAL\\s*" + NameRegex("functionName") + "\\((\\s*\\w+\\s*,?\\s*)*\\)";

        /// <summary>
        /// Built-in functions with fixed signatures, all returning Int; a null parameter list means
        /// no parameters, the same convention ExtractFunctions uses.
        /// </summary>
        public static InkFunction[] INTERNAL_INK_FUNCTIONS = new InkFunction[]
        {
            new InkFunction("CHOICE_COUNT", null, IValuable.ValuableType.Int),
            new InkFunction("CountDivert", new List<TypedParameter>()
            {
                    new ("pDivert", IValuable.ValuableType.Divert),
            }, IValuable.ValuableType.Int),
            new InkFunction("LIST_COUNT", new List<TypedParameter>()
            {
                    new ("pList", IValuable.ValuableType.List),
            }, IValuable.ValuableType.Int),
            new InkFunction("LIST_MIN", new List<TypedParameter>()
            {
                    new ("pList", IValuable.ValuableType.List),
            }, IValuable.ValuableType.Int),
            new InkFunction("LIST_MAX", new List<TypedParameter>()
            {
                    new ("pList", IValuable.ValuableType.List),
            }, IValuable.ValuableType.Int),
            new InkFunction("LIST_RANDOM", new List<TypedParameter>()
            {
                    new ("pList", IValuable.ValuableType.List),
            }, IValuable.ValuableType.Int),
        };

        #region EXTRACT DATA

        /// <summary>
        /// Only list values are compared; starting j at 1 skips the list name held at index 0 of
        /// each extracted list. A found value is always parsed as a character enum, and a value
        /// found in no list throws.
        /// </summary>
        private static BaseExposedProperty ParseEnum(string pFilePath, string pPropName, string pValue, bool pConstant)
        {
            var lSublists = ExtractList(pFilePath).ToArray();

            bool lFind = false;
            for (int i = 0; i < lSublists.Length && !lFind; i++)
            {
                for (int j = 1; j < lSublists[i].Length; ++j)
                {
                    if (lSublists[i][j] == pValue)
                    {
                        return new ExposedCharacter(pPropName, Enum.Parse<StoryCharacter.CharacterEnum>(pValue), pConstant);
                    }
                }
            }
            throw new NullReferenceException("Can't find the type of list of " + pValue);
        }

        /// <summary>
        /// XmlDocument.LoadXml throws on malformed text, so the accumulated documentation must form
        /// one well-formed XML fragment with a single root.
        /// </summary>
        private static XmlDocument CreateFunctionXml(string pXml)
        {
            var lDoc = new XmlDocument();
            lDoc.LoadXml(pXml);
            return lDoc;
        }

        /// <summary>
        /// CONST is tried before VAR and decides the constant flag. A line matching neither returns
        /// null so callers can skip it, while a matched line whose value fits no typed group
        /// throws.
        /// </summary>
        private static BaseExposedProperty ExtractProperty(string pLine, Match pMatch, string pPatternConst, string pPatternVar, Func<string, Type, UnityEngine.Object> pObjectGuidLoadAction)
        {
            bool lConstantParameter = true;
            pMatch = Regex.Match(pLine, pPatternConst);
            if (!pMatch.Success)
            {
                pMatch = Regex.Match(pLine, pPatternVar);
                lConstantParameter = false;
            }

            //Find Parameter
            if (pMatch.Success)
            {
                string lPropertyName = pMatch.Groups["propName"].Value;

                //Is a property of type bool
                if (pMatch.Groups["varBool"].Success)
                {
                    return new ExposedBoolean(lPropertyName, bool.Parse(pMatch.Groups["varBool"].Value), lConstantParameter);
                }

                //Is a property of type float
                if (pMatch.Groups["varFloat"].Success)
                {
                    return new ExposedFloat(lPropertyName, float.Parse(pMatch.Groups["varFloat"].Value, CultureInfo.InvariantCulture), lConstantParameter);
                }

                //Is a property of type int
                if (pMatch.Groups["varInt"].Success)
                {
                    return new ExposedInteger(lPropertyName, int.Parse(pMatch.Groups["varInt"].Value), lConstantParameter);
                }
                //Is a property of type string
                if (pMatch.Groups["varString"].Success)
                {
                    var lInkVarString = pMatch.Groups["varString"].Value;

                    // GetObjectVar throws NullReferenceException for a string that is not in
                    // object-reference form, and catching that exception is what routes plain
                    // strings to ExposedString.
                    try
                    {
                        var lObjVar = GetObjectVar<UnityEngine.Object>(lInkVarString, pObjectGuidLoadAction);
                        return new BaseExposedObject<UnityEngine.Object>(lPropertyName, lObjVar, lConstantParameter);
                    }
                    catch (NullReferenceException)
                    {
                        return new ExposedString(lPropertyName, lInkVarString, lConstantParameter);
                    }
                }

                //Is a property of type divert
                if (pMatch.Groups["varDivert"].Success)
                {
                    return new ExposedString(lPropertyName, pMatch.Groups["varDivert"].Value, lConstantParameter);
                }

                //Is a property of type enum
                if (pMatch.Groups["varEnum"].Success)
                {
                    // Parentheses are blanked so a value written as "(Name)" can still be tried
                    // against the enums below.
                    var lVarEnum = pMatch.Groups["varEnum"].Value.Replace('(', ' ');
                    lVarEnum = lVarEnum.Replace(')', ' ');

                    if (string.IsNullOrEmpty(lVarEnum))
                    {
                        throw new NullReferenceException("Can't find the type of list of " + lPropertyName + " it's an non typed list ()");
                    }

                    // Enums are tried in this fixed order and the first successful parse wins, so
                    // a name defined in more than one of them resolves to the earliest.
                    if (Enum.TryParse<StoryCharacter.CharacterEnum>(lVarEnum, out var lChara))
                    {
                        return new ExposedCharacter(lPropertyName, lChara, lConstantParameter);
                    }

                    if (Enum.TryParse<Extensions.StoryChapter>(lVarEnum, out var lChapter))
                    {
                        return new ExposedEnum<Extensions.StoryChapter>(lPropertyName, lChapter, lConstantParameter);
                    }

                    if (Enum.TryParse<Extensions.StoryScene>(lVarEnum, out var lScene))
                    {
                        return new ExposedEnum<Extensions.StoryScene>(lPropertyName, lScene, lConstantParameter);
                    }

                    if (Enum.TryParse<RPG.BaseTest.TestResult>(lVarEnum, out var lTestResult))
                    {
                        return new ExposedEnum<RPG.BaseTest.TestResult>(lPropertyName, lTestResult, lConstantParameter);
                    }

                    if (Enum.TryParse<AI.EmotionalState.Emotion>(lVarEnum, out var lEmotion))
                    {
                        return new ExposedEnum<AI.EmotionalState.Emotion>(lPropertyName, lEmotion, lConstantParameter);
                    }

                    throw new NullReferenceException("Can't find the type of list of " + lPropertyName + ": " + lVarEnum);
                }
                throw new NotImplementedException("this type has not yet been implemented");
            }
            return null;
        }

        /// <summary>
        /// Keeps state across calls in pXml. Consecutive "///" lines accumulate; a following
        /// function header returns that function's name with the gathered text and empties the
        /// buffer; any other line empties it. Documentation therefore counts only when it sits
        /// directly above its function, and callers must pass the same builder for every line, in
        /// file order.
        /// </summary>
        private static InkFunctionXml ExtractFunctionsXml(string pLine, Match pMatch, string pFunctionPatern, string pXmlCommentPatern, StringBuilder pXml)
        {
            pMatch = Regex.Match(pLine, pXmlCommentPatern);
            if (pMatch.Success)
            {
                pXml.Append(pMatch.Groups["Xml"].Value);
            }
            else
            {
                pMatch = Regex.Match(pLine, pFunctionPatern);
                if (pMatch.Success)
                {
                    var lXml = pXml.ToString();
                    pXml.Clear();
                    return new InkFunctionXml(pMatch.Groups["functionName"].Value, lXml);
                }
                else
                {
                    pXml.Clear();
                }
            }
            return null;
        }

        private static InkFunction ExtractFunctions(string lLine, Match pMatch, string pFunctionPatern)
        {
            pMatch = Regex.Match(lLine, pFunctionPatern);
            if (pMatch.Success)
            {
                string lFunctionName = pMatch.Groups["functionName"].Value;

                var lParameters = new List<TypedParameter>();
                if (pMatch.Groups["parameterName"].Success && pMatch.Groups["parameterName"].Captures.Count > 0)
                {
                    // Each capture becomes one typed parameter; the divert arrow stays in the
                    // captured text for CreateFromInkParameter to read.
                    lParameters.AddRange(pMatch.Groups["parameterName"].Captures.Select(lParameter => TypedParameter.CreateFromInkParameter(lParameter.Value)));
                }
                // The return type is always Void for functions read from a file, and a function
                // without parameters gets a null list rather than an empty one.
                return new InkFunction(lFunctionName, lParameters.Count > 0 ? lParameters : null, IValuable.ValuableType.Void);
            }
            return null;
        }

        /// <summary>
        /// Returns the list name first, then its values, or null when the line is not a LIST
        /// declaration.
        /// </summary>
        private static string[] ExtractList(string lLine, Match pMatch, string pListPatern)
        {
            pMatch = Regex.Match(lLine, pListPatern);
            if (pMatch.Success)
            {
                List<string> lResult = new();
                lResult.Add(pMatch.Groups["listName"].Value);
                lResult.AddRange(pMatch.Groups["listValues"].Captures.Select(lValue => lValue.Value));
                return lResult.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Reads the file once and runs every extractor on every line independently; each output
        /// array keeps file order.
        /// </summary>
        public static void ExtractAllData(string pFilePath, Func<string, Type, UnityEngine.Object> pObjectGuidLoadAction, out BaseExposedProperty[] pProperties, out string[] pExternalFunctions, out InkFunction[] pFunctions, out string[][] pLists)
        {
            //Properties
            var lPropertiesConstRegex = PropertiesRegex("CONST");
            var lPropertiesVarRegex = PropertiesRegex("VAR");

            //Else
            var lFunctionPatern = FunctionPatern;
            var lListPatern = ListPatern;
            var lExternalFunctionPatern = ExternalFunctionPatern;

            var lProperties = new List<BaseExposedProperty>();
            var lFunctions = new List<InkFunction>();
            var lLists = new List<string[]>();
            var lExternalFunctions = new List<string>();

            Match lMatch = null;
            foreach (var lLine in File.ReadAllLines(pFilePath))
            {
                //Properties
                var lProperty = ExtractProperty(lLine, lMatch, lPropertiesConstRegex, lPropertiesVarRegex, pObjectGuidLoadAction);
                if (lProperty != null)
                {
                    lProperties.Add(lProperty);
                }

                //Functions
                var lFunction = ExtractFunctions(lLine, lMatch, lFunctionPatern);
                if (lFunction != null)
                {
                    lFunctions.Add(lFunction);
                }

                //List
                var lList = ExtractList(lLine, lMatch, lListPatern);
                if (lList != null)
                {
                    lLists.Add(lList);
                }

                //ExternalFunction
                lMatch = Regex.Match(lLine, lExternalFunctionPatern);
                if (lMatch.Success)
                {
                    lExternalFunctions.Add(lMatch.Groups["functionName"].Value);
                }
            }

            pProperties = lProperties.ToArray();
            pFunctions = lFunctions.ToArray();
            pLists = lLists.ToArray();
            pExternalFunctions = lExternalFunctions.ToArray();
        }

        /// <summary>
        /// Runs the same property scan as ExtractAllData without the other extractors.
        /// </summary>
        public static List<BaseExposedProperty> ExtractPropertyFromRegex(string pFilePath, Func<string, Type, UnityEngine.Object> pObjectGuidLoadAction)
        {
            //Properties
            var lPropertiesConstRegex = PropertiesRegex("CONST");
            var lPropertiesVarRegex = PropertiesRegex("VAR");

            var lProperties = new List<BaseExposedProperty>();
            Match lMatch = null;
            foreach (var lLine in File.ReadAllLines(pFilePath))
            {
                //Properties
                var lProperty = ExtractProperty(lLine, lMatch, lPropertiesConstRegex, lPropertiesVarRegex, pObjectGuidLoadAction);
                if (lProperty != null)
                {
                    lProperties.Add(lProperty);
                }
            }
            return lProperties;
        }

        /// <summary>
        /// Stops at the first line that is not an INCLUDE, so a blank or comment line before the
        /// includes yields an empty list. The captured path runs to the end of the line and keeps
        /// any trailing spaces.
        /// </summary>
        public static List<string> ExtractIncludedPath(string[] pInkFileContent)
        {
            var lResult = new List<string>();
            string lIncludedPatern = "^\\s*INCLUDE\\s*(?<Include>[^\r\n]+)";

            //Line contain Include declaration, We only care about their location on top of the file
            foreach (var lLine in pInkFileContent)
            {
                var lMatch = Regex.Match(lLine, lIncludedPatern);
                if (!lMatch.Success)
                {
                    break;
                }
                lResult.Add(lMatch.Groups["Include"].Value);
            }
            return lResult;
        }

        public static List<string> ExtractIncludedPath(string pInkFilePath)
        {
            return ExtractIncludedPath(File.ReadAllLines(pInkFilePath));
        }

        public static List<InkFunction> ExtractFunctions(string pInkFilePath)
        {
            var lResult = new List<InkFunction>();

            //Functions
            var lFunctionPatern = FunctionPatern;
            Match lMatch = null;

            foreach (var lLine in File.ReadAllLines(pInkFilePath))
            {
                //Functions
                var lProperty = ExtractFunctions(lLine, lMatch, lFunctionPatern);
                if (lProperty != null)
                {
                    lResult.Add(lProperty);
                }
            }
            return lResult;
        }

        /// <summary>
        /// Returns null when the line did not match or matched the other kind of header, so only
        /// the requested kind is collected. Otherwise the name comes first, then the parameters
        /// with spaces removed, e.g. "== Intro(a, -&gt; b)" gives "Intro", "a", "-&gt;b".
        /// </summary>
        private static List<string> MatchDestinationRegex(Match lMatch, string lKnotOrStitch)
        {
            List<string> lDestinationNameAndParameters = null;
            if (lMatch.Success && lMatch.Groups[lKnotOrStitch + "Name"].Success)
            {
                lDestinationNameAndParameters = new() { lMatch.Groups[lKnotOrStitch + "Name"].Value };
                if (lMatch.Groups[lKnotOrStitch + "Params"].Success)
                {
                    lDestinationNameAndParameters.AddRange(lMatch.Groups[lKnotOrStitch + "Params"].Captures.Select(lParameter => lParameter.Value.Replace(" ", "")));
                }
            }
            return lDestinationNameAndParameters;
        }

        /// <summary>
        /// Values are true for knots and false for stitches, and pKnotsOnly takes precedence when
        /// both flags are set. Keys are new lists compared by reference, so a header name that
        /// appears twice gives two entries instead of a duplicate-key error.
        /// </summary>
        public static Dictionary<List<string>, bool> ExtractDestination(string pFilePath, bool pKnotsOnly = false, bool pStitchesOnly = false)
        {
            var lResult = new Dictionary<List<string>, bool>();
            // A knot header opens with two or more "="; the negative lookahead keeps "=== function"
            // headers out of knots, and the single "=" branch catches stitches; a line matches only
            // one branch.
            var lDestinationPatern = "^(\\s*={2,}\\s*(?!function)" + DestinationRegex("knot") + "\\s*(={2,})?)|^(\\s*=\\s*" + DestinationRegex("stitch") + ")";
            List<string> lDestinationNameAndParameters;
            if (pKnotsOnly)
            {
                foreach (var lLine in File.ReadAllLines(pFilePath))
                {
                    lDestinationNameAndParameters = MatchDestinationRegex(Regex.Match(lLine, lDestinationPatern), "knot");
                    if (lDestinationNameAndParameters != null)
                    {
                        lResult.Add(lDestinationNameAndParameters, true);
                        lDestinationNameAndParameters = null;
                    }
                }
            }
            else if (pStitchesOnly)
            {
                foreach (var lLine in File.ReadAllLines(pFilePath))
                {
                    lDestinationNameAndParameters = MatchDestinationRegex(Regex.Match(lLine, lDestinationPatern), "stitch");
                    if (lDestinationNameAndParameters != null)
                    {
                        lResult.Add(lDestinationNameAndParameters, false);
                        lDestinationNameAndParameters = null;
                    }
                }
            }
            else
            {
                foreach (var lLine in File.ReadAllLines(pFilePath))
                {
                    // One match serves both lookups; since a line matches only one branch of the
                    // pattern, at most one of the two adds below runs.
                    var lMatch = Regex.Match(lLine, lDestinationPatern);

                    lDestinationNameAndParameters = MatchDestinationRegex(lMatch, "knot");
                    if (lDestinationNameAndParameters != null)
                    {
                        lResult.Add(lDestinationNameAndParameters, true);
                        lDestinationNameAndParameters = null;
                    }

                    lDestinationNameAndParameters = MatchDestinationRegex(lMatch, "stitch");
                    if (lDestinationNameAndParameters != null)
                    {
                        lResult.Add(lDestinationNameAndParameters, false);
                        lDestinationNameAndParameters = null;
                    }
                }
            }

            return lResult;
        }

        public static List<string[]> ExtractList(string pFilePath)
        {
            var lResult = new List<string[]>();

            var lListPatern = ListPatern;
            Match lMatch = null;

            foreach (var lLine in File.ReadAllLines(pFilePath))
            {
                var lList = ExtractList(lLine, lMatch, lListPatern);
                if (lList != null)
                {
                    lResult.Add(lList);
                }
            }
            return lResult;
        }

        public static List<string> ExtractExternalFunction(string pFilePath)
        {
            var lResult = new List<string>();

            var lExternalFunctionPatern = ExternalFunctionPatern;

            foreach (var lLine in File.ReadAllLines(pFilePath))
            {
                Match lMatch = Regex.Match(lLine, lExternalFunctionPatern);
                if (lMatch.Success)
                {
                    lResult.Add(lMatch.Groups["functionName"].Value);
                }
            }
            return lResult;
        }

        /// <summary>
        /// The loader is always asked for a plain UnityEngine.Object and the result is then cast to
        /// T, so a loaded object of another type makes the cast throw; the type part of the value
        /// is not used here.
        /// </summary>
        public static T GetObjectVar<T>(string pInkObjectValue, Func<string, Type, UnityEngine.Object> pObjectGuidLoadAction) where T : UnityEngine.Object
        {
            if (IsObjectVar(pInkObjectValue, out var lGuid, out var _))
            {
                return (T)pObjectGuidLoadAction.Invoke(lGuid, typeof(UnityEngine.Object));
            }
            throw new NullReferenceException(pInkObjectValue + " is not an Object or of type " + typeof(T).Name);
        }

        /// <summary>
        /// Expects the form "Obj_&lt;type&gt;_&lt;guid&gt;", whose third underscore-separated part
        /// must parse as a Guid. A missing prefix, too few parts, an unparsable Guid or null input
        /// all land in the catch, which empties both outputs and returns false.
        /// </summary>
        public static bool IsObjectVar(string pInkObjectValue, out string pGuid, out string pType)
        {
            try
            {
                if (!pInkObjectValue.StartsWith("Obj_")) throw new Exception();
                pGuid = pInkObjectValue.Split('_')[2];
                pType = pInkObjectValue.Split('_')[1];
                _ = new Guid(pGuid);
                return true;
            }
            catch
            {
                pGuid = "";
                pType = "";
                return false;
            }
        }
        #endregion
    }
}

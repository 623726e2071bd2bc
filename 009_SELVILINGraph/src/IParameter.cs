/*
 * Defines the contract implemented by TypedParameter and ValuableParameterRuntime: a name and a
 * value type, each with a change callback. It also provides extension helpers that turn a value's
 * stored string into ink literal text. ExportString chooses the printing rule by concrete type.
 * WrapValue switches on ValueType to quote strings, lower booleans, swap decimal commas, prefix
 * group diverts or reformat enum names.
 */
using SELVILIN.AI;
using SELVILIN.Extensions;
using SELVILIN.Story;
using UnityEngine;

namespace SELVILIN.Graph
{
    /// <summary>
    /// Interface for Parameters
    /// </summary>
    public interface IParameter : IValuable
    {
        System.Action<string> OnNameChanged { get; set; }
        System.Action<IValuable.ValuableType> OnValuableTypeChanged { get; set; }

        string Name { get; set; }

        IValuable.ValuableType ValueType { get; set; }

        /// <summary>
        /// A typed parameter exports its name, with a divert prefix for groups. A valuable
        /// parameter exports its stored string wrapped by WrapValue according to its type. Any
        /// other implementation throws.
        /// </summary>
        string ExportString
        {
            get
            {
                switch (this)
                {
                    case TypedParameter typedParameter:
                        return typedParameter.PrintedValue;
                    case ValuableParameterRuntime valuableParameter:
                        return valuableParameter.WrapValue(valuableParameter.StringValue);
                    default:
                        throw new System.NotImplementedException("The type of this paramater is not implemented");
                }
            }
        }
    }

    public static class IValuableExtensions
    {
        /// <summary>
        /// Builds the same quoted Obj_TypeName_guid token as the exposed object property, from a
        /// Guid string already in hand.
        /// </summary>
        public static string WrapObjectValue<T>(string pGuid) where T : Object
        {
            return "\"Obj_" + typeof(T).Name + "_" + pGuid + "\"";
        }
        /// <summary>
        /// Reads the value as T and asks it for its Guid, so the valuable's GetValue must be able
        /// to yield a T.
        /// </summary>
        public static string WrapObjectValue<T>(this IValuable pValuable) where T : Object
        {
            return "\"Obj_" + typeof(T).Name + "_" + pValuable.GetValue<T>().Guid() + "\"";
        }
        /// <summary>
        /// Enum.Parse throws on text that matches no member, whereas the overload below returns
        /// null instead.
        /// </summary>
        public static string WrapEnumValue<T>(string pEnum) where T : System.Enum
        {
            return ((T)System.Enum.Parse(typeof(T), pEnum)).InkEnumFlagsFormatedValue();
        }

        /// <summary>
        /// Tries StoryChapter first and StoryScene second, so a name valid in both formats as a
        /// chapter. Empty, null or unmatched text gives null. Numeric text such as 3 always parses
        /// as a StoryChapter.
        /// </summary>
        public static string WrapEnumValue(string pEnum)
        {
            if (!string.IsNullOrEmpty(pEnum))
            {
                if (System.Enum.TryParse(pEnum, out StoryChapter newChapter))
                {
                    return newChapter.InkEnumFlagsFormatedValue();
                }
                if (System.Enum.TryParse(pEnum, out StoryScene newScene))
                {
                    return newScene.InkEnumFlagsFormatedValue();
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Uses the same chapter-then-scene test as WrapEnumValue, but reports only whether the
        /// stored string parses.
        /// </summary>
        public static bool CheckEnumValidType(this IStringValuable pStringValuable)
        {
            if (!string.IsNullOrEmpty(pStringValuable.StringValue))
            {
                if (System.Enum.TryParse(pStringValuable.StringValue, out StoryChapter newChapter))
                {
                    return true;
                }
                if (System.Enum.TryParse(pStringValuable.StringValue, out StoryScene newScene))
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// pText is the raw stored string, and each case turns it into the ink literal for the
        /// valuable's type.
        /// </summary>
        public static string WrapValue(this IValuable pValuable,string pText)
        {
            string retval;
            switch (pValuable.ValueType)
            {
                // None and Unknown yield fixed placeholder words and ignore pText.
                case IValuable.ValuableType.None:
                    retval = "None";
                    break;
                case IValuable.ValuableType.Unknown:
                    retval = "Unknow";
                    break;
                case IValuable.ValuableType.String:
                    retval = "\"" + pText + "\"";
                    break;
                case IValuable.ValuableType.Object:
                    // Object here is UnityEngine.Object, so pText is treated as a Guid and the
                    // token reads "Obj_Object_" followed by that Guid.
                    retval = WrapObjectValue<Object>(pText);
                    break;
                case IValuable.ValuableType.Bool:
                    // Example: True becomes true.
                    retval = pText.ToLower();
                    break;
                case IValuable.ValuableType.Float:
                    // Example: 0,25 becomes 0.25.
                    retval = pText.Replace(',', '.');
                    break;
                case IValuable.ValuableType.Enum:
                    retval = WrapEnumValue(pText);
                    break;
                case IValuable.ValuableType.Character:
                    // Character and Emotion names go through Enum.Parse, which throws when the
                    // text names no member.
                    retval = System.Enum.Parse<StoryCharacter.CharacterEnum>(pText).InkEnumFlagsFormatedValue();
                    break;
                case IValuable.ValuableType.Group:
                    // Example: Intro becomes ->Intro.
                    retval = "->" + pText;
                    break;
                case IValuable.ValuableType.Emotion:
                    retval = System.Enum.Parse<EmotionalState.Emotion>(pText).InkEnumFlagsFormatedValue();
                    break;
                default:
                    // Any other type, such as Int, passes through unchanged.
                    retval = pText;
                    break;
            }
            return retval;
        }

        public static bool IsObject(this IValuable pValue)
        {
            return pValue.ValueType == IValuable.ValuableType.Object;
        }

        /// <summary>
        /// Only Object values have a type here, and it is always UnityEngine.Object; any other
        /// ValueType throws.
        /// </summary>
        public static System.Type GetObjectType (this IValuable pValue)
        {
            if (pValue.ValueType == IValuable.ValuableType.Object)
            {
                return typeof(Object);
            }

            throw new System.Exception($"{pValue.ValueType} is not an object type");
        }

        /// <summary>
        /// Empty text, null, or the literal word null print as ink null. Otherwise the string is
        /// taken as a Guid, giving a quoted Obj_Object_guid token for Object values, while other
        /// types throw inside GetObjectType.
        /// </summary>
        public static string ObjectFormatedText(this IStringValuable pValue)
        {
            if (!string.IsNullOrEmpty(pValue.StringValue) && pValue.StringValue != "null")
            {
                return "\"Obj_" + pValue.GetObjectType().Name + "_" + pValue.StringValue + "\"";
            }
            return "null";
        }
    }
}

/*
 * String helpers for letter case, paths in the Unity project, escaping, numbered prefix and suffix
 * names, and auto-property backing field names. The path helpers remove the last six characters of
 * Application.dataPath (the trailing Assets folder) to get the project root with its separator.
 * The Increment methods match a numbered tag with a regex, then either add one to the number or
 * append a new tag numbered 0.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

namespace SELVILIN.Extensions
{
    public static class StringExtensions
    {
        public static bool IsUpperCase(this string s)
        {
            // This returns true as soon as any one character is upper case, so "aB" gives true and
            // "" gives false.
            char[] c = s.ToCharArray();

            foreach (char cc in c)
            {
                if (char.IsUpper(cc))
                {
                    return true;
                }
            }

            return false;
        }

        public static string UpperFirstLetter(this string s)
        {
            // An empty string throws here, because s[0] is out of range.
            string upperCased = char.ToUpper(s[0]).ToString();
            return upperCased + s.Substring(1, s.Length - 1);
        }

        public static string RelativeAssetPath(this string pPath)
        {
            var path = pPath;
            // With dataPath "/proj/Assets" (length 12), the cut is at 6, so "/proj/Assets/a.png"
            // becomes "Assets/a.png"; the input must start with the project root.
            var parentDir = Application.dataPath.Length - 6;
            return path.Substring(parentDir, path.Length - parentDir);
        }

        public static string AbsolutePath(this string pPath)
        {
            var path = Application.dataPath;
            return Path.Combine(path.Substring(0, path.Length - 6), pPath);
        }

        public static string PackagePath
        {
            get { return Path.Combine(Application.dataPath.Substring(0, Application.dataPath.Length - 6), "Packages"); }
        }

        public static string ScriptAssembliesPath
        {
            get { return Path.Combine(Application.dataPath.Substring(0, Application.dataPath.Length - 6), "Library", "ScriptAssemblies"); }
        }

        public static string Pluralize(this string s, bool pluralize)
        {
            return pluralize ? s + "s" : s;
        }

        public static string EscapeSpecialsChars(this string lstring)
        {
            // Backslashes are doubled first, so the backslashes added by the later replacements
            // are not doubled again.
            lstring = lstring.Replace("\\", "\\\\");
            lstring = lstring.Replace("\n", "\\n");
            lstring = lstring.Replace("\r", "\\r");
            lstring = lstring.Replace("\"", "\\\"");
            return lstring;
        }

        public static string IncrementPrefix(this string pName, string pPrefix)
        {
            // pPrefix is put into the pattern unescaped, so any regex metacharacters in it take
            // effect. With prefix "btn", "btn3_Play" becomes "btn4_Play" and "Play" becomes
            // "btn0_Play".
            var regex = new Regex("^(" + pPrefix + "[0-9]*_)");
            var regexResult = regex.Match(pName);

            if (regexResult.Success)
            {
                int num;
                // If no digits follow the prefix, as in "btn_Play", parsing fails and the result
                // is "btn0_btn_Play".
                return int.TryParse(regexResult.Value.Replace(pPrefix, string.Empty).Replace("_", string.Empty), out num)
                    ? pName.Replace(regexResult.Value, pPrefix + (num + 1) + "_")
                    : pPrefix + "0_" + pName;
            }

            return pPrefix + "0_" + pName;
        }

        public static string IncrementSuffix(this string pName, string pSuffix)
        {
            if (string.IsNullOrEmpty(pSuffix))
            {
                throw new ArgumentNullException("The suffix is a null or empty string you should use IncrementSuffix() instead");
            }

            // With suffix "_copy", "Item_copy_2" matches "_copy_2" and becomes "Item_copy_3",
            // while "Item" becomes "Item_copy_0".
            var regex = new Regex("(" + pSuffix + "_[0-9]*)$");
            var regexResult = regex.Match(pName);

            if (regexResult.Success)
            {
                int num;
                return int.TryParse(regexResult.Value.Replace(pSuffix, string.Empty).Replace("_", string.Empty), out num)
                    ? pName.Substring(0, regexResult.Index) + String.Format("{0}_{1}", pSuffix, (num + 1))
                    : pName + pSuffix + "_0";
            }

            return pName + pSuffix + "_0";
        }

        public static string IncrementSuffix(this string pName)
        {
            // "Name_7" becomes "Name_8", and "Name" becomes "Name_0". "Name_" matches with no
            // digits, fails to parse and becomes "Name__0".
            var regex = new Regex("(_[0-9]*)$");
            var regexResult = regex.Match(pName);

            if (regexResult.Success)
            {
                int num;
                return int.TryParse(regexResult.Value.Replace("_", string.Empty), out num)
                    ? pName.Substring(0, regexResult.Index) + String.Format("_{0}", (num + 1))
                    : pName + "_0";
            }

            return pName + "_0";
        }

        public static string RemoveUnvalidCharacterPath(this string pPath)
        {
            // Splitting on each invalid path character and joining the pieces drops those
            // characters.
            return string.Concat(pPath.Split(Path.GetInvalidPathChars()));
        }

        public static string GetPropertyNameFromBackingField(this string pBackingField)
        {
            // For the auto-property form "<Health>k__BackingField", the first '>' is at index 7,
            // so Substring(1, 6) returns "Health". An input with no '>' throws.
            return pBackingField.Substring(1, pBackingField.IndexOf(">", StringComparison.Ordinal) - 1);
        }

        public static string GetBackingFieldFromPropertyName(this string pPropertyName)
        {
            return "<" + pPropertyName + ">k__BackingField";
        }
    }
}

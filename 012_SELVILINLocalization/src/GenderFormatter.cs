using SELVILIN.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine.Localization.SmartFormat.Core.Extensions;
using UnityEngine.Localization.SmartFormat.Core.Parsing;

namespace SELVILIN.Localization
{
    /// <summary>
    /// Smart Format formatter that picks a form by grammatical gender, in the order of
    /// <see cref="Gender"/>: "{Player.Gender:gender:il|elle|iel}". The value may be a Gender, its
    /// number or its name; with only two forms, Neutral takes the second one.
    /// </summary>
    [Serializable]
    public class GenderFormatter : FormatterBase
    {
        public override string[] DefaultNames => new[] { "gender", "g" };

        public override bool TryEvaluateFormat(IFormattingInfo pFormattingInfo)
        {
            if (pFormattingInfo.Format == null || pFormattingInfo.CurrentValue == null)
                return false;

            object lValue = pFormattingInfo.CurrentValue;
            int lIndex = lValue is string lName ? (int)Enum.Parse<Gender>(lName, true) : Convert.ToInt32(lValue);
            IList<Format> lForms = pFormattingInfo.Format.Split('|');

            pFormattingInfo.Write(lForms[Math.Clamp(lIndex, 0, lForms.Count - 1)], lValue);
            return true;
        }
    }
}

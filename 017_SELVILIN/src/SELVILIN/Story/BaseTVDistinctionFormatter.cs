using SELVILIN.Localization;
using System;
using UnityEngine.Localization.SmartFormat.Core.Extensions;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

namespace SELVILIN.Story
{
    /// <summary>
    /// Smart Format formatter for the T-V distinction (familiar or formal address):
    /// "{Story.Characters.Player.Name:tv(Ally):tu|vous}". The value is the speaker's name and the option names the
    /// receiver's character group; the last form is written when <see cref="UseTVDistinction"/> holds, the first
    /// otherwise.
    /// </summary>
    [Serializable]
    public abstract class BaseTVDistinctionFormatter : FormatterBase
    {
        public override string[] DefaultNames => new[] { "tv" };

        /// <summary>
        /// Name of the receiver of the line being formatted, read from its character group.
        /// </summary>
        protected string ReceiverName { get; private set; }

        protected string GetSpeakerName(IFormattingInfo pFormattingInfo) => pFormattingInfo.CurrentValue?.ToString();

        protected abstract bool UseTVDistinction(IFormattingInfo pFormattingInfo);

        public override bool TryEvaluateFormat(IFormattingInfo pFormattingInfo)
        {
            if (pFormattingInfo.Format == null)
                return false;
            ReceiverName = (LocalizationManager.CharacterNestedGroup(pFormattingInfo.FormatterOptions)?.Value[LocalizationManager.NAME_VAR_NAME] as StringVariable)?.Value;
            var lForms = pFormattingInfo.Format.Split('|');
            pFormattingInfo.Write(lForms[UseTVDistinction(pFormattingInfo) ? lForms.Count - 1 : 0], pFormattingInfo.CurrentValue);
            return true;
        }
    }
}

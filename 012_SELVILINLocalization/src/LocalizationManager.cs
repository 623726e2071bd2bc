/*
 * Singleton Unity component that resolves localized strings and sets the character variables that
 * smart strings read. Awake registers the instance, keeps it across scene loads, waits for user
 * data and then the localization system, caches the formatter names and the Story.Characters
 * variable group, and raises the ready flags. Callers should wait for IsReady before using the
 * static character helpers that read that cache. The getters route keys to the UI, RPG, grammar or
 * a given table. A separate static path walks an entry's parsed smart format to list each distinct
 * placeholder selector with its formatter, for LocalizedSmartAudio.
 */
using SELVILIN.Async;
using SELVILIN.Extensions;
using SELVILIN.User;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.PropertyVariants;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Localization.SmartFormat.Core.Extensions;
using UnityEngine.Localization.SmartFormat.Core.Parsing;
using UnityEngine.Localization.SmartFormat.Extensions;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.Localization.Tables;
using UnityEngine.Localization.Settings;
using System.Text;

namespace SELVILIN.Localization
{
    public class LocalizationManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to run Awake; a later instance destroys its own game object.
        /// </summary>
        public static LocalizationManager Instance;

        [SerializeField] private string _uiTableName;
        [SerializeField] private string _rpgTableName;
        [SerializeField] private string _grammarTableName = "Grammar";

        /// <summary>
        /// Story.Characters group cached at the end of Awake; null until then.
        /// </summary>
        public static NestedVariablesGroup CharacterGroup;
        /// <summary>
        /// Names under which the plural and gender formatters are registered, both cached in Awake.
        /// </summary>
        public static string[] PlurarFormaterNames;
        public static string[] GenderFormaterNames;

        /// <summary>
        /// Both flags turn true together, only after every await in Awake has completed.
        /// </summary>
        public bool UIIsReady { get; private set; } = false;
        public bool IsReady { get; protected set; } = false;

        public const string STORY_NESTED_GROUP_NAME = "Story";
        public const string CHARACTER_NESTED_GROUP_NAME = "Characters";
        public const string PLAYER_NESTED_GROUP_NAME = "Player";
        public const string ALLY_NESTED_GROUP_NAME = "Ally";
        public const string NPC_NESTED_GROUP_NAME = "NPC";
        public const string SUSPECT_NESTED_GROUP_NAME = "Suspect";
        public const string ACTOR_NESTED_GROUP_NAME = "Actor";
        public const string NAME_VAR_NAME = "Name";
        public const string GENDER_VAR_NAME = "Gender";
        public const string COUNT_VAR_NAME = "Count";

        public const string CONTROL_SCHEME_TYPE_SELECTOR = "CurrentInput";

        private async void Awake()
        {
            if (Instance == null)
                Instance = this;
            else if (Instance != this)
                Destroy(gameObject);

            DontDestroyOnLoad(gameObject);

            // User data must be ready first, then the localization system's own initialization;
            // the formatter and variable lookups below need that initialization done.
            await AsyncUtility.WaitUntil(() => UserData.Instance != null && UserData.Instance.IsReady);

            await AsyncUtility.WaitAsyncOp(LocalizationSettings.InitializationOperation);

            PlurarFormaterNames = ((FormatterBase)LocalizationSettings.StringDatabase.SmartFormatter.GetFormatterExtension<PluralLocalizationFormatter>()).Names;
            GenderFormaterNames = LocalizationSettings.StringDatabase.SmartFormatter.GetFormatterExtension<GenderFormatter>().Names;

            // Expects the persistent variables to hold a Story group with a nested Characters
            // group; the as-cast yields null if that entry is another variable type.
            CharacterGroup = (LocalizationSettings.StringDatabase.SmartFormatter.GetSourceExtension<PersistentVariablesSource>()[STORY_NESTED_GROUP_NAME][CHARACTER_NESTED_GROUP_NAME] as NestedVariablesGroup);

            UIIsReady = true;
            IsReady = true;
        }

        #region Table Value Getters

        /// <summary>
        /// Looks up pKey in the table named by _uiTableName and passes pArguments to smart
        /// formatting; RPG and GetLocalizedString do the same for the RPG table and an explicit
        /// table.
        /// </summary>
        public string UI(string pKey, params object[] pArguments)
        {
            return LocalizationSettings.StringDatabase.GetLocalizedString(_uiTableName, pKey, arguments: pArguments);
        }

        public string RPG(string pKey, params object[] pArguments)
        {
            return LocalizationSettings.StringDatabase.GetLocalizedString(_rpgTableName, pKey, arguments: pArguments);
        }

        public string GetLocalizedString(string pTable, string pKey, params object[] pArguments)
        {
            return LocalizationSettings.StringDatabase.GetLocalizedString(pTable, pKey, arguments: pArguments);
        }

        /// <summary>
        /// Reads the group cached in Awake, so it needs IsReady; CharacterNestedGroup below does
        /// the same lookup fresh from the source on each call.
        /// </summary>
        public static NestedVariablesGroup GetCharacterNestedVar(string pEntryName)
        {
            return (CharacterGroup.Value[pEntryName] as NestedVariablesGroup);
        }

        /// <summary>
        /// First and second person pass only the plural byte; third person passes plural and gender
        /// as arguments 0 and 1. Any other Person value returns null.
        /// </summary>
        public string PersonPronom(Person pPerson, Gender pGender, byte pPlurar)
        {
            switch (pPerson)
            {
                case Person.First:
                    return LocalizationSettings.StringDatabase.GetLocalizedString(_grammarTableName, "FirstPersonPronoun", arguments:pPlurar);
                case Person.Second:
                    return LocalizationSettings.StringDatabase.GetLocalizedString(_grammarTableName, "SecondPersonPronoun", arguments: pPlurar);
                case Person.Third:
                    return LocalizationSettings.StringDatabase.GetLocalizedString(_grammarTableName, "ThirdPersonPronoun", arguments: new object[]{pPlurar, pGender});
                default:
                    return null;
            }
        }

        public static NestedVariablesGroup CharacterNestedGroup(string pCharacterName)
        {
            return ((LocalizationSettings.StringDatabase.SmartFormatter.GetSourceExtension<PersistentVariablesSource>()[STORY_NESTED_GROUP_NAME][CHARACTER_NESTED_GROUP_NAME] as NestedVariablesGroup).Value[pCharacterName] as NestedVariablesGroup);
        }

        /// <summary>
        /// Sets the Name and Gender variables of one character group under Story.Characters ("Player",
        /// "Ally", "NPC1", "Suspect"...), so smart strings such as "{Story.Characters.Player.Name}"
        /// read them. The group must exist in the persistent variables.
        /// </summary>
        public static void UpdateCharacterLocalization(string pGroupName, string pName, Gender pGender)
        {
            // Name must be a StringVariable and Gender an IntVariable, otherwise the as-cast gives
            // null and the assignment throws; the Gender enum is stored as its int value.
            var lGroup = GetCharacterNestedVar(pGroupName).Value;
            (lGroup[NAME_VAR_NAME] as StringVariable).Value = pName;
            (lGroup[GENDER_VAR_NAME] as IntVariable).Value = (int)pGender;
        }

        /// <summary>
        /// Same as UpdateCharacterLocalization for the "Actor" group (the characters acting together),
        /// plus their Count, for plural forms; the strings refresh once for the three changes.
        /// </summary>
        public static void UpdateActorLocalization(string pName, Gender pGender, int pCount)
        {
            using (PersistentVariablesSource.UpdateScope())
            {
                UpdateCharacterLocalization(ACTOR_NESTED_GROUP_NAME, pName, pGender);
                (GetCharacterNestedVar(ACTOR_NESTED_GROUP_NAME).Value[COUNT_VAR_NAME] as IntVariable).Value = pCount;
            }
        }

        #endregion

        /// <summary>
        /// Adds each placeholder in lItems to lResult once per distinct selector path, keeping the
        /// first formatter name seen and the order of first appearance. For
        /// "{Ally.Name:gender(...)}" the selectors Ally and Name, joined by the second one's
        /// operator, give "Ally.Name" with formatter "gender".
        /// </summary>
        private static void LocalizedSmartAudioFromPlaceHolders(List<FormatItem> lItems, StringBuilder lCurrentFullSelector, List<LocalizedSmartAudio> lResult)
        {
            string lCurrentSelector;
            bool lFound = false;

            for (int i = 0; i < lItems.Count; i++)
            {
                if (lItems[i] is not Placeholder)
                    continue;

                Placeholder lPlace = lItems[i] as Placeholder;

                // The first selector is taken without an operator; each later one is preceded by
                // its own, such as '.'.
                lCurrentFullSelector.Append(lPlace.Selectors[0].RawText);
                for (int j = 1; j < lPlace.Selectors.Count; j++)
                {
                    lCurrentFullSelector.Append(lPlace.Selectors[j].Operator);
                    lCurrentFullSelector.Append(lPlace.Selectors[j].RawText);
                }
                lCurrentSelector = lCurrentFullSelector.ToString();

                for (int j = 0; j < lResult.Count; j++)
                {
                    if (lResult[j].Selector == lCurrentSelector)
                    {
                        lFound = true;
                        break;
                    }
                }

                if (!lFound)
                {
                    lResult.Add(new(lCurrentSelector, lPlace.FormatterName));
                }
                else
                {
                    // Reset so the search for the next placeholder starts as not found.
                    lFound = false;
                }

                // Cleared before recursing, so selectors inside a nested format are recorded on
                // their own, not prefixed by the enclosing placeholder's path.
                lCurrentFullSelector.Clear();

                if (lPlace.Format != null)
                {
                    LocalizedSmartAudioFromPlaceHolders(lPlace.Format.Items, lCurrentFullSelector, lResult);
                }
            }
        }

        /// <summary>
        /// Works on the entry's FormatCache, starting the recursion with an empty builder and an
        /// empty list.
        /// </summary>
        public static LocalizedSmartAudio[] GetSmartAudioParameters(StringTableEntry pEntry)
        {
            StringBuilder lSelector = new();
            List<LocalizedSmartAudio> lResult = new();

            LocalizedSmartAudioFromPlaceHolders(pEntry.FormatCache.Format.Items, lSelector, lResult);

            return lResult.ToArray();
        }

        /// <summary>
        /// Joins each parameter's FullName with '&amp;', such as
        /// "Ally.Name:gender&amp;Count:plural", with no leading separator; an entry without
        /// placeholders gives an empty string.
        /// </summary>
        public static string GetSmartAudioParametersAsString(StringTableEntry pEntry)
        {
            StringBuilder lResult = new();
            var lParams = GetSmartAudioParameters(pEntry);
            if (lParams.Length == 0)
                return string.Empty;
            lResult.Append(lParams[0].FullName);

            for (int i = 1; i < lParams.Length; i++)
            {
                lResult.Append(LocalizedSmartAudio.PARAMETER_SEPARATOR);
                lResult.Append(lParams[i].FullName);
            }

            return lResult.ToString();
        }
    }
}

/*
 * Info frame for OWH characters. It shows four secondary attributes and toggles between two
 * biography variants; toggling also re-parents the attribute layouts and changes the spacing of
 * the attribute-and-skill group. Level-ups are tentative: each increase reserves
 * NextLevelXPThreshold of XP and counts pending levels per icon in _leveledIcons. Skills preview
 * their expertise stepped once per pending level, and attributes preview ActualValue plus 5 per
 * level. A decrease undoes one level and drops the entry at zero. The confirm button stays enabled
 * while any entry remains.
 */
using SELVILIN.Extensions;
using SELVILIN.OWH;
using SELVILIN.RPG;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Tables;
using UnityEngine.UI;

namespace SELVILIN.GGJ
{
    public class OWHCharacterInfoFrame : RPGCharacterInfoFrame<Profile, Attribute, Skill, SecondaryAttribute, IOWHCharacterInfo>, ISelectHandler
    {
        [Header("Layout"), Space]
        [SerializeField] private RPGSecondaryAttributeLayout _physicalLayout, _resistanceLayout, _hpLayout, _xpLayout;
        [Space]
        [SerializeField] private VerticalLayoutGroup _attributesAndSkills;
        /// <summary>
        /// Spacing of _attributesAndSkills while the biography is closed; the next field applies
        /// while it is open.
        /// </summary>
        [SerializeField] private float _closedBiographySpace = 20;
        [SerializeField] private float _openBiographySpace = 30;
        private bool _isBiographyOpen;

        /// <summary>
        /// Every assignment redraws the biography and re-parents the layouts, even when the value
        /// does not change.
        /// </summary>
        public bool IsBiographyOpen
        {
            get => _isBiographyOpen;
            set
            {
                _isBiographyOpen = value;
                DisplayBiography(Biography(_chooseCharacterInfos));
                ReParentSecondaryAttributes();
            }
        }

        /// <summary>
        /// XP reserved by each tentative level.
        /// </summary>
        public override int NextLevelXPThreshold => _chooseCharacterInfos.Profile.NextLevelXP;

        protected override TableEntry Biography(IOWHCharacterInfo pCharacterInfo)
        {
            // The open flag selects which biography entry is returned for the character's name.
            return OWHCharacter.GetBiography(pCharacterInfo.Name, _isBiographyOpen);
        }

        private void UpdateSecondaryAttributes()
        {
            Profile lProfile = _chooseCharacterInfos.Profile;
            _physicalLayout.SetValue(lProfile.Physical.Value.ToString());
            _resistanceLayout.SetValue(lProfile.Resistance.Value.ToString());
            _hpLayout.SetValue(lProfile.Hp.ToString());
            _xpLayout.SetValue(lProfile.Xp.ToString());
        }

        private void ReParentSecondaryAttributes()
        {
            _physicalLayout.ReParent(_isBiographyOpen);
            _resistanceLayout.ReParent(_isBiographyOpen);
            _hpLayout.ReParent(_isBiographyOpen);
            _xpLayout.ReParent(_isBiographyOpen);
            _attributesAndSkills.spacing = _isBiographyOpen ? _openBiographySpace : _closedBiographySpace;
        }

        protected override void OnLevelIncrease(RPGIcon pIcon)
        {
            // Example: with Xp 250 and a threshold of 100, two increases set _levelingXP to 200,
            // and 50 is displayed.
            _levelingXP += NextLevelXPThreshold;
            _xpLayout.SetColor(_levelingXpColor);
            int lDisplayXp = _chooseCharacterInfos.Profile.Xp - _levelingXP;
            _xpLayout.SetValue(lDisplayXp.ToString());
            UpdateFrameMode(lDisplayXp);

            // An existing entry is bumped here; an icon without one gets a new entry below,
            // holding whatever LevelModifier its constructor sets.
            int lModifierIndex = _leveledIcons.FindIndex(x => x.Icon == pIcon);
            LevelUpIconModifier lModifier = null;
            if (lModifierIndex >= 0)
            {
                lModifier = _leveledIcons[lModifierIndex];
                lModifier.LevelModifier++;
            }
            if (pIcon is GGJSkillIcon lSkillIcon)
            {
                if (lModifierIndex < 0)
                {
                    lModifier = new LevelUpIconModifier(lSkillIcon);
                    _leveledIcons.Add(lModifier);
                }
                SkillExpertise.Expertise lExpertise = lSkillIcon.Skill.Exp;
                // Starts from the skill's current expertise and steps forward once per pending
                // level.
                for (int i = 0; i < lModifier.LevelModifier; i++)
                {
                    lExpertise = SkillExpertise.GetNextExpertise(lExpertise);
                }
                lSkillIcon.TempLevelUp(lExpertise);
            }
            else if (pIcon is GGAttributeIcon lAttributeIcon)
            {
                if (lModifierIndex < 0)
                {
                    lModifier = new LevelUpIconModifier(lAttributeIcon);
                    _leveledIcons.Add(lModifier);
                }
                // Example: ActualValue 40 with two pending levels previews 50.
                int lAttributeValue = lAttributeIcon.Attribute.ActualValue + lModifier.LevelModifier * 5;
                lAttributeIcon.TempLevelUp(lAttributeValue);
            }
            else
            {
                LogManager.Gameplay.LogError("Level Increase", $"Icon isn't a Skill nor an Attribute: {pIcon.GetType()}");
                return;
            }

            _confirmButton.interactable = true;
        }

        protected override void OnLevelDecrease(RPGIcon pIcon)
        {
            _levelingXP -= NextLevelXPThreshold;
            if (_leveledIcons.Count <= 0)
            {
                _xpLayout.ResetColor();
            }
            int lDisplayXp = _chooseCharacterInfos.Profile.Xp - _levelingXP;
            _xpLayout.SetValue(lDisplayXp.ToString());
            UpdateFrameMode(lDisplayXp);

            int lModifierIndex = _leveledIcons.FindIndex(x => x.Icon == pIcon);
            // The icon is expected to hold an entry from an earlier increase.
            LevelUpIconModifier lModifier = _leveledIcons[lModifierIndex];
            lModifier.LevelModifier--;
            // While levels remain, the icon keeps its decrease control and previews the reduced
            // level; at zero, the entry is removed and the icon shows its real value.
            bool lDecrease = lModifier.LevelModifier > 0;
            if (!lDecrease)
            {
                _leveledIcons.RemoveAt(lModifierIndex);
            }
            pIcon.EnableDecrease(lDecrease);
            if (pIcon is GGJSkillIcon lSkillIcon)
            {
                if (!lDecrease)
                {
                    lSkillIcon.TempLevelUp(lSkillIcon.Skill.Exp, false);
                }
                else
                {
                    SkillExpertise.Expertise lExpertise = lSkillIcon.Skill.Exp;
                    for (int i = 0; i < lModifier.LevelModifier; i++)
                    {
                        lExpertise = SkillExpertise.GetNextExpertise(lExpertise);
                    }
                    lSkillIcon.TempLevelUp(lExpertise, true);
                }
            }
            else if (pIcon is GGAttributeIcon lAttributeIcon)
            {
                if (!lDecrease)
                {
                    lAttributeIcon.TempLevelUp(lAttributeIcon.Attribute.ActualValue, false);
                }
                else
                {
                    // Uses the same 5-per-level rule as the increase.
                    int lAttributeValue = lAttributeIcon.Attribute.ActualValue + lModifier.LevelModifier * 5;
                    lAttributeIcon.TempLevelUp(lAttributeValue, true);
                }
            }
            else
                LogManager.Gameplay.LogError("Level Increase", $"Icon isn't a Skill nor an Attribute: {pIcon.GetType()}");

            _confirmButton.interactable = _leveledIcons.Count > 0;
        }

        public void UpdateBiography()
        {
            // Flips the state through the property so the text and layout refresh.
            IsBiographyOpen = !_isBiographyOpen;
        }

        public override void Display(IOWHCharacterInfo pCharacterInfo)
        {
            _chooseCharacterInfos = pCharacterInfo;
            // The secondary values and layout positions are set before the base display runs with
            // the same info.
            UpdateSecondaryAttributes();
            ReParentSecondaryAttributes();
            base.Display(pCharacterInfo);
        }

        /// <summary>
        /// Switches input to UI navigation at the end of the frame in which the frame was selected.
        /// </summary>
        public async void OnSelect(BaseEventData pEventData)
        {
            await Awaitable.EndOfFrameAsync();
            SELVILIN.UserInputs.UserInputController.Instance.SwitchInputMode(SELVILIN.UserInputs.InputMode.NavigationUI);
        }
    }
}

/*
 * Character sheet frame that shows a profile's attributes, skills, portrait and biography, and
 * lets the player stage level-ups before committing them. Start subscribes to the hover and level
 * events of each attribute and skill icon, and OnDestroy removes the same handlers. Display fills
 * the icons and derives the frame mode from the profile's XP. Subclasses implement the increase
 * and decrease handlers. ConfirmLevelUp asks for confirmation, turns the entries in _leveledIcons
 * into attribute and skill lists for the profile, then clears the pending state and recomputes the
 * mode.
 */
using System;
using System.Collections.Generic;
using SELVILIN.Extensions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Tables;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace SELVILIN.RPG
{
    public abstract class RPGCharacterInfoFrame<P, A, S, SA, T> : BaseCharacterInfoFrame<T> 
        where P : BaseCharacterProfile<A, S, SA>
        where A : BaseAttribute
        where S : BaseSkill
        where SA : BaseSecondaryAttribute<A>
        where T : IRPGCharacterInfo<P, A, S, SA>
    {
        /// <summary>
        /// Display hides the level buttons. SpendingXP shows them with increase enabled.
        /// SpendingXpLocked shows them but disables increase because the XP is below the next
        /// threshold.
        /// </summary>
        public enum FrameMode
        {
            Display = 0,
            SpendingXP = 1,
            SpendingXpLocked = 2
        }
        
        #region Fields

        [Header("Game Object")]
        [SerializeField] GameObject _tooltipWindowPrefab;
        [SerializeField] ConfirmWindow _confirmWindow;

        [Header("Vars")]
        [SerializeField] protected AttributeIcon<A>[] _attributes;
        [SerializeField] protected SkillIcon<S>[] _skill;
        [SerializeField] Image _characterPortrait;
        /// <summary>
        /// The profile that ConfirmLevelUp levels up is read from this serialized field, not from
        /// the info passed to Display.
        /// </summary>
        [SerializeField] protected T _chooseCharacterInfos;

        [Space]
        [Header("XP")]
        [SerializeField] protected FrameMode _frameMode;
        [SerializeField] protected Button _confirmButton;
        [SerializeField] protected Button _backButton;
        [SerializeField] protected Button _firstXpButton;
        [SerializeField] protected Color _levelingXpColor = Color.red;
        [SerializeField] protected bool _displayBackBtn;

        [Space]
        [Header("Localization")] 
        [SerializeField] LocalizeStringEvent _biographyLocalizeStringEvent;

        /// <summary>
        /// Icons with staged levels. ConfirmLevelUp reads their LevelModifier counts, calls LevelUp
        /// on each icon and then empties the list.
        /// </summary>
        protected List<LevelUpIconModifier> _leveledIcons = new();
        TooltipWindow _tooltipWindow;
        protected int _levelingXP;

        #endregion

        #region Virtual methods

        public abstract int NextLevelXPThreshold { get; }
        protected abstract TableEntry Biography(T pCharacterInfo);
        protected abstract void OnLevelIncrease(RPGIcon pIcon);
        protected abstract void OnLevelDecrease(RPGIcon pIcon);

        #endregion

        #region Properties

        /// <summary>
        /// Created lazily under this frame's parent on first use, so Hide also creates the window
        /// if no tooltip was ever opened.
        /// </summary>
        protected TooltipWindow TooltipWindow
        {
            get
            {
                if (_tooltipWindow == null)
                {
                    _tooltipWindow = Instantiate(_tooltipWindowPrefab, transform.parent, false).GetComponent<TooltipWindow>();
                }

                return _tooltipWindow;
            }
        }

        #endregion

        #region Unity Methods

        public virtual void Start()
        {
            foreach (AttributeIcon<A> attributeIcon in _attributes)
            {
                attributeIcon.OnIconEntered += IconEntered;
                attributeIcon.OnIconExited += IconExited;
                attributeIcon.OnIncreaseLevel += OnLevelIncrease;
                attributeIcon.OnDecreaseLevel += OnLevelDecrease;
            }

            foreach (SkillIcon<S> skill in _skill)
            {
                skill.OnIconEntered += IconEntered;
                skill.OnIconExited += IconExited;
                skill.OnIncreaseLevel += OnLevelIncrease;
                skill.OnDecreaseLevel += OnLevelDecrease;
            }
        }

        /// <summary>
        /// Removes exactly the handlers Start added, so icons stop calling into this frame once it
        /// is destroyed.
        /// </summary>
        public void OnDestroy()
        {
            foreach (AttributeIcon<A> attributeIcon in _attributes)
            {
                attributeIcon.OnIconEntered -= IconEntered;
                attributeIcon.OnIconExited -= IconExited;
                attributeIcon.OnIncreaseLevel -= OnLevelIncrease;
                attributeIcon.OnDecreaseLevel -= OnLevelDecrease;
            }

            foreach (SkillIcon<S> skill in _skill)
            {
                skill.OnIconEntered -= IconEntered;
                skill.OnIconExited -= IconExited;
                skill.OnIncreaseLevel -= OnLevelIncrease;
                skill.OnDecreaseLevel -= OnLevelDecrease;
            }
        }

        #endregion

        #region Protected methods
        
        protected void DisplayBiography(TableEntry pBiography)
        {
            _biographyLocalizeStringEvent.SetEntry(pBiography.Key);
        }

        protected void IconEntered(RPGIcon pIcon)
        {
            string name;
            string description;
            // Skill icons are tested before attribute icons. Any other icon logs an error and
            // still opens the tooltip, with empty texts.
            switch (pIcon)
            {
                case SkillIcon<S> skillIcon:
                    name = skillIcon.Skill.KeyName;
                    description = skillIcon.Skill.LocalizedName;
                    break;
                case AttributeIcon<A> attributeIcon:
                    name = attributeIcon.Attribute.KeyName;
                    description = attributeIcon.Attribute.LocalizedName;
                    break;
                default:
                    LogManager.Gameplay.LogError("Icon Entered", $"Icon isn't a Skill nor an Attribute: {pIcon.GetType()}");
                    name = string.Empty;
                    description = string.Empty;
                    break;
            }

            TooltipWindow.Open(description, name, pIcon.Sprite, pIcon.GetComponent<RectTransform>(), false);
        }

        protected void IconExited(RPGIcon pIcon)
        {
            TooltipWindow.Cancel(false);
        }

        #endregion
        
        #region private methods

        void DisplayLevelsForIcon(RPGIcon pIcon)
        {
            // In Display mode the buttons are hidden. In both XP modes they are shown, and
            // EnableIncrease gets true only in SpendingXP; the icon still applies its own
            // _canIncreaseValue check.
            pIcon.HideLevels(_frameMode == FrameMode.Display);
            pIcon.EnableIncrease(_frameMode == FrameMode.SpendingXP);
        }

        void SetFrameMode(int pXp)
        {
            // Example: with NextLevelXPThreshold 100, 120 XP gives SpendingXP and 80 gives
            // SpendingXpLocked. Exactly 100 already counts as enough.
            _frameMode = pXp >= NextLevelXPThreshold
                ? FrameMode.SpendingXP
                : FrameMode.SpendingXpLocked;
        }
        #endregion
        
        #region public methods

        protected void UpdateFrameMode(int pXp)
        {
            if (_frameMode != FrameMode.Display)
            {
                SetFrameMode(pXp);
            }
            
            // Confirm is shown in both XP modes. The back button depends only on the inspector
            // flag.
            _confirmButton.gameObject.SetActive(_frameMode != FrameMode.Display);
            _backButton.gameObject.SetActive(_displayBackBtn);
            
            for (int i = 0; i < _attributes.Length; i++)
            {
                DisplayLevelsForIcon(_attributes[i]);
            }

            for (int i = 0; i < _skill.Length; i++)
            {
                DisplayLevelsForIcon(_skill[i]);
            }
        }
        
        public override void Display(T pCharacterInfo)
        {
            // Confirm starts non-interactable each time a character is shown.
            _confirmButton.interactable = false;

            UpdateFrameMode(pCharacterInfo.Profile.Xp);

            BaseCharacterProfile<A,S,SA> profile = pCharacterInfo.Profile;
            
            // Loops over the profile's counts, so _attributes and _skill need at least that many
            // icons. Any extra icons keep their previous data.
            for (int i = 0; i < profile.Attributes.Length; i++)
            {
                _attributes[i].Init(profile.Attributes[i]);
            }
            
            for (int i = 0; i < profile.Skills.Length; i++)
            {
                _skill[i].Init(profile.Skills[i]);
            }

            _characterPortrait.sprite = pCharacterInfo.Face;

            DisplayBiography(Biography(pCharacterInfo));
            
            base.Display(pCharacterInfo);
        }
        
        public async void ConfirmLevelUp()
        {
            // A result of 0 from the confirm window returns before anything changes.
            if (await _confirmWindow.DisplayConfirm("DefinitiveAction", "ConfirmLevelUpTxt") == 0)
            {
                return;
            }
            
            List<A> attributes = new();
            List<S> skills = new();

            // Example: attribute icons with LevelModifier 2 and 1 plus one skill icon with 1
            // produce three attribute entries and one skill entry.
            for (int i = 0; i < _leveledIcons.Count; i++)
            {
                RPGIcon rpgIcon = _leveledIcons[i].Icon;
                // One entry per pending level of the icon.
                for (int j = 0; j < _leveledIcons[i].LevelModifier; j++)
                switch (rpgIcon)
                {
                    // Expertise icons are matched before plain skill icons. Their skill is cast
                    // with as S, which yields null if it is not an S.
                    case SkillExpertiseIcon<SkillExpertise> expertiseIcon:
                        skills.Add(expertiseIcon.Skill as S);
                        break;
                    case SkillIcon<S> skillIcon:
                        skills.Add(skillIcon.Skill);
                        break;
                    case AttributeIcon<A> attributeIcon:
                        attributes.Add(attributeIcon.Attribute);
                        break;
                }
            }
            
            _chooseCharacterInfos.Profile.LevelUp(attributes, skills);

            // The icons show the committed values and the spent Xp is no longer pending.
            _leveledIcons.ForEach(x => x.Icon.LevelUp());
            _leveledIcons.Clear();
            _levelingXP = 0;
            // After the level-up the profile's XP may have dropped below the threshold, which
            // switches the mode to SpendingXpLocked.
            UpdateFrameMode(_chooseCharacterInfos.Profile.Xp);
        }

        public override void Hide()
        {
            base.Hide();

            TooltipWindow.Cancel(true);
        }

        #endregion
    }
}

/*
 * Runs the character-selection screen. It keeps a light's look-at constraint aimed at a named bone
 * of whichever character is being shown or selected. The confirm button is enabled only for
 * characters in an allowed list. When the game starts, it hands fixed new-game settings to the
 * loading screen found in the loading scene.
 */
using SELVILIN.Extensions;
using SELVILIN.OWH;
using SELVILIN.RPG;
using SELVILIN.Story;
using SELVILIN.UI;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.SceneManagement;

namespace SELVILIN.GGJ
{
    public class GGJChooseYourCharacter : RPGChooseYourCharacter<OWH.Profile, CharacterProfileData, Attribute, AttributeData, Attribute.AttributeType, Skill, SkillData, Skill.SkillType, SecondaryAttribute, OWHChooseCharacter, IOWHCharacterInfo, OWHCharacterInfoFrame>
    {
        /// <summary>
        /// Confirm is interactable only when the selected character's controller is one of these,
        /// compared by reference; an empty array disables confirm for every character.
        /// </summary>
        [SerializeField] private BaseCharacterController[] _allowedCharacters;
        /// <summary>
        /// Looked up by name anywhere below the character's root transform, not only among direct
        /// children.
        /// </summary>
        [SerializeField] private string _lookAtTargetBoneName = "CC_Base_Spine02";
        [SerializeField] private LookAtConstraint _lightLookAt;

        public override BaseCharacterChoose CurrentSelectedCharacter
        {
            protected set
            {
                // The base setter runs first; a null selection leaves the light aimed at its
                // previous target.
                base.CurrentSelectedCharacter = value;
                if (value != null)
                {
                    // Only constraint source 0 is retargeted; ConstraintSource is a struct, so the
                    // edited copy must be written back with SetSource.
                    ConstraintSource lSource = _lightLookAt.GetSource(0);
                    lSource.sourceTransform = value.Controller.transform.FindChildRecursivelyByName(_lookAtTargetBoneName);
                    _lightLookAt.SetSource(0, lSource);
                }
            }
        }

        public override Task DisplayCharacterInfo(BaseCharacterController pCharacter)
        {
            ConstraintSource lSource = _lightLookAt.GetSource(0);
            lSource.sourceTransform = pCharacter.transform.FindChildRecursivelyByName(_lookAtTargetBoneName);
            _lightLookAt.SetSource(0, lSource);
            return base.DisplayCharacterInfo(pCharacter);
        }

        protected override Task DisplayConfirmCharacter()
        {
            bool lAllowed = false;
            for (int i = 0; i < _allowedCharacters.Length; i++)
            {
                if (_allowedCharacters[i] == CurrentSelectedCharacter.Controller)
                {
                    lAllowed = true;
                    break;
                }
            }

            _confirmBtnSelectable.interactable = lAllowed;
            return base.DisplayConfirmCharacter();
        }

        protected override void SendStartGameData(Scene pLoadingScene)
        {
            // The LoadingScreen is searched for among the root objects of the loading scene.
            LoadingScreen lScreen = pLoadingScene.GetRootGameObjects().GetComponentInEnumerable<LoadingScreen>();
            // The story always starts with Character1 at the first chapter, whichever character
            // was picked on this screen.
            StoryCharacter.CharacterEnum lChar = StoryCharacter.CharacterEnum.Character1;
            lScreen.StartNewGame(new NewGameSettings(lChar, StoryChapter.First, true, true));
        }
    }
}

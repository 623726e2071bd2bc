/*
 * Inspector-made asset that bundles one character's sprites, model prefab, brain, profile, story
 * identity and text color. OWHPlayerCharacter.LoadPlayer reads it once to set up the player.
 * Serialized fields are exposed through read-only properties, so nothing outside the asset can
 * change them at runtime.
 */
using SELVILIN.AI;
using SELVILIN.Story;
using UnityEngine;

namespace SELVILIN.OWH
{
    [System.Serializable, CreateAssetMenu(fileName = "CharacterData", menuName = "Data/Character")]
    public class CharacterData : ScriptableObject
    {
        [field: SerializeField]
        public Sprite NormalFace { get; private set; }
        
        [field: SerializeField]
        public Sprite DiaryFace { get; private set; }
        
        [field: SerializeField]
        public Sprite MapSprite { get; private set; }
        
        [SerializeField]
        private NPCBrain _entity;
        [SerializeField]
        private Sprite[] _emotionalFace;          
        [SerializeField]
        private Sprite _dialogFace;        
        [SerializeField]
        private CharacterProfileData _profileData;         
        [SerializeField]
        private GameObject _model;        
        [SerializeField]
        private StoryCharacter.CharacterEnum _character;      
        [SerializeField]
        private Color _textColor;

        /// <summary>
        /// Both bone names go with the model's Animator into PlayerCharacterController.Load during
        /// LoadPlayer. These defaults apply unless they are overridden in the asset.
        /// </summary>
        [field: SerializeField] public string PrimaryHandTransformName { get; private set; } = "f_middle.01.R";
        [field: SerializeField] public string SecondaryHandTransformName { get; private set; } = "f_middle.01.L";

        public NPCBrain Entity => _entity;
        public Sprite[] EmotionalFace => _emotionalFace;
        /// <summary>
        /// LoadPlayer stores this as the player's normal face, while NormalFace goes to the player
        /// frame instead.
        /// </summary>
        public Sprite DialogFace => _dialogFace;
        public CharacterProfileData ProfileData => _profileData;
        public GameObject Model => _model;
        public StoryCharacter.CharacterEnum Character => _character;
        public Color TextColor => _textColor;
    }
}

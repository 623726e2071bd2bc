/*
 * An AI-driven OWH character that hides its real name until introduced. It builds its profile,
 * inventory and entity on Awake, and refreshes its face blend shapes after each emotion.
 */
using SELVILIN.Story;
using UnityEngine;

namespace SELVILIN.OWH
{
    public class OWHAICharacter : OWHCharacter
    {
        [SerializeField]
        private BlendShapeWeight _blendShapeWeight;

        /// <summary>
        /// Starts false and is only set by IntroduceMe; nothing shown resets it.
        /// </summary>
        public bool IsKnow { get; private set; }

        public override string SpeakerName
        {
            get
            {
                if (!IsKnow)
                {
                    return BaseStoryCharacter.UNKNOW_SPEAKER_NAME;
                }
                return _entity.Name;
            }
        }

        private void Awake()
        {
            _profile = new Profile(_profileData);
            _inventory.Initialise(this);
            _entity.Init();
            // Requires an AICharacterController on the same GameObject.
            _controller = GetComponent<AICharacterController>();
        }

        public override void IntroduceMe(StoryCharacter pTo)
        {
            IsKnow = true;
            // The NPC becomes known to whoever it is introduced to, but only a player records it.
            if(pTo is OWHPlayerCharacter player)
            {
                player.AddKnowedNPC(this);
            }
        }

        public override void TriggerEmotion(string pEmotion, float value)
        {
            base.TriggerEmotion(pEmotion, value);
            // Runs after the base call so the blend shapes read the updated emotion values.
            _blendShapeWeight.UpdateEmotion(this);
        }
    }
}

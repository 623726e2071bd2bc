/*
 * Base of every story character, tying together an emotional brain, an Animator and a speech
 * bubble. Name, current emotion and mood come from the brain, and initial attitudes and emotional
 * events are passed to it. PlayMoodVoice chooses one of three abstract voice hooks from the
 * brain's general state. The SetAnimationParameter overloads choose the Animator call by argument
 * type, and DisplayDialogBubble shows text above the character through the bubble canvas.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SELVILIN.AI;
using SELVILIN.Extensions;
using SELVILIN.UI;
using UnityEngine;
using UnityEngine.AI;

namespace SELVILIN.Story
{
    public abstract class StoryCharacter : BaseStoryCharacter
    {
        /// <summary>
        /// Each character holds one bit, so several can be targeted at once by OR, e.g. Man|Woman =
        /// 3. New values must stay powers of two. None is no one; Player is the player's role in a
        /// line. The game jam names Character1 and Girl are Man and Woman; they come first because
        /// a name printed for a shared value (e.g. the "AI" + name key) is the last one declared.
        /// </summary>
        [Flags]
        public enum CharacterEnum
        {
            None = 0,
            Character1 = 1,
            Girl = 2,
            Man = 1,
            Woman = 2,
            Margaret = 4,
            Albert = 8,
            Henry = 16,
            John = 32,
            Eleanor = 64,
            Thomas = 128,
            Player = 256,
            Host = 512,
            Scare = 1024
        }

        [SerializeField] protected NPCBrain _entity;

        [SerializeField]
        [Tooltip(
            "Sprite used to represent the actual emotion\r\n0 Joy\r\n1 Hope\r\n2 Relief\r\n3 Pride\r\n4 Admiration\r\n5 Sadness\r\n6 Fear\r\n7 Disappintment\r\n8 Shame\r\n9 Anger")]
        protected Sprite[] _emotionalFace;

        [SerializeField] protected CharacterEnum _charEnum;
        [SerializeField] protected Sprite _normalFace;
        [SerializeField] protected Animator _animator;
        /// <summary>
        /// Offset from the character's transform where the bubble is shown, by default 2 units up.
        /// </summary>
        [SerializeField] protected Vector3 _bubbleOffset = new Vector3(0, 2, 0);
        [SerializeField] protected bool _male;

        [SerializeField] protected BubbleCanvas _bubbleCanvas;

        private DialogBubble _dialogBubble;
        public CharacterEnum CharEnum => _charEnum;

        public EmotionalState.Emotion HigherTriggeredEmotion => _entity.HigherTriggeredEmotion;

        public NPCBrain Entity => _entity;

        public override string Name => _entity.Name;

        public override Sprite Face => _normalFace;

        public bool Male => _male;

        protected abstract void PlayBadMoodVoice();
        protected abstract void PlayGoodMoodVoice();
        protected abstract void PlayNormalMoodVoice();

        public abstract void PlayDialogVoice(DialogMessageType pType);

        public abstract  void IntroduceMe(StoryCharacter pTo);

        public void InitialiseCharacterAttitudes(Dictionary<IntelligentEntity, float> pCharacterAttitudes)
        {
            _entity.InitialiseCharacterAttitudes(pCharacterAttitudes);
        }

        /// <summary>
        /// Bad, normal or good mood voice follows the brain's Negative, Neutral or Positive state;
        /// any other state value plays nothing.
        /// </summary>
        public void PlayMoodVoice()
        {
            switch (_entity.EmotionalSimpleState)
            {
                case EmotionalState.EmotionalGeneralState.Negative:
                    PlayBadMoodVoice();
                    break;
                case EmotionalState.EmotionalGeneralState.Neutral:
                    PlayNormalMoodVoice();
                    break;
                case EmotionalState.EmotionalGeneralState.Positive:
                    PlayGoodMoodVoice();
                    break;
            }
        }

        public void TriggerEmotionnalEvent(EmotionalEvent pEvent)
        {
            _entity.ProcessEvent(pEvent);
        }

        /// <summary>
        /// Always plays the normal-mood voice, whatever the brain's state.
        /// </summary>
        public void PlayVoice()
        {
            PlayNormalMoodVoice();
        }

        public abstract Task WaitAnimatorIdle();

        public void SetAnimationParameter(string pParameterName, bool pValue)
        {
            _animator.SetBool(pParameterName, pValue);
        }

        /// <summary>
        /// With no value the parameter is fired as a trigger; with a value, C# overload resolution
        /// picks the call, so 1 reaches SetInteger and 1f reaches SetFloat.
        /// </summary>
        public void SetAnimationParameter(string pParameterName)
        {
            _animator.SetTrigger(pParameterName);
        }

        public void SetAnimationParameter(string pParameterName, int pValue)
        {
            _animator.SetInteger(pParameterName, pValue);
        }

        public void SetAnimationParameter(string pParameterName, float pValue)
        {
            _animator.SetFloat(pParameterName, pValue);
        }

        /// <summary>
        /// params accepts one line or several, and the returned task is the one the bubble canvas
        /// gives back.
        /// </summary>
        public Task DisplayDialogBubble(params string[] pText)
        {
            return _bubbleCanvas.DisplayBubble(pText, transform, _bubbleOffset, true);
        }
    }
}

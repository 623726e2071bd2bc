/*
 * Shows the end-of-game summary. Show fills localized string arguments with the player's name,
 * clue count and elapsed time. It then picks a background for the end state and played character
 * and activates the canvas. Select focuses the close button after the end of the frame, and both
 * cancel and submit act as pressing that button.
 */
using SELVILIN.OWH;
using SELVILIN.Story;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

namespace SELVILIN.GGJ
{
    public sealed class SummaryCanvas : MonoBehaviour, ICancelHandler, ISubmitHandler
    {
        [System.Serializable]
        public struct EndStatePlayerSprite
        {
            [field: SerializeField] public GameManager.EndState EndState { get; private set; }
            /// <summary>
            /// Tested as a bit mask against the player's character, so one entry can cover several
            /// characters.
            /// </summary>
            [field: SerializeField] public StoryCharacter.CharacterEnum PlayedCharacter { get; private set; }
            [field: SerializeField] public Sprite Sprite { get; private set; }
        }

        [SerializeField] private LocalizeStringEvent _selectedCharacter, _gameTime, _clues;
        [SerializeField] private Button _closeButton;
        [SerializeField] private Image _backgroundImage;
        [SerializeField] private EndStatePlayerSprite[] _endBackgroundSprites;

        public async void Select()
        {
            await Awaitable.EndOfFrameAsync();
            EventSystem.current.SetSelectedGameObject(_closeButton.gameObject);
        }

        public void Show(OWHPlayerCharacter pPlayer, GameManager.EndState pState, string pElapsedTime)
        {
            _selectedCharacter.StringReference.Arguments = new object[] { pPlayer.SpeakerName };
            _clues.StringReference.Arguments = new object[] { pPlayer.CluesCount };
            _gameTime.StringReference.Arguments = new object[] { pElapsedTime };

            for (int i = 0; i < _endBackgroundSprites.Length; i++)
            {
                // The first entry matching both the state and the character mask wins; if none
                // match, the previous sprite stays.
                if (_endBackgroundSprites[i].EndState == pState && (_endBackgroundSprites[i].PlayedCharacter & pPlayer.CharEnum) > 0)
                {
                    _backgroundImage.sprite = _endBackgroundSprites[i].Sprite;
                    break;
                }
            }

            gameObject.SetActive(true);
        }

        #region UI Inputs
        public void OnCancel(BaseEventData eventData)
        {
            // Cancel closes the screen the same way submit does.
            _closeButton.OnSubmit(eventData);
        }

        public void OnSubmit(BaseEventData eventData)
        {
            _closeButton.OnSubmit(eventData);
        }

        #endregion
    }

}

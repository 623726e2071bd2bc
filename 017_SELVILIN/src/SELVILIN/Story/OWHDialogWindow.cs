/*
 * A dialog window variant that pairs the base display with a DialogHistory panel. The panel is
 * hidden and locked while text is displayed, receives the finished texts when they are reset, and
 * closes before the story can advance. The spirit face is shown only for AI characters. Spoken
 * messages switch the speaker's IsTalking flag on at start and off after display.
 */
using System.Threading.Tasks;
using SELVILIN.Extensions;
using SELVILIN.OWH;
using TMPro;
using UnityEngine;


namespace SELVILIN.Story
{
    public class OWHDialogWindow : BaseDialogWindow
    {
        [SerializeField] private DialogHistory _history;
        [SerializeField] private GameObject _spiritFace;
        
        protected override string ALREADY_CHOOSE_PATH_SUFIX => "<sprite index=24> ";

        public override void SetSpeaker(BaseStoryCharacter pSpeaker)
        {
            base.SetSpeaker(pSpeaker);
            _spiritFace.SetActive(pSpeaker is OWHAICharacter);
        }

        protected override void StartCharacterSpeakerText()
        {
            base.StartCharacterSpeakerText();
            if (_messageType.IsSpoken())
            {
                (_speaker as OWHCharacter).IsTalking = true; //ugly to change cast to see that speaker IsTalking
            }
        }

        protected override async Task DisplayTextInternal(string pText)
        {
            // The history is locked and hidden before the base display runs and is unlocked only
            // after the await completes.
            _history.Interractable = false;
            _history.Hide();
            await base.DisplayTextInternal(pText);
            // The flag is cleared only for a non-null, non-narrator speaker on a spoken message,
            // which mirrors where StartCharacterSpeakerText set it.
            if (_speaker != null && _speaker is not Narrator && _messageType.IsSpoken())
            {
                (_speaker as OWHCharacter).IsTalking = false; 
            }
            _history.Interractable = true;
        }
        
        protected override void ResetLastTexts() //Because don't want to change the interaction between illimeted and 2-lined
        {
            // Buffered texts move into the history instead of being dropped, and the buffer is
            // then emptied.
            _history.AddContent(_lastTexts.ToArray());
            _lastTexts.Clear();
        }

        protected override void ClearText()
        {
            base.ClearText();
            _history.ClearText(TEXT_GO_NAME, _textPrefabPool);
        }

        public override void ContinueStory()
        {
            
            // When the history is open, the first continue input only closes it. A second input is
            // needed to advance.
            if (_history.gameObject.activeSelf)
            {
                _history.Hide();
                return;
            }
            base.ContinueStory();
        }
    }
}

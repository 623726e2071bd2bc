/*
 * A dialog window that tints the speaker portrait by speaker type: the narrator gets the quiet
 * colour, and any other speaker gets the speaking colour and its own face sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


namespace SELVILIN.Story
{
    public class DialogWindow : BaseDialogWindow
    {

        [Header("References"), SerializeField]
        private Image _currentFace;

        [Header("Color Parameters")]
        [SerializeField]
        private Color _quietColor;
        [SerializeField]
        private Color _speakColor;


        public override void SetSpeaker(BaseStoryCharacter pSpeaker)
        {
            base.SetSpeaker(pSpeaker);
            // The narrator case changes only the colour, so the previous sprite stays in place.
            if(_speaker is Narrator)
            {
                _currentFace.color = _quietColor;
            }
            else
            {
                _currentFace.color = _speakColor;
                _currentFace.sprite = _speaker.Face;
            }
        }

        public void HideSpeakerFace()
        {
            _currentFace.gameObject.SetActive(false);
        }

    }
}

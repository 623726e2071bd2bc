/*
 * Hides the button group while the dialogue window is open and shows it again when the window
 * closes. Characters are moved into investigation locations looked up by name. The location the
 * player character last entered is remembered, so SwipeTalkOrExamine only works after Moove has
 * placed the player somewhere.
 */
using UnityEngine;
using SELVILIN.OWH;

namespace SELVILIN.Story
{
    public class BookManager : MonoBehaviour
    {
        [SerializeField] private BaseLevel<InvestigationSpaceLocation> _level;
        [SerializeField] private OWHDialogWindow _dialogWindow;
        [SerializeField] private GameObject _buttonsparentGo;
        private InvestigationSpaceLocation _curentLocation;
        private void OnEnable()
        {
            _dialogWindow.ActiveTrigger += OnChangeActiveDialog;
        }

        /// <summary>
        /// Unsubscribes on disable and subscribes again in OnEnable, so it follows the dialogue state
        /// whenever the object is enabled.
        /// </summary>
        private void OnDisable()
        {
            _dialogWindow.ActiveTrigger -= OnChangeActiveDialog;
        }

        private void OnChangeActiveDialog(bool pActive)
        {
            if (pActive)
            {
                _buttonsparentGo.SetActive(false);
            }
            else
            {
                _buttonsparentGo.SetActive(true);
            }
        }

        /// <summary>
        /// Every listed character enters the named location in order. _curentLocation changes only
        /// when a player character is among them.
        /// </summary>
        public void Moove(string pLocation, params OWHCharacter[] pCharacters )
        {
            InvestigationSpaceLocation lLocation = _level.GetLocation(pLocation);

            for(int i = 0; i < pCharacters.Length; i++)
            {
                if(pCharacters[i] is OWHPlayerCharacter)
                {
                    _curentLocation = lLocation;
                }
                lLocation.CharacterEnter(pCharacters[i]);
            }
        }

        public void SwipeTalkOrExamine()
        {
            _curentLocation.SwapActiveNPC();
        }
    }
}

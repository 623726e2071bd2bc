using System;
using System.Text;
using SELVILIN.Clues;
using SELVILIN.Extensions;
using SELVILIN.OWH;
using TMPro;
using UnityEngine;

namespace SELVILIN.GGJ
{
    /// <summary>
    /// The diary screen: the characters the player has met and the clues found, each with its diary
    /// text; opening it marks them as viewed. GameCanvas opens and closes it only through OnActive
    /// and OnDeactive, so they show and hide the object, as the map does.
    /// </summary>
    public class DiaryCanvas : MonoBehaviour, IActiveGoTrigger
    {
        [SerializeField] private OWHPlayerCharacter _player;
        [SerializeField] private TMP_Text _entriesTxt;

        public Action<bool> ActiveTrigger { get; set; }

        /// <summary>
        /// The diary starts closed.
        /// </summary>
        public void Init()
        {
            gameObject.SetActive(false);
        }

        public void OnActive()
        {
            gameObject.SetActive(true);
            ShowEntries();
            AudioManager.Instance.PlayOpenFrame();
            ActiveTrigger?.Invoke(true);
        }

        public void OnDeactive()
        {
            AudioManager.Instance.PlayCloseFrame();
            gameObject.SetActive(false);
            ActiveTrigger?.Invoke(false);
        }

        private void ShowEntries()
        {
            if (_player == null || _entriesTxt == null)
            {
                return;
            }
            StringBuilder lEntries = new StringBuilder();
            foreach (OWHAICharacter lNpc in _player.KnowedNPC)
            {
                lEntries.AppendLine(lNpc.Name + ": " + lNpc.DiaryEntry?.GetLocalizedString());
                _player.ViewNPC(lNpc);
            }
            foreach (Clue lClue in _player.FoundedClues)
            {
                lEntries.AppendLine(lClue.LocalizedName + ": " + lClue.LocalizedDescription);
                _player.ViewClue(lClue);
            }
            _entriesTxt.SetText(lEntries.ToString().TrimEnd());
        }
    }
}

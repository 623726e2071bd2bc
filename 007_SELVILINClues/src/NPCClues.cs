/*
 * Holds one character's linked clues and the clue IDs that character has been asked about, and
 * builds the divert path the story system follows for each question.
 */
namespace SELVILIN.Clues
{
    using SELVILIN.Story;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;

    [System.Serializable]
    public class NPCClues
    {
        public static string CHARACTER_SUFFIX = "_Present";
        public static string SUFFIX_UNKNOWN = "Unknown";

        [field: SerializeField]
        public StoryCharacter.CharacterEnum Character { get; private set; }

        [field: SerializeField]
        public Clue[] CluesRelated { get; private set; }

        /// <summary>
        /// This list has no SerializeField, so Unity does not serialize it, and the asked IDs exist
        /// only in memory.
        /// </summary>
        private List<uint> _cluesAsked = new List<uint>();

        /// <summary>
        /// Will return a divert message calling a string containing Character and ClueId in order for the StoryManager to find it.
        /// </summary>
        public string AskAboutClue(uint pClueId)
        {
            // Each ID is stored once, whether or not it is linked to this character.
            if (!_cluesAsked.Contains(pClueId))
            {
                _cluesAsked.Add(pClueId);
            }

            StringBuilder divertMessage = new StringBuilder(Character.ToString());
            divertMessage.Append(CHARACTER_SUFFIX);
            divertMessage.Append(".");
            divertMessage.Append(Clue.CLUE_PREFIX);
            // The object cast gives both branches a common type; for a character value X, linked
            // clue 5 gives "X_Present.Clue_5" and an unlinked clue gives "X_Present.Clue_Unknown".
            divertMessage.Append(IsClueLinked(pClueId) ? (object)pClueId : SUFFIX_UNKNOWN);
            return divertMessage.ToString();
        }

        public bool IsClueLinked(uint pClueId)
        {
            foreach (Clue clue in CluesRelated)
            {
                if (clue.ID.Equals(pClueId))
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasBeenAskedAbout(uint pClueIndex)
        {
            return _cluesAsked.Contains(pClueIndex);
        }
    }
}

/*
 * Routes clue questions to the NPCClues entry whose character matches, and returns either its
 * divert path or whether that character was asked about a clue. A missing character is logged as a
 * gameplay error instead of throwing.
 */
namespace SELVILIN.Clues
{
    using SELVILIN.Story;
    using UnityEngine;

    [System.Serializable]
    public class NPCCluesReaction
    {
        [SerializeField]
        protected NPCClues[] CluesForNPC;

        private int GetNPCIndexForClues(StoryCharacter.CharacterEnum pChar)
        {
            // Returns the first matching index, so a character listed twice only ever uses its
            // earlier entry; -1 means no entry matched.
            int index = -1;

            for (int i = 0; i < CluesForNPC.Length; i++)
            {
                if (CluesForNPC[i].Character.Equals(pChar))
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// Will return a divert message calling a string containing Character and ClueId in order for the StoryManager to find it.
        /// </summary>
        public string NPCGetClueDivert(StoryCharacter.CharacterEnum pChar, uint pClueId)
        {
            int index = GetNPCIndexForClues(pChar);

            if (index < 0)
            {
                LogManager.Gameplay.LogError("NPC and Clues", string.Format("Ask about Clue {0}: There is no character found for {1}.", pClueId, pChar));
                // Callers get null instead of a divert path, and nothing is recorded as asked.
                return null;
            }

            return CluesForNPC[index].AskAboutClue(pClueId);
        }


        public bool NPCAskedAboutClue(StoryCharacter.CharacterEnum pChar, uint pClueId)
        {
            int index = GetNPCIndexForClues(pChar);

            if (index < 0)
            {
                LogManager.Gameplay.LogError("NPC and Clues", string.Format("HasBeenAskedAbout {0}: There is no character found for {1}.", pClueId, pChar));
                // An unknown character counts as never asked.
                return false;
            }

            return CluesForNPC[index].HasBeenAskedAbout(pClueId);
        }
    }
}

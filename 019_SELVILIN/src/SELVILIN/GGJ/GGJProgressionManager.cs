/*
 * Abstract progression base for these chapters that extends clue parameters. GetParamsForClue
 * copies the base parameters and appends two booleans: whether the player is the Girl character
 * and whether pChar is the murderer. For example, base parameters {a, b} become {a, b, true,
 * false} for a Girl player asking about someone who is not the murderer.
 */
using SELVILIN.Async;
using SELVILIN.OWH;
using SELVILIN.Story;
using UnityEngine;

namespace SELVILIN.GGJ
{
    public abstract class GGJProgressionManager : Story3DProgressionManager<CharacterManager, OWHPlayerCharacter, OWHAICharacter, OWHCharacter, InvestigationSpaceLocation>
    {
        [Header("Other")]
        [SerializeField]
        protected OWHDialogWindow _dialogWindow;
        [SerializeField]
        protected InputManager _inputManager;
        [SerializeField]
        private GameCanvas _gameCanvas;
        [SerializeField]
        private GGJLevel _manorLevel;

        public override object[] GetParamsForClue(StoryCharacter.CharacterEnum pChar, uint pClueId)
        {
            object[] lObjs = base.GetParamsForClue(pChar, pClueId);
            // Two extra slots at the end; the base values keep their positions, so consumers can
            // keep indexing them as before.
            object[] lResultObjs = new object[lObjs.Length + 2];
            for (int i = 0; i < lObjs.Length; i++)
            {
                lResultObjs[i] = lObjs[i];
            }
            lResultObjs[lResultObjs.Length - 2] = _characterManager.Player.CharEnum == SELVILIN.Story.StoryCharacter.CharacterEnum.Girl;
            lResultObjs[lResultObjs.Length - 1] = _characterManager.Murder.CharEnum == pChar;
            return lResultObjs;
        }
    }
}

/*
 * Extends story progression to 3D scenes. The character manager's NPCs are placed at their start
 * locations for the current story point, and clue conversations go through the NPC clue table to
 * the story manager as Ink diverts.
 */
using SELVILIN.OWH;
using SELVILIN.Story;
using UnityEngine;

using SELVILIN.Clues;

public abstract class Story3DProgressionManager<CM, P, A, C, S> : StoryProgressionManager<S> where CM : Character3DMooveManager<P, A, C> where P : C where A : C where C : OWHCharacter where S : SpaceLocation3D
{
    [SerializeField] protected CM _characterManager;
    [Header("NPC and Clues")]
    [SerializeField] protected NPCCluesReaction _cluesForNPC;
    protected override void MoveNPCCharacterInStartSceneLocation()
    {
        S lLocation;
        for (int p = 0; p < _characterManager.NPC.Length; p++)
        {
            // Reset for each NPC so a location found for the previous one is not reused. The first
            // start entry that gives a location wins, and an NPC with no location is left in
            // place.
            lLocation = default;
            for (int x = 0; x < _characterStartSceneLocations.Length; x++)
            {

                lLocation = _characterStartSceneLocations[x].GetLocation(_characterManager.NPC[p].CharEnum, _currentStoryPoint);
                if (lLocation != null)
                {
                    break;
                }
            }
            if (lLocation != null)
                lLocation.CharacterEnter(_characterManager.NPC[p]);
        }
    }

    public void ReadClueDivert(StoryCharacter.CharacterEnum pChar, uint pClueId)
    {
        object[] lParams = GetParamsForClue(pChar, pClueId);
        string divert = _cluesForNPC.NPCGetClueDivert(pChar, pClueId);
        // When there is no divert for this character and clue, nothing is read.
        if (divert != null)
        {
            _storyManager.ReadDiverts(divert, true, lParams);
        }
    }

    public bool NPCAskedAboutClue(StoryCharacter.CharacterEnum pChar, uint pClueId)
    {
        return _cluesForNPC.NPCAskedAboutClue(pChar, pClueId);
    }

    public virtual object[] GetParamsForClue(StoryCharacter.CharacterEnum pChar, uint pClueId)
    {
        return new object[] { NPCAskedAboutClue(pChar, pClueId) };
    }
}

/*
 * Base event manager for these chapters, holding serialized manager and camera references for
 * subclasses. Init runs the generic character event setup and then stores the character manager's
 * NPC1 as the ally, so _ally is null until Init has run.
 */
using UnityEngine;
using Unity.Cinemachine;
using SELVILIN.OWH;

namespace SELVILIN.GGJ
{
    public class GGJEventManager : EventCharacter3DManager<CharacterManager, OWHPlayerCharacter, OWHAICharacter, OWHCharacter>
    {
        [Header("Manager Refs")]
        [SerializeField] protected WorldManager _worldManager;
        [SerializeField] protected TimeManager _timeManager;
        [SerializeField] protected Story.StoryManager _storyManager;
        [SerializeField] protected GameCanvas _gameCanvas;
        [SerializeField] protected GameManager _gameManager;
        [SerializeField] protected CinemachineCamera _camera;

        protected OWHAICharacter _ally;

        public override void Init(CharacterManager pCharacterManager)
        {
            base.Init(pCharacterManager);

            _ally = _characterManager.NPC1;
        }
    }
}

/*
 * Drives chapter-one story events on the theater stage: opening the curtain, moving to the reef
 * stage, enabling choice colliders and toggling spotlights. Init comes from the base event
 * manager, which picks the ally used by TeleportPCGroupAtStart. OpenCurtain replaces the
 * serialized Beach with the one found under the theater after loading, and ActivateChoice1,
 * ActivateChoice2 and TakeCoconut all read that reference, so OpenCurtain has to finish before
 * them. ActivateChoice3 and ActivateChoice4 look up the Reef again each time they are called.
 */
using UnityEngine;
using System.Threading.Tasks;
using Object = UnityEngine.Object;
using SELVILIN.OWH;
using SELVILIN.Async;

namespace SELVILIN.GGJ
{
    public class GGJCh1EventManager : GGJEventManager
    {
        [SerializeField]
        protected GGJLevel _level;

        [SerializeField]
        protected Theater _theaterScene;

        [SerializeField]
        private DebugManager _debugManager;

        [Header("Outside")]
        [SerializeField] private Beach _beach;
        [SerializeField] private Reef _reef;

        private async void ResumeDialog()
        {
            await Awaitable.WaitForSecondsAsync(0.5f);
            _storyManager.ResumeDialog();
        }

        private void ActivateNPCTrigger(bool pActivate)
        {
            _ally.GetComponent<BoxCollider>().enabled = pActivate;
            _ally.GetComponent<CharacterController>().enabled = pActivate;
        }

        /// <summary>
        /// Sets enabled on every collider in the array; an empty array changes nothing. All shown
        /// callers pass true, so choices only ever add triggers.
        /// </summary>
        private void ActivateTriggers(Collider[] pChoicetriggers, bool pActivate)
        {
            for (int i = 0; i < pChoicetriggers.Length; i++)
            {
                pChoicetriggers[i].enabled = pActivate;
            }
        }

        public override void Init(CharacterManager pCharacterManager)
        {
            base.Init(pCharacterManager);
        }

        public void TeleportPCGroupAtStart()
        {
            // Moves both the player and the ally to the level's spawn location; _ally is assigned
            // in the base Init, so Init must run first.
            _level.Moove(_level.SpawnLocation, _player, _ally);
        }
        
        public async Task OpenCurtain()
        {
            _theaterScene.StartShow();
            
            // Polls until the theater stops loading, so the lookup below searches the newly loaded
            // stage.
            await AsyncUtility.WaitUntil(() => !_theaterScene.IsLoading);
            // If no Beach is found under the theater the field becomes null, and the choice and
            // coconut methods that read it would throw.
            _beach = _theaterScene.GetComponentInChildren<Beach>();
        }

        /// <summary>
        /// Switches the music and advances the theater without waiting for the load, unlike
        /// OpenCurtain.
        /// </summary>
        public void GoToReefScreen()
        {
            AudioManager.Instance.PlayGameMusic2();
            _theaterScene.GoToNextScene();
        }

        public async void EndGame()
        {
            // Returns to the main menu only after the canvas is no longer in dialog.
            await AsyncUtility.WaitUntil(() => !_gameCanvas.InDialog);

            _gameCanvas.ReturnToMainMenu();
        }

        public void ActivateChoice1()
        {
            ActivateTriggers(_beach.Choice1Colliders, true);

            SpotlightFishnetOn();
        }

        public void ActivateChoice2()
        {
            // Sets the story scene to MURDER first, then moves the spotlight from the fishnet to
            // the coconut tree; the choice-1 colliders enabled earlier are left enabled.
            _gameManager.ChangeScene(SELVILIN.Extensions.StoryScene.MURDER);

            SpotlightFishnetOff();
            ActivateTriggers(_beach.Choice2Colliders, true);

            SpotlightCoconutTreeOn();
        }

        public void TakeCoconut()
        {
            _beach.ChopCoconut();
        }

        public void ActivateChoice3()
        {
            _gameManager.ChangeScene(SELVILIN.Extensions.StoryScene.ReefPlant);

            // The reef is the stage loaded by GoToReefScreen.
            _reef = _theaterScene.GetComponentInChildren<Reef>();
            ActivateTriggers(_reef.Choice3Colliders, true);
            SpotlightCoconutTreeOn();
        }

        public void ActivateChoice4()
        {
            // Same steps as choice 3, but with the ReefPlank story scene and the choice-4
            // colliders.
            _gameManager.ChangeScene(SELVILIN.Extensions.StoryScene.ReefPlank);

            _reef = _theaterScene.GetComponentInChildren<Reef>();
            ActivateTriggers(_reef.Choice4Colliders, true);
            SpotlightCoconutTreeOn();
        }

        /// <summary>
        /// Each spotlight method sets one theater light, chosen by enum, on or off.
        /// </summary>
        public void SpotlightPlayerOn()
        {
            _theaterScene.SetLight(ETheatreLights.BeachFollowPlayer, true);
        }

        public void SpotlightPlayerOff()
        {
            _theaterScene.SetLight(ETheatreLights.BeachFollowPlayer, false);
        }

        public void SpotlightSpiritOn()
        {
            _theaterScene.SetLight(ETheatreLights.BeachSpirit, true);
        }

        public void SpotlightSpiritOff()
        {
            _theaterScene.SetLight(ETheatreLights.BeachSpirit, false);
        }

        public void SpotlightFishnetOn()
        {
            _theaterScene.SetLight(ETheatreLights.BeachFishnet, true);
        }

        public void SpotlightFishnetOff()
        {
            _theaterScene.SetLight(ETheatreLights.BeachFishnet, false);
        }

        public void SpotlightCoconutTreeOn()
        {
            _theaterScene.SetLight(ETheatreLights.BeachCoconutTree, true);
        }

        public void SpotlightCoconutTreeOff()
        {
            _theaterScene.SetLight(ETheatreLights.BeachCoconutTree, false);
        }
    }
}

/*
 * Adapts the generic 3D character manager to OWH characters. It maps story roles onto NPC slots,
 * finds the Host while loading NPCs, and loads the chosen player's data through Addressables. It
 * also drives which way characters face during dialog. When a speaker addresses a group, a shared
 * focus transform is moved to the listeners' average look target. The speaker turns toward that
 * point while everyone else in the dialog turns toward the speaker. When the player is addressed,
 * the speaker faces the player instead. StopDialog releases these rotations, and emotional events
 * fan out to every character currently in the dialog.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SELVILIN.AI;
using SELVILIN.Async;
using SELVILIN.Extensions;
using SELVILIN.Story;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace SELVILIN.OWH
{
    public class CharacterManager : Character3DMooveManager<OWHPlayerCharacter, OWHAICharacter, OWHCharacter>
    {
        /// <summary>
        /// Shared focus point for group speech; its position is overwritten before the speaker is
        /// turned toward it.
        /// </summary>
        [SerializeField]
        private Transform _talkToAllTransfrom;

        public OWHAICharacter InitialVictim { get { return NPC2; } }

        public OWHAICharacter Murder { get { return NPC3; } }

        public OWHAICharacter Victim { get { return NPC4; } }

        public OWHAICharacter Host { get; private set; }

        protected override void TalkToCharacters(OWHCharacter pSpeaker, IList<OWHCharacter> pCharacters)
        {
            // Must run before the speaker's DialogRotate below, otherwise the speaker would face
            // the previous conversation's focus point.
            UpdateTalkToAllPosition(pSpeaker, pCharacters);
            // Rotations use the base class's dialog list, while the focus point is averaged over
            // pCharacters.
            for (int i = 0; i < _charactersInDialog.Count; i++)
            {
                if (_charactersInDialog[i] != pSpeaker)
                {
                    _charactersInDialog[i].DialogRotate(pSpeaker.Controller.TargetToBeLooked);
                }
            }
            pSpeaker.DialogRotate(_talkToAllTransfrom);
        }

        private void UpdateTalkToAllPosition(OWHCharacter pSpeaker, IList<OWHCharacter> pCharacters)
        {
            Vector3 dir = new Vector3();
            int total = 0;
            for (int i = 0; i < pCharacters.Count; i++)
            {
                if (pCharacters[i] != pSpeaker)
                {
                    dir += pCharacters[i].Controller.TargetToBeLooked.position;
                    total++;
                }
            }

            // Two listeners looking from (0,1,0) and (2,1,4) give (1,1,2). With no other
            // listeners, a point two units ahead keeps the speaker facing forward.
            dir = (total == 0) ? (pSpeaker.transform.position + pSpeaker.transform.forward * 2) : dir / total;
            _talkToAllTransfrom.position = dir;
        }

        protected override bool UpdateDialogMessageType(DialogMessageType pMessageType)
        {
            return pMessageType.IsSpoken();
        }

        protected override void UpdateTalkingToPlayer(OWHCharacter pSpeaker)
        {
            for (int i = 0; i < _charactersInDialog.Count; i++)
            {
                if (_charactersInDialog[i] != pSpeaker)
                {
                    _charactersInDialog[i].DialogRotate(pSpeaker.Controller.TargetToBeLooked);
                }
                else
                {
                    // The speaker is the only one who turns toward the player.
                    _charactersInDialog[i].DialogRotate(_player.Controller.TargetToBeLooked);
                }
            }
        }
        public override void LoadCharacters()
        {
            base.LoadCharacters();
            for (int i = 0; i < _npcCharacters.Length; i++)
            {
                // If several NPCs carry the Host value, the last one wins; if none do, Host stays
                // null.
                if (_npcCharacters[i].CharEnum == StoryCharacter.CharacterEnum.Host)
                {
                    Host = _npcCharacters[i];
                }
                // Every NPC is loaded here, after the base class has set up the character arrays.
                _npcCharacters[i].Load();
            }
        }

        public override async Task InitChoosedPlayer(StoryCharacter.CharacterEnum pPlayer)
        {
            // The address key is the enum name plus "Data", so a value named X loads the asset
            // keyed XData.
            AsyncOperationHandle<CharacterData> playerDataOp = Addressables.LoadAssetAsync<CharacterData>(pPlayer.ToString() + "Data");
            // Result is only valid once the operation completes, so LoadPlayer has to wait.
            await playerDataOp.WaitAsyncOp();
            _player.LoadPlayer(playerDataOp.Result);
            // Released when the player is destroyed: the player keeps the data's model instance,
            // faces and sprites, and releasing earlier can unload the bundle that holds them.
            _player.destroyCancellationToken.Register(() => Addressables.Release(playerDataOp));
        }

        public override void StopDialog()
        {
            for (int i = 0; i < _charactersInDialog.Count; i++)
            {
                _charactersInDialog[i].StopDialogRotate();
            }
        }

        public override void ChangeSpeakerNarrator()
        {
        }

        public override Task TriggerEmotionalEventForDialogCharacters(EmotionalEvent pEvent)
        {
            foreach (OWHCharacter character in _charactersInDialog)
            {
                character.TriggerEmotionnalEvent(pEvent);
            }
            // All reactions are triggered synchronously, so an already completed task is returned.
            return Task.CompletedTask;
        }
    }
}

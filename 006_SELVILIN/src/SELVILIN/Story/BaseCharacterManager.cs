/*
 * Loads and holds the player and a set of NPC characters for a story scene, and hands dialog
 * speaker changes on to subclasses. InitChoosedCharacter starts the subclass's player setup and
 * loads one Addressables prefab per requested NPC, keyed by "AI" plus the enum name. It
 * instantiates each under the spawn transform, waits for the player and for every NPC to have
 * awoken, then hides the spawn. LoadCharacters has to run after that, because it seeds each
 * character's attitude table from _player and _npcCharacters. ChangeSpeakerCharacter asks the
 * subclass whether the message type applies, then dispatches on the receiver type, using the list
 * kept by AddCharacterToDialog and RemoveCharacterToDialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SELVILIN.AI;
using SELVILIN.Async;
using SELVILIN.Extensions;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using Object = UnityEngine.Object;

namespace SELVILIN.Story
{
    public abstract class BaseCharacterManager<P, A, C> : MonoBehaviour
        where P : C where A : C where C : StoryCharacter
    {
        /// <summary>
        /// Holds the single values that CharacterEnumFlagsToArray tests one by one against a mask;
        /// as a static field of a generic class it is computed once per closed generic type and
        /// shared by all its instances.
        /// </summary>
        public static StoryCharacter.CharacterEnum[] CharactersEnum =
          EnumUtility.FlagsToArray<StoryCharacter.CharacterEnum>();

        [SerializeField] protected P _player;
        /// <summary>
        /// Parent of every loaded NPC clone; it is deactivated once all of them have awoken.
        /// </summary>
        [SerializeField] private Transform _npcSpawn;

        //our characters in room
        protected A[] _npcCharacters;

        public P Player => _player;

        public A[] NPC => _npcCharacters;

        /// <summary>
        /// These are fixed slots by load order, so NPC3 is the third entry of the array passed to
        /// InitChoosedCharacter. A slot beyond the loaded count throws IndexOutOfRangeException,
        /// and reading any slot before loading throws because the array is still null.
        /// </summary>
        public A NPC1 => _npcCharacters[0];
        public A NPC2 => _npcCharacters[1];
        public A NPC3 => _npcCharacters[2];
        public A NPC4 => _npcCharacters[3];
        public A NPC5 => _npcCharacters[4];
        public A NPC6 => _npcCharacters[5];
        public A NPC7 => _npcCharacters[6];
        public A NPC8 => _npcCharacters[7];
        public A NPC9 => _npcCharacters[8];

        public StoryCharacter.CharacterEnum NPCEnum
        {
            get
            {
                // Starts from None and ORs in every NPC's bit; for example, Margaret (4) and
                // Albert (8) give 12, and with no NPC the result stays None.
                StoryCharacter.CharacterEnum lEnum = 0;
                for (int i = 0; i < _npcCharacters.Length; i++)
                {
                    lEnum |= _npcCharacters[i].CharEnum;
                }

                return lEnum;
            }
        }

        /// <summary>
        /// Every character receives this same dictionary instance, keyed by the player's and each
        /// NPC's Entity, all at 0. Add throws ArgumentException if two characters share one Entity.
        /// </summary>
        private void InitCharactersBrain()
        {
            var lCharacterAttitudes = new Dictionary<IntelligentEntity, float>();
            const float lBaseAttitudeValue = 0; //0: Neutral, -100: Absolute Hate, 100: Full Friendliness
            lCharacterAttitudes.Add(_player.Entity, lBaseAttitudeValue);
            for (int i = 0; i < _npcCharacters.Length; i++)
            {
                lCharacterAttitudes.Add(_npcCharacters[i].Entity, lBaseAttitudeValue);
            }

            ForEachCharacter(pChar => pChar.InitialiseCharacterAttitudes(lCharacterAttitudes));
        }

        protected virtual void UpdateTalkingToSelf(C pSpeaker) { }

        public async Task InitChoosedCharacter(StoryCharacter.CharacterEnum pPlayer,
            StoryCharacter.CharacterEnum[] pCharacters)
        {
            //load
            Task lChoosePLayer = InitChoosedPlayer(pPlayer);

            // All loads are started before the first await, so they progress side by side while
            // the loop below collects results in order.
            var lAIPrefab = new AsyncOperationHandle<GameObject>[pCharacters.Length];
            for (int i = 0; i < pCharacters.Length; i++)
            {
                lAIPrefab[i] = Addressables.LoadAssetAsync<GameObject>("AI" + pCharacters[i]);
            }

            _npcCharacters = new A[pCharacters.Length];
            for (int i = 0; i < pCharacters.Length; i++)
            {
                await lAIPrefab[i].WaitAsyncOp();

                // The clone is parented under _npcSpawn. If the prefab has no A component,
                // GetComponent returns null and the Register call below throws.
                _npcCharacters[i] = Instantiate(lAIPrefab[i].Result, _npcSpawn).GetComponent<A>();

                // The handle is released when the clone is destroyed: releasing it earlier can
                // unload the bundle that holds the clone's meshes and materials.
                AsyncOperationHandle<GameObject> lHandle = lAIPrefab[i];
                _npcCharacters[i].destroyCancellationToken.Register(() => Addressables.Release(lHandle));
            }

            //wait for player
            await lChoosePLayer;

            //awake npc characters
            bool lAwaken = _npcCharacters.Length == 0;
            // Polls once per frame. The inner loop stops at the first NPC not yet awake, so the
            // flag is true only when all are; with no NPC there is nothing to wait for.
            while (lAwaken == false)
            {
                await AsyncUtility.WaitForUpdate;
                for (int lIndex = 0; lIndex < _npcCharacters.Length; lIndex++)
                {
                    lAwaken = _npcCharacters[lIndex].didAwake;
                    if (lAwaken == false)
                        break;
                }
            }

            // Deactivating the spawn also hides every NPC parented under it. Waiting for didAwake
            // first matters because Unity does not run Awake on objects that are inactive in the
            // hierarchy.
            _npcSpawn.gameObject.SetActive(false);
        }


        public abstract Task InitChoosedPlayer(StoryCharacter.CharacterEnum pPlayer);

        public abstract Task TriggerEmotionalEventForDialogCharacters(EmotionalEvent pEvent);

        /// <summary>
        /// The base body has no await, so the attitudes are set before it returns; it reads
        /// _npcCharacters, so it must come after InitChoosedCharacter.
        /// </summary>
        public virtual async void LoadCharacters()
        {
            InitCharactersBrain();
        }

        /// <summary>
        /// Targets for the MultiCharacters receiver type; Add keeps duplicates and Remove drops
        /// only the first matching entry.
        /// </summary>
        protected List<C> _charactersInDialog = new List<C>();

        /// <summary>
        /// Runs synchronously despite the Task return type, and the returned task is always already
        /// complete.
        /// </summary>
        public Task AddCharacterToDialog(C pCharacter)
        {
            _charactersInDialog.Add(pCharacter);
            return Task.CompletedTask;
        }

        public Task RemoveCharacterToDialog(C pCharacter)
        {
            _charactersInDialog.Remove(pCharacter);
            return Task.CompletedTask;
        }

        public virtual void ChangeSpeakerCharacter(C pSpeaker, DialogMessageReceiverType pReceiverType,
            DialogMessageType pMessageType, StoryCharacter.CharacterEnum pCharacters)
        {
            Debug.Log(
                $"ChangeSpeakerCharacter Speaker: {pSpeaker.Name} Receiver Type:{pReceiverType} Message Type:{pMessageType} Target: {pCharacters}");
            // When the subclass returns false for the message type, nothing is dispatched; an
            // unknown receiver type throws only after that check passes.
            if (UpdateDialogMessageType(pMessageType))
                switch (pReceiverType)
                {
                    case DialogMessageReceiverType.Player:
                        UpdateTalkingToPlayer(pSpeaker);
                        break;
                    case DialogMessageReceiverType.Self:
                        UpdateTalkingToSelf(pSpeaker);
                        break;
                    case DialogMessageReceiverType.Characters:
                        // For example, Margaret|Albert (12) becomes an array holding those two
                        // characters, each looked up separately.
                        TalkToCharacters(pSpeaker, CharacterEnumFlagsToArray(pCharacters));
                        break;
                    case DialogMessageReceiverType.MultiCharacters:
                        // Passes the list itself rather than a copy.
                        TalkToCharacters(pSpeaker, _charactersInDialog);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(pReceiverType), pReceiverType, null);
                }
        }

        public virtual void ChangeSpeakerNarrator()
        {
        }

        public virtual void StopDialog()
        {
        }

        protected abstract void TalkToCharacters(C pSpeaker, IList<C> pCharacters);

        protected abstract bool UpdateDialogMessageType(DialogMessageType pMessageType);
        protected abstract void UpdateTalkingToPlayer(C pSpeaker);

        /// <summary>
        /// Visits the player first and then the NPCs in load order; it throws if called before the
        /// NPC array exists.
        /// </summary>
        public void ForEachCharacter(Action<C> pAction)
        {
            pAction(_player);
            for (int i = 0; i < _npcCharacters.Length; i++)
            {
                pAction(_npcCharacters[i]);
            }
        }

        public C GetCharacter(StoryCharacter.CharacterEnum pCharEnum)
        {
            // Compares whole values, so a mask naming two characters matches nobody. The player is
            // checked first, and the NPC search returns null when no NPC holds the value.
            return pCharEnum == _player.CharEnum ? (C)_player : _npcCharacters.FirstOrDefault(x => x.CharEnum == pCharEnum);
        }

        public C[] CharacterEnumFlagsToArray(StoryCharacter.CharacterEnum pCharacters)
        {
            List<C> lChars = new List<C>();
            for (int i = 0; i < CharactersEnum.Length; i++)
            {
                // Each listed value that overlaps the mask adds GetCharacter's result, which is
                // null for a value with no loaded character.
                if ((CharactersEnum[i] & pCharacters) > 0)
                    lChars.Add(GetCharacter(CharactersEnum[i]));
            }

            return lChars.ToArray();
        }
    }
}

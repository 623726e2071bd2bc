/*
 * Drives the player character. LoadPlayer fills it from a CharacterData: it builds the profile,
 * spawns the model under this transform, takes the post-processing overrides it needs and then
 * activates the object. After that it tracks a mode state machine that switches camera look and
 * depth of field, an input lock, credibility with notifications, and diaries of found clues and
 * known NPCs, each with a viewed flag. Damage and moral overrides log the outcome and start a
 * vignette fade without awaiting it. Awake must run before entering Character mode, and LoadPlayer
 * before any damage or Flash, because those fill the effect overrides that are used.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SELVILIN.AI;
using SELVILIN.Async;
using SELVILIN.Clues;
using SELVILIN.Extensions;
using SELVILIN.Localization;
using SELVILIN.RPG;
using SELVILIN.Story;
using Controller;
using UnityEngine;
using UnityEngine.InputSystem;
using Action = System.Action;

namespace SELVILIN.OWH
{
    public class OWHPlayerCharacter : OWHCharacter, IPlayer
    {
        [SerializeField]
        private UnityEngine.Rendering.Volume _volumeProfile;
        [SerializeField]
        private PlayerFrameUI _frame;
        [SerializeField]
        private NotificationDisplayer _notificationDisplayer;
        [SerializeField]
        private Transform _cameraTransform;
        [SerializeField]
        private CinemachineFPController _cameraController;
        [SerializeField]
        private float _damageVignetteDuration = 0.25f;
        [SerializeField]
        private float _damageVignetteMaxInstensity = 0.3f;       
        [SerializeField]
        private Color _lifeDamageVignetteColor = Color.red;       
        [SerializeField]
        private Color _moralDamageVignetteColor = Color.cyan;


        [SerializeField] private Vector3 _cameraRotatePositionOffest = new Vector3(0, -0.25f, 0);

        private UnityEngine.Rendering.Universal.DepthOfField _depthOfField;
        /// <summary>
        /// _lastMode holds the mode that was active before the most recent SetMode change; leaving
        /// a dialog returns to it.
        /// </summary>
        private PlayerMode _mode = PlayerMode.None;
        private PlayerMode _lastMode = PlayerMode.None;
        private int _credibility;
        private bool _lockInput;

        /// <summary>
        /// Both diaries add through TryAdd, so adding again keeps the existing entry and its viewed
        /// flag.
        /// </summary>
        private Dictionary<Clue, PlayerDiaryInfo> _foundedClues = new();
        private Dictionary<OWHAICharacter, PlayerDiaryInfo> _knowedNPC = new();
        private UnityEngine.Rendering.Universal.Vignette _vignette;
        private UnityEngine.Rendering.Universal.ColorAdjustments _colorAdjustments;

        protected InteractiveLocation _interactiveLocation;

        private void Awake()
        {
            _inventory.Initialise(this);
            // Reads from profile, so toggling depth of field stays local to this volume's
            // instance copy of the profile.
            _volumeProfile.profile.TryGet(out _depthOfField);
        }

        protected override void OnZeroMoral() {
            base.OnZeroMoral();
            OnPlayerZeroMoral?.Invoke();
        }

        protected override void OnZeroLife() {
            base.OnZeroLife();
            OnPlayerZeroLife?.Invoke();
        }
        
        /// <summary>
        /// A hit that did no damage goes to ResistEffectAnim, which returns at once, so only real
        /// damage shows the vignette.
        /// </summary>
        private async Task DoDamageEffect(bool pDamaged, Color pDamageColor)
        {
            if (pDamaged)
            {
                await DamageVignetteAnim(pDamageColor);
            }
            else
            {
                await ResistEffectAnim();
            }
        }

        private Task ResistEffectAnim()
        {
            return Task.CompletedTask;
        }
    
        /// <summary>
        /// Ramps the vignette from 0 to the maximum over the duration, then back down, one step per
        /// frame. With duration 0.25 and max 0.3, an elapsed time of 0.125 gives 0.15 going up and
        /// 0.15 again going down. The final assignment clears whatever was left after the last
        /// frame step.
        /// </summary>
        private async Task DamageVignetteAnim(Color pColor)
        {
            _vignette.color.value = pColor;
            float lTime = 0;
            while (lTime < _damageVignetteDuration)
            {
                _vignette.intensity.value = lTime / _damageVignetteDuration * _damageVignetteMaxInstensity;
                await AsyncUtility.WaitForUpdate;
                lTime += Time.deltaTime;
            }
            lTime =  0;
            while (lTime < _damageVignetteDuration)
            {
                _vignette.intensity.value = _damageVignetteMaxInstensity - lTime / _damageVignetteDuration * _damageVignetteMaxInstensity;
                await AsyncUtility.WaitForUpdate;
                lTime += Time.deltaTime;
            }
            _vignette.intensity.value = 0;
        }
        

        public void LoadPlayer(CharacterData pData)
        {
            CharacterProfileData lData = pData.ProfileData;
            // The profile is rebuilt from the profile data each time a character is loaded, so any
            // earlier profile state is replaced.
            _profile = new Profile(lData, 3);
            _normalFace = pData.DialogFace;
            _charEnum = pData.Character;
            _entity = pData.Entity;
            _profileData = lData;
            _textColor = pData.TextColor;
            _diaryFace = pData.DiaryFace;
            MapSprite = pData.MapSprite;
            // The model prefab is spawned as a child, and its root object must carry the Animator
            // used for both this character and the controller.
            var lInstance = Instantiate(pData.Model, transform);
            _animator = lInstance.GetComponent<Animator>();
            GetComponent<PlayerCharacterController>().Load(_animator, pData.PrimaryHandTransformName, pData.SecondaryHandTransformName, "mixamorig:Jaw");

            // Like Awake, these come from profile, which gives an instance copy of the volume
            // profile, so vignette and flash changes stay local to this volume.
            _volumeProfile.profile.TryGet(out _vignette);
            _volumeProfile.profile.TryGet(out _colorAdjustments);
            // Load and the frame setup run only after every field above is assigned. The object is
            // activated last, so it is never active half-loaded.
            Load();
            _frame.Init(Needs,pData.NormalFace);
            gameObject.SetActive(true);
        }

        public void InitialiseCredibility(int pCredribility)
        {
            _credibility = pCredribility;
        }

        /// <summary>
        /// NPCTurn and DIALOG are aliases with the same values as InMenu and Dialog, so code cannot
        /// tell them apart.
        /// </summary>
        public enum PlayerMode
        {
            None, Investigation, Character, Dialog, InMenu, Examine, Talk,
            NPCTurn = InMenu, DIALOG = Dialog
        }
        
        public override void IntroduceMe(StoryCharacter pTo)
        {
        }

        public Action<PlayerMode> OnPlayerModeChange;                               
        public Action OnPlayerZeroLife;                               
        public Action OnPlayerZeroMoral;
        public Action OnPlayerZeroCredibility;
        public Action OnNPCIntroduce;
        public Action OnItemAdded;
        public CustomDelegate.GenericDelegate<Clue> OnClueAdded;
        public override String SpeakerName => ((IntelligentEntity)_entity).Name; 
        
        /// <summary>
        /// The setter acts only when the dialog state actually changes. Entering a dialog locks
        /// input and switches to Dialog; leaving unlocks and switches back to _lastMode. SetMode's
        /// task is started here without being awaited.
        /// </summary>
        public bool InDialog {
            get => _mode == PlayerMode.Dialog;
            set
            {
                if ((value && _mode != PlayerMode.Dialog) || (!value && _mode == PlayerMode.Dialog))
                {
                    LockInput = value;
                    SetMode(value?PlayerMode.Dialog:_lastMode);
                }
            }
        }

        public PlayerMode Mode => _mode;

        public bool IsInInteractiveLocation => _interactiveLocation != null;

        /// <summary>
        /// Only a false-to-true change calls ResetMoove; setting the same value again does nothing.
        /// </summary>
        public bool LockInput
        {
            get => _lockInput;
            set
            {
                if (value != _lockInput)
                {
                    _lockInput = value;
                    if (value)
                    {
                        ResetMoove();
                    }
                }
            }
        }

        /// <summary>
        /// The notification is raised before the new value is stored, so the comparison sees the
        /// old value: going from 5 to 3 shows Decreased. Every change that ends at zero or below
        /// raises OnPlayerZeroCredibility, including 0 to -1. InitialiseCredibility skips both the
        /// notification and the event.
        /// </summary>
        public int Credibility
        {
            get => _credibility;
            set
            {
                if (value != _credibility)
                {
                    
                    _notificationDisplayer.ShowNotification(new CredibilityNotification(StoryChapter.ChapterA, value > _credibility?CredibilityNotification.CredibilityNotificationType.Increased:CredibilityNotification.CredibilityNotificationType.Decreased));
                    _credibility = value;
                    if (_credibility <= 0)
                    {
                        OnPlayerZeroCredibility?.Invoke();
                    }
                }
            }
        }

        public int CluesCount => _foundedClues.Count;
        public Dictionary<Clue, PlayerDiaryInfo>.KeyCollection FoundedClues => _foundedClues.Keys;
        public Dictionary<OWHAICharacter, PlayerDiaryInfo>.KeyCollection KnowedNPC => _knowedNPC.Keys;

        /// <summary>
        /// OnNPCIntroduce fires only the first time a given NPC is added.
        /// </summary>
        public void AddKnowedNPC(OWHAICharacter pNpc)
        {
            if (_knowedNPC.TryAdd(pNpc, new PlayerDiaryInfo(false)))
            {
                OnNPCIntroduce?.Invoke();
            }
        }

        public bool KnowNPC(OWHAICharacter pNpc)
        {
            return _knowedNPC.ContainsKey(pNpc);
        }

        /// <summary>
        /// Returns false for an NPC that is not known, as well as for one that is known but not yet
        /// viewed.
        /// </summary>
        public bool HasBeenViewedNPC(OWHAICharacter pNpc)
        {
            return _knowedNPC.TryGetValue(pNpc, out var lInfo) && lInfo.HasBeenViewed;
        }
        
        public void ViewNPC(OWHAICharacter pNpc)
        {
            if (_knowedNPC.TryGetValue(pNpc, out var lInfo))
            {
                lInfo.HasBeenViewed = true;
            }
        }

        /// <summary>
        /// _interactiveLocation must be set; IsInInteractiveLocation reports whether it is. If
        /// Interact throws, the unlock line is skipped and input stays locked.
        /// </summary>
        public async Task InteractWithLocation()
        {
            LockInput = true;
            await _interactiveLocation.Interact(this);
            LockInput = false;
        }
        
        /// <summary>
        /// Runs synchronously and returns a completed task. A clue already found is ignored, with
        /// no notification and no event.
        /// </summary>
        public Task AddClue(Clue pClue)
        {
            if (_foundedClues.TryAdd(pClue, new PlayerDiaryInfo(false)))
            {
                _notificationDisplayer.ShowNotification(pClue.DiscoverClueNotification);
                OnClueAdded?.Invoke(pClue);
            }
            return Task.CompletedTask;
        }

        public bool HaveClue(Clue pClue)
        {
            return _foundedClues.ContainsKey(pClue);
        }
        
        public bool HasBeenViewedClue(Clue pClue)
        {
            return _foundedClues.TryGetValue(pClue, out var lInfo) && lInfo.HasBeenViewed;
        }
        
        public void ViewClue(Clue pClue)
        {
            if (_foundedClues.TryGetValue(pClue, out var lInfo))
            {
                lInfo.HasBeenViewed = true;
            }
        }

        /// <summary>
        /// OnItemAdded is raised right after the base add starts, before the returned task
        /// finishes.
        /// </summary>
        public override Task AddItemToInventory(BaseItem pItem, int pQty)
        {
            Task lTask = base.AddItemToInventory(pItem, pQty);
            OnItemAdded?.Invoke();
            return lTask;
        }

        public override Task AddItemToInventory(BaseItem pItem)
        {
            Task lTask = base.AddItemToInventory(pItem);
            OnItemAdded?.Invoke();
            return lTask;
        }

        /// <summary>
        /// Does nothing if the mode is unchanged. Otherwise it first leaves the old mode, awaiting
        /// StopLook and, when leaving Character, turning off depth of field. Only then does it
        /// store and enter the new mode. While those awaits run, Mode still reports the old value.
        /// Examine and Talk have no enter or exit steps.
        /// </summary>
        public async Task SetMode(PlayerMode pMode)
        {
            if (_mode == pMode)
            {
                return;
            }
            
            _lastMode = _mode;
            switch (_lastMode)
            {
                case PlayerMode.None:
                    break;
                case PlayerMode.Investigation:
                    await _cameraController.StopLook();
                    break;
                case PlayerMode.Character:
                    await _cameraController.StopLook();
                    _depthOfField.active = false;
                    break;
                case PlayerMode.Dialog:
                    break;
                case PlayerMode.InMenu:
                    break;
            }
            _mode = pMode;
            switch (_mode)
            {
                case PlayerMode.None:
                    break;
                case PlayerMode.Investigation:
                    // Investigation passes true to StartLook and Character passes false; Character
                    // also turns on depth of field, which Awake took from the volume profile.
                    _cameraController.StartLook(true);
                    break;
                case PlayerMode.Character:
                    _cameraController.StartLook(false);
                    _depthOfField.active = true;
                    break;
                case PlayerMode.Dialog:
                    break;
                case PlayerMode.InMenu:
                    break;
            }
            OnPlayerModeChange?.Invoke(_mode);
        }

        public void SetCameraLook(Transform pTransform)
        {
            // Aims the camera from its own position toward the target, moved by the offset; the
            // default (0, -0.25, 0) lowers the look direction by 0.25 units.
            _cameraTransform.forward = pTransform.position - _cameraTransform.position + _cameraRotatePositionOffest;
        }
        
        public void ResetCameraLook()
        {
            // Identity local rotation makes the camera face the same way as its parent again.
            _cameraTransform.localRotation = Quaternion.identity;
        }
        
        /// <summary>
        /// Color adjustments stay on for pDuration seconds; the override comes from LoadPlayer.
        /// </summary>
        public async Task Flash(float pDuration)
        {
            _colorAdjustments.active = true;
            await AsyncUtility.WaitForSeconds(pDuration);
            _colorAdjustments.active = false;
        }
        
        public override void DialogRotate(Transform pLookAt)
        {
            base.DialogRotate(pLookAt);
            SetCameraLook(pLookAt);
        }

        public override void StopDialogRotate()
        {
            base.StopDialogRotate();
            ResetCameraLook();
        }


        /// <summary>
        /// Overwrites the mode that leaving the dialog will restore. It must be called while in
        /// Dialog, because the next SetMode overwrites _lastMode again.
        /// </summary>
        public void ReturnToModeAfterDialog(PlayerMode pMode = PlayerMode.Character)
        {
            _lastMode = pMode;
        }

        /// <summary>
        /// The vignette is started but not awaited, and it plays only when the final damage is
        /// positive; a fully resisted hit shows nothing.
        /// </summary>
        public override int TakeDamage(int pValue)
        {
            var lFinalValue = base.TakeDamage(pValue);
            LogManager.Player.Log($"Player take {pValue} damage. Final damage due to endurance and armor: {lFinalValue}");
            DoDamageEffect(lFinalValue>0,_lifeDamageVignetteColor);
            return lFinalValue;
        }

        public override int TakeDirectDamage(int pValue)
        {
            var lFinalValue = base.TakeDirectDamage(pValue);
            LogManager.Player.Log($"Player take {pValue} direct damage. Final damage due to endurance : {lFinalValue}");
            DoDamageEffect(lFinalValue>0,_lifeDamageVignetteColor);
            return lFinalValue;
        }
        
        /// <summary>
        /// The moral-colored vignette plays when the value returned by the base class is zero or
        /// below; the log shows the resulting Moral, not that value.
        /// </summary>
        public override int ChangeMoral(int pValue)
        {
            var lFinalValue = base.ChangeMoral(pValue);
            LogManager.Player.Log($"Player Moral Change {pValue}. Final Value : {_profile.Moral}");
            if (lFinalValue <= 0)
            {
                DoDamageEffect(true, _moralDamageVignetteColor);
            }
            return lFinalValue;
        }
    }
}

/*
 * Keeps an open-world character's health and moral figures in step with its profile, runs animator
 * flags for sitting, sleeping, gathering and crafting, and wraps an inventory. Damage and moral
 * changes go to the profile first, and the profile's resulting figures are then copied into the
 * need state, whose threshold events play voice clips. ActualAction holds one running action and
 * one queued action, and every change raises ActionChanged with the last stored consumption speed.
 * Damage and moral calls use _needs, so Load or InitNeeds has to run before them. Biography,
 * description and diary text is looked up in the "Characters" string table, keyed by the
 * character's name plus a suffix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SELVILIN.AI;
using SELVILIN.Async;
using SELVILIN.Extensions;
using static SELVILIN.Extensions.CustomDelegate;
using SELVILIN.Localization;
using SELVILIN.RPG;
using static SELVILIN.RPG.Rules;
using SELVILIN.Story;
using SELVILIN.UI;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using Random = UnityEngine.Random;

namespace SELVILIN.OWH
{
	public abstract class OWHCharacter : Story3DMooveCharacter, IItemContainer, ICharacterWithInventory, IOWHCharacterInfo
	{
		protected Profile _profile;
		[SerializeField] protected CharacterProfileData _profileData;
		[SerializeField] protected OWHInventory _inventory;
		[SerializeField] protected BagData _bagData;
		[SerializeField] protected Sprite _diaryFace;
		[field: SerializeField] public Sprite MapSprite { get; protected set; }
		protected DialogBubble _objectBubble = null;

		public enum ActionType
		{
			Nothing = 0,
			Collect,
			Sleep,
		}

		protected ActionType _actualAction = ActionType.Nothing;
		protected ActionType _nextAction = ActionType.Nothing;
		/// <summary>
		/// Set only by SetAction and sent with every ActionChanged; otherwise it keeps its last
		/// value.
		/// </summary>
		private float _actionConsumptionSpeed = 0;
		private static readonly int TALKING_BOOLEAN = Animator.StringToHash("IsTalking");
		private static readonly int MAKE_THING_TRIGGER = Animator.StringToHash("MakingThing");
		/// <summary>
		/// Hashes the same name as the trigger. The trigger form goes to SetTrigger and this form
		/// goes to WaitForAnimationCompletion.
		/// </summary>
		private static readonly int MAKE_THING_ANIM = Animator.StringToHash("MakingThing");
		private static readonly int GATHER_GROUND_TRIGGER = Animator.StringToHash("GatherGround");
		private static readonly int GATHER_GROUND_ANIM_START = Animator.StringToHash("PickUpGroundStart");
		private static readonly int GATHER_GROUND_ANIM_END = Animator.StringToHash("PickUpGroundEnd");
		private static readonly int SLEEPING_BOOLEAN = Animator.StringToHash("IsSleeping");
		private static readonly int SITTING_GROUND_BOOLEAN = Animator.StringToHash("IsSittingOnGround");
		private static readonly int SITTING_BOOLEAN = Animator.StringToHash("IsSitting");
		private static readonly int SITTING_ANIM = Animator.StringToHash("Sitting");
		private static readonly int MAKE_THING_LOOP_BOOLEAN = Animator.StringToHash("MakingThingLoop");
		private static readonly int FACE_TO_THE_GROUND_BOOLEAN = Animator.StringToHash("FaceToTheGround");

		/// <summary>
		/// Raised with the new current action and the stored consumption speed. It is not raised
		/// when an action is only queued.
		/// </summary>
		public GenericDelegate<ActionType, float> ActionChanged;

		public ActionType ActualAction // Action actuelle du personnage
		{
			get => _actualAction;
			// Works as a single-slot queue. From Nothing, setting Collect makes it current and
			// raises the event. Setting Sleep while Collect runs stores Sleep as next, raises no
			// event and overwrites any earlier queued action. Setting Nothing then promotes Sleep,
			// clears the queue and raises the event.
			set
			{
				if (value != ActionType.Nothing)
				{
					if (_actualAction == ActionType.Nothing)
					{
						_actualAction = value;
						ChangeAction();
						LogManager.Gameplay.Log($"{Name} set empty Actual Action to {_actualAction}");
					}
					else
					{
						LogManager.Gameplay.Log($"{Name} change next Action from {_nextAction} to {value}");
						_nextAction = value;
					}
				}
				else
				{
					if (_nextAction != ActionType.Nothing)
					{
						LogManager.Gameplay.Log(
							$"{Name} finish Actual Action {_actualAction} change from next action {_nextAction}");
						_actualAction = _nextAction;
						_nextAction = ActionType.Nothing;
						ChangeAction();
					}
					else
					{
						LogManager.Gameplay.Log($"{Name} finish Actual Action {_actualAction} change to {ActionType.Nothing}");
						_actualAction = ActionType.Nothing;
						ChangeAction();
					}
				}
			}
		}
		public List<global::InventoryItem> InventoryItems => _inventory.Items;
		public Dictionary<uint, int> ItemCountByID => _inventory.ItemCountByID;
		public Profile Profile => _profile;
		/// <summary>
		/// Reads the first seen item and throws on an empty list, so check IsSeeingItem first.
		/// </summary>
		public BaseItem CurrentSeenItem => _currentSeenItems[0];
		public Sprite DiaryFace => _diaryFace;
		public NeedState Needs => _needs;
		public bool IsSeeingItem => _currentSeenItems.Count > 0;
		/// <summary>
		/// Without bag data the grid falls back to 12 by 1 slots.
		/// </summary>
		public byte XSlotCapacity => _bagData != null ? _bagData.XSlotCapacity : (byte)12;
		public byte YSlotCapacity => _bagData != null ? _bagData.YSlotCapacity : (byte)1;
		/// <summary>
		/// The character's own weight as the inventory's container: its bag's.
		/// </summary>
		public float Weight => _bagData != null ? _bagData.Weight : 0;
		public bool IsTalking
		{
			get => _IsTalking;
			// The animator is touched only when the value actually changes.
			set
			{
				if (value != _IsTalking)
				{
					_IsTalking = value;
					_animator.SetBool(TALKING_BOOLEAN, _IsTalking);
				}
			}
		}
		public StringTableEntry DiaryEntry => GetDiary(Name);

		protected List<BaseItem> _currentSeenItems = new();
		protected NeedState _needs = null;
		private bool _IsTalking;

		/// <summary>
		/// Damage of 3 or less plays the soft clip, 4 to 5 the medium clip and anything higher the
		/// hard clip. For example, 5 plays the medium clip.
		/// </summary>
		private void PlayDamageSound(int pDamage)
		{
			if (pDamage <= 3)
			{
				AudioManager.Instance.PlayPainSoftVoice(CharEnum.ToString());
			}
			else if (pDamage <= 5)
			{
				AudioManager.Instance.PlayPainMediumVoice(CharEnum.ToString());
			}
			else
			{
				AudioManager.Instance.PlayPainHardVoice(CharEnum.ToString());
			}
		}

		protected void InitNeeds(float pHealthValue, float pMoralValue)
		{
			// Maxima come from the profile and are set before the starting values below, so those
			// values are held against the right maxima.
			_needs = new NeedState
			{
				Health =
				{
					MaxValue = _profile.HpMax
				},
				Moral =
				{
					MaxValue = _profile.MoralMax
				}
			};

			_needs.Health.OnMidState += OnMidLife;
			_needs.Health.OnLowState += OnLowLife;
			_needs.Health.OnVeryLowState += OnVeryLowLife;
			// Zero and negative life both route to OnZeroLife, and the same pairing is used for
			// moral below.
			_profile.OnZeroLife += OnZeroLife;
			_profile.OnNegativeLife += OnZeroLife;

			_needs.Moral.OnMidState += OnMidMoral;
			_needs.Moral.OnLowState += OnLowMoral;
			_needs.Moral.OnVeryLowState += OnVeryLowMoral;

			_profile.OnZeroMoral += OnZeroMoral;
			_profile.OnNegativeMoral += OnZeroMoral;

			// Values are assigned only after every handler is attached.
			Needs.Health.Value = pHealthValue;
			Needs.Moral.Value = pMoralValue;
		}

		protected virtual void OnMidLife()
		{
			AudioManager.Instance.PlayHealthMid(CharEnum.ToString());
		}

		protected virtual void OnLowLife()
		{
			AudioManager.Instance.PlayHealthLow(CharEnum.ToString());
		}

		protected virtual void OnVeryLowLife()
		{
			AudioManager.Instance.PlayHealthVeryLow(CharEnum.ToString());
		}

		protected virtual void OnZeroLife()
		{
			AudioManager.Instance.PlayDeathVoice(CharEnum.ToString());
		}

		protected override void PlayNormalMoodVoice()
		{
			AudioManager.Instance.PlayNormalMoodVoice(_charEnum.ToString());
		}

		protected override void PlayBadMoodVoice()
		{
			PlayNormalMoodVoice();
		}

		protected override void PlayGoodMoodVoice()
		{
			PlayNormalMoodVoice();
		}

		protected virtual void OnMidMoral()
		{
			AudioManager.Instance.PlayMoralMid(CharEnum.ToString());
		}

		protected virtual void OnLowMoral()
		{
			AudioManager.Instance.PlayMoralLow(CharEnum.ToString());
		}

		protected virtual void OnVeryLowMoral()
		{
			AudioManager.Instance.PlayMoralVeryLow(CharEnum.ToString());
		}

		protected virtual void OnZeroMoral()
		{
		}

		public void Load()
		{
			// Starts both needs at the profile's maxima.
			InitNeeds(_profile.HpMax, _profile.MoralMax);
		}

		public virtual int ChangeMoral(int pValue)
		{
			// Zero counts as an increase. A negative value is passed to DecreaseMoral unchanged,
			// still negative.
			if (pValue >= 0)
			{
				_profile.IncreaseMoral(pValue);
			}
			else
			{
				_profile.DecreaseMoral(pValue);
			}

			Needs.Moral.Value = _profile.Moral;

			// Returns the requested amount, not the change the profile applied.
			return pValue;
		}

		public virtual int TakeDamage(int pValue)
		{
			// The damage amount is replaced by whatever the profile returns. Sound and need update
			// happen only when that amount is positive, and it is also what the caller gets back.
			pValue = _profile.TakeDamage(pValue);
			if (pValue > 0)
			{
				SetDamage(pValue);
			}

			return pValue;
		}

		public virtual int TakeDirectDamage(int pValue)
		{
			// The profile's result is not used here. Zero or negative input changes nothing and is
			// returned as is.
			if (pValue > 0)
			{
				_profile.TakeDirectDamage(pValue);
				SetDamage(pValue);
			}

			return pValue;
		}

		public virtual int TakeLocalizedDamage(int pValue, BodyPart pPart)
		{
			// Same flow as TakeDamage, with the body part passed on to the profile.
			pValue = _profile.TakeLocalizedDamage(pValue, pPart);
			if (pValue > 0)
			{
				SetDamage(pValue);
			}

			return pValue;
		}

		private void ChangeAction()
		{
			ActionChanged?.Invoke(_actualAction, _actionConsumptionSpeed);
		}

		private void SetDamage(int pValue)
		{
			PlayDamageSound(pValue);
			// Health shown by the need state is always taken from the profile's Hp, not computed
			// from the damage.
			_needs.Health.Value = _profile.Hp;
		}

		public void ResetReRollNumber()
		{
			_profile.ResetReRollNumber();
		}

		public async Task EquipItem<T>(EquipmentData<T> pItemData) where T : Enum
		{
			// Only handed equipment spawns a model in the hand. Any other equipment data completes
			// without effect.
			if (pItemData is HandedItemData<T> handedData)
			{
				await _controller.ChangeHandedItem(
					new CharacterHandedItem(new SpawnedItem(handedData.Model, handedData.HandedSpawnPosition, handedData.HandedSpawnRotation),
						handedData.HandedType, handedData.AnimationType), true);
			}
		}

		/// <summary>
		/// Completes at once. It is virtual so overrides can do asynchronous work.
		/// </summary>
		public virtual Task AddItemToInventory(BaseItem pItem, int pQty)
		{
			_inventory.AddItem(pItem, pQty);
			return Task.CompletedTask;
		}

		public virtual Task AddItemToInventory(BaseItem pItem)
		{
			_inventory.AddItem(pItem);
			return Task.CompletedTask;
		}

		public bool HaveItem(uint pItemId)
		{
			return _inventory.HaveItem(pItemId);
		}

		public void FaceToTheGround(bool pValue)
		{
			_animator.SetBool(FACE_TO_THE_GROUND_BOOLEAN, pValue);
		}

		public void Sit(bool pValue)
		{
			_animator.SetBool(SITTING_BOOLEAN, pValue);
		}

		public Task WaitForSit(bool pSit)
		{
			_animator.SetBool(SITTING_BOOLEAN, pSit);
			// The flag is set first, and the returned task waits for the transition into the
			// "Sitting" state.
			return _animator.WaitAnimatorTransition(SITTING_ANIM);
		}

		public void SitOnGround(bool pValue)
		{
			_animator.SetBool(SITTING_GROUND_BOOLEAN, pValue);
		}

		public void MakeThingsLoop(bool pValue)
		{
			_animator.SetBool(MAKE_THING_LOOP_BOOLEAN, pValue);
		}

		public async Task PlayAndWaitMakeThing()
		{
			_animator.SetTrigger(MAKE_THING_TRIGGER);
			await _animator.WaitForAnimationCompletion(MAKE_THING_ANIM);
		}

		public Task[] PlayGatherOnGround()
		{
			_animator.SetTrigger(GATHER_GROUND_TRIGGER);
			// Returns the start and end tasks in that order, and callers await them in sequence,
			// as Collect does.
			return new[]
			{
				_animator.WaitForAnimationCompletion(GATHER_GROUND_ANIM_START),
				_animator.WaitForAnimationCompletion(GATHER_GROUND_ANIM_END)
			};
		}

		protected virtual void RemoveCurrentSeenItem(BaseItem pItem)
		{
			_currentSeenItems.Remove(pItem);
		}

		public void ChooseAction()
		{
			// The integer Random.Range excludes its upper bound, so this picks 1 or 2, which is
			// Collect or Sleep, never Nothing.
			ActualAction = (ActionType)Random.Range(1, 3);
		}

		public virtual async Task Collect(BaseItem pItem, bool pPlayCollectSound = false)
		{
			// A result of zero means nothing was taken, so only the inventory-full bubble is
			// shown.
			if (_inventory.AddItem(pItem) > 0)
			{
				BaseItem lCollectedItem = pItem;
				// If another action is already running, Collect is only queued, and the Nothing
				// set at the end finishes the running action instead.
				ActualAction = ActionType.Collect;
				Task[] lAnims = PlayGatherOnGround();

				await lAnims[0];

				if (pPlayCollectSound)
				{
					AudioManager.Instance.PlayCollectGood();
				}

				// The item's quantity is checked after the first half of the animation. Zero
				// removes it from the seen list and destroys its game object, and any remainder
				// shows the inventory-full bubble.
				if (lCollectedItem.Quantity == 0)
				{
					RemoveCurrentSeenItem(lCollectedItem);
					Destroy(lCollectedItem.gameObject);
				}
				else
				{
					DisplayDialogBubble(LocalizationManager.Instance.RPG("InventoryFull"));
				}

				await lAnims[1];

				// Ending the action here also starts any action queued meanwhile.
				ActualAction = ActionType.Nothing;
			}
			else
			{
				DisplayDialogBubble(LocalizationManager.Instance.RPG("InventoryFull"));
			}
		}

		public void SetAction(ActionType pAction, float pConsumptionSpeed)
		{
			// The speed is stored before the assignment, so the event raised by the setter already
			// carries it. If the action is only queued, the speed changes now but the event comes
			// later.
			_actionConsumptionSpeed = pConsumptionSpeed;
			ActualAction = pAction;
		}

		public void Rest()
		{
			// Resting only checks for water and logs a warning there. It sets no animation or
			// action.
			if (_controller.Ground == GroundedLivingController.GroundType.Water)
			{
				Debug.LogWarning("Not supposed to rest on water");
				return;
			}
		}

		public void Sleep()
		{
			// The sleeping flag and sound happen at once. If another action is running, Sleep
			// itself is only queued.
			_animator.SetBool(SLEEPING_BOOLEAN, true);
			AudioManager.Instance.PlayGoToSleep();
			ActualAction = ActionType.Sleep;
		}

		public void WakeUp()
		{
			_animator.SetBool(SLEEPING_BOOLEAN, false);
			// Setting Nothing promotes any queued action, so the character may go straight into
			// it.
			ActualAction = ActionType.Nothing;
		}

		public virtual void ResetMoove()
		{
			_controller.ResetMoove();
		}

		public Task MoveAndSetRotation(Transform pTrans, bool pRun)
		{
			return _controller.MoveAndSetRotation(pTrans, pRun);
		}

		public virtual Task Die(bool pPlayDeathSound = true)
		{
			// The profile is marked dead before the optional voice, and the returned task is the
			// controller's death wait.
			_profile.Die();
			if (pPlayDeathSound)
			{
				AudioManager.Instance.PlayDeathVoice(CharEnum.ToString());
			}
			return _controller.WaitDie();
		}

		public void AddListenerToInventory(Action<BaseItem, int> pAddAction, Action<BaseItem> pRemoveAction)
		{
			// Subscribes each action's Invoke method. Removal below works only when the same
			// Action instances are passed, because delegate equality compares target and method.
			_inventory.OnItemUnitAdded += pAddAction.Invoke;
			_inventory.OnItemUnitRemoved += pRemoveAction.Invoke;
		}

		public void RemoveListenerToInventory(Action<BaseItem, int> pAddAction, Action<BaseItem> pRemoveAction)
		{
			_inventory.OnItemUnitAdded -= pAddAction.Invoke;
			_inventory.OnItemUnitRemoved -= pRemoveAction.Invoke;
		}
		
		public override void DialogRotate(Transform pLookAt)
		{
			LogManager.Gameplay.Log($"Dialog Rotate {gameObject.name} look {pLookAt.name}");
			base.DialogRotate(pLookAt);
		}

		/// <summary>
		/// Relation thresholds in descending order from ally down to hostile, placed symmetrically
		/// around zero.
		/// </summary>
		public const float RELATION_ALLY_TRIGGER = 0.75f;
		public const float RELATION_WELCOMING_TRIGGER = 0.5f;
		public const float RELATION_NEUTRAL_TRIGGER = 0.25f;
		public const float RELATION_MISUNDERSTOOD_TRIGGER = -0.25f;
		public const float RELATION_DISTRUSTFUL_TRIGGER = -0.5f;
		public const float RELATION_HOSTILE_TRIGGER = -0.75f;

		private const byte SLOT_CAPACITY_X = 12;
		private const byte SLOT_CAPACITY_Y = 1;

		private const string BIOGRAPHY_SUFFIX = "_Bio";
		private const string DESCRIPTION_SUFFIX = "_Dsc";
		private const string DIARY_SUFFIX = "_Diary";

		private const string CHARACTER_TABLE_NAME = "Characters";
		
		/// <summary>
		/// For a character named Guard, open gives the key "Guard_Bio" and closed gives
		/// "Guard_Dsc".
		/// </summary>
		public StringTableEntry Biography(bool pIsOpen)
		{
			return GetBiography(Name, pIsOpen);
		}

		public static StringTableEntry GetBiography(string pName, bool pIsOpen)
		{
			return LocalizationSettings.StringDatabase.GetTableEntry(CHARACTER_TABLE_NAME, pName + (pIsOpen ? BIOGRAPHY_SUFFIX : DESCRIPTION_SUFFIX)).Entry;
		}

		public static StringTableEntry GetDiary(string pName)
		{
			// The diary key is the name plus "_Diary", read from the same table.
			return LocalizationSettings.StringDatabase.GetTableEntry(CHARACTER_TABLE_NAME, pName + DIARY_SUFFIX).Entry;
		}

		//Voice
		public override void PlayDialogVoice(DialogMessageType pType)
		{
			// The transform the controller looks at is passed with each clip. Unlisted message
			// types fall back to the normal mood voice, which takes no transform.
			Transform lTrans = Controller.TargetToBeLooked;

			switch (pType)
			{
				case DialogMessageType.Talk:
					AudioManager.Instance.PlayTalkVoice(_charEnum.ToString(), lTrans);
					break;
				case DialogMessageType.BoredSpeak:
					AudioManager.Instance.PlayMumbleVoice(_charEnum.ToString(), lTrans);
					break;
				case DialogMessageType.NervousSpeak:
					AudioManager.Instance.PlayShoutVoice(_charEnum.ToString(), lTrans);
					break;
				case DialogMessageType.Scream:
					AudioManager.Instance.PlayScreamVoice(_charEnum.ToString(), lTrans);
					break;
				case DialogMessageType.Bark:
					AudioManager.Instance.PlayBarkVoice(_charEnum.ToString(), lTrans);
					break;
				case DialogMessageType.Laugh:
					AudioManager.Instance.PlayLaughVoice(_charEnum.ToString(), lTrans);
					break;
				case DialogMessageType.Cry:
					AudioManager.Instance.PlayCryVoice(_charEnum.ToString(), lTrans);
					break;
				case DialogMessageType.Sigh:
					AudioManager.Instance.PlaySighVoice(_charEnum.ToString(), lTrans);
					break;
				case DialogMessageType.Sob:
					AudioManager.Instance.PlaySobVoice(_charEnum.ToString(), lTrans);
					break;
				case DialogMessageType.Mind:
					AudioManager.Instance.PlayMindVoice(_charEnum.ToString(), lTrans);
					break;
				default:
					PlayNormalMoodVoice();
					break;
			}
		}
		
		public virtual void TriggerEmotion(string pEmotion, float value) 
		{
			// Parsing is case-sensitive and silently ignores unknown names. A numeric string such
			// as "42" parses but matches no case, so it reaches the default branch and throws.
			if (Enum.TryParse(pEmotion, out EmotionalState.Emotion emotion)) 
			{
				switch (emotion) 
				{
					case EmotionalState.Emotion.Neutral:
						// Neutral is accepted and changes nothing.
						break;
					case EmotionalState.Emotion.Joy:
						Entity.Joy = value;
						break;
					case EmotionalState.Emotion.Hope:
						Entity.Hope = value;
						break;
					case EmotionalState.Emotion.Relief:
						Entity.Relief = value;
						break;
					case EmotionalState.Emotion.Pride:
						Entity.Pride = value;
						break;
					case EmotionalState.Emotion.Admiration:
						Entity.Admiration = value;
						break;
					case EmotionalState.Emotion.Sadness:
						Entity.Sadness = value;
						break;
					case EmotionalState.Emotion.Fear:
						Entity.Fear = value;
						break;
					case EmotionalState.Emotion.Disappointment:
						Entity.Disappointment = value;
						break;
					case EmotionalState.Emotion.Shame:
						Entity.Shame = value;
						break;
					case EmotionalState.Emotion.Anger:
						Entity.Anger = value;
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}
	}
}

/*
 * Icon for an attribute or skill, with a value label and +/- buttons for staging level-ups.
 * Pointer hover and level changes are forwarded as events carrying the icon itself, which
 * RPGCharacterInfoFrame subscribes to. Init must run before TempLevelUp or LevelUp, because it
 * stores the label colour they restore. The increase button is interactable only when the frame
 * allows increase and the subclass's _canIncreaseValue is true.
 */
using static SELVILIN.Extensions.CustomDelegate;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELVILIN.RPG
{
	public abstract class RPGIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		#region Fields

		[SerializeField] Image _iconImage;
		[SerializeField] TextMeshProUGUI _valueTxt;
		
		[Header("XP")]
		[SerializeField] protected Button _increaseLvl;
		[SerializeField] Button _decreaseLvl;
		[SerializeField] Color _levelUpColor;

		Color _originalColor;

		protected bool _allowIncrease;
		protected bool _canDecreaseValue;
		protected float _currentValue;
		
		public GenericDelegate<RPGIcon> OnIconEntered;
		public GenericDelegate<RPGIcon> OnIconExited;

		public GenericDelegate<RPGIcon> OnIncreaseLevel;
		public GenericDelegate<RPGIcon> OnDecreaseLevel;

		#endregion

		#region Virtual methods

		protected abstract bool _canIncreaseValue { get; }

		#endregion

		#region Properties

		public Sprite Sprite => _iconImage.sprite;
		public TextMeshProUGUI ValueTxt => _valueTxt;

		#endregion

		#region Protected methods

		protected void Init(Sprite pIconSprite, float value)
		{
			_iconImage.sprite = pIconSprite;
			_currentValue = value;
			_valueTxt.SetText(value.ToString());

			// Captured at Init, so the colour restored later is whatever the label had at that
			// moment.
			_originalColor = ValueTxt.color;
		}

		#endregion

		#region Public methods

		public void OnPointerEnter(PointerEventData eventData)
		{
			OnIconEntered?.Invoke(this);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			OnIconExited?.Invoke(this);
		}

		public void IncreaseLevel()
		{
			// Raising a level must always be undoable, so decrease is enabled after the event.
			OnIncreaseLevel?.Invoke(this);
			EnableDecrease(true);
		}

		public void DecreaseLevel()
		{
			OnDecreaseLevel?.Invoke(this);
			// Increase is allowed again but the button is not refreshed here; the next TempLevelUp
			// or EnableIncrease recomputes its interactable state.
			_allowIncrease = true;
		}

		public void EnableIncrease(bool pEnable)
		{
			_allowIncrease = pEnable;
			_increaseLvl.interactable = _allowIncrease && _canIncreaseValue;
		}

		public void EnableDecrease(bool pEnable)
		{
			_canDecreaseValue = pEnable;
			_decreaseLvl.interactable = pEnable;
		}

		public void HideLevels(bool pHide)
		{
			_increaseLvl.gameObject.SetActive(!pHide);
			_decreaseLvl.gameObject.SetActive(!pHide);
		}

		/// <summary>
		/// Shows a staged value in _levelUpColor by default, or in the original colour when
		/// pUpdateColor is false. Both buttons are then recomputed from the current flags.
		/// </summary>
		public void TempLevelUp(int pValue, bool pUpdateColor = true)
		{
			_currentValue = pValue;
			
			ValueTxt.color = pUpdateColor ? _levelUpColor : _originalColor;
			ValueTxt.SetText(pValue.ToString());

			_increaseLvl.interactable = _allowIncrease && _canIncreaseValue;
			_decreaseLvl.interactable = _canDecreaseValue;
		}

		/// <summary>
		/// The base version only restores the Init colour after a confirmed level-up; overrides can
		/// do more.
		/// </summary>
		public virtual void LevelUp()
		{
			ValueTxt.color = _originalColor;
		}

		#endregion
	}
}

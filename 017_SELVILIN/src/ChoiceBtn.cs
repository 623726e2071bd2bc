/*
 * A selectable menu choice that reports its own index through callbacks supplied by Init. Pointer
 * enter or move makes it the EventSystem's selected object, which runs OnSelect (selected text
 * colour, select callback, overlay sound). Pointer exit hands selection to the fallback object
 * given to Init. A left click and a submit both go through OnSubmit, which plays the configured
 * audio event and passes the index on. Init must run before any pointer or submit event, since
 * those use the stored EventSystem and callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class ChoiceBtn : Selectable , IPointerClickHandler , IPointerMoveHandler , ISubmitHandler {

	#region STATIC
	#endregion STATIC

	#region VARS
	[Space(10)]
	[Header("Vars ref")]
	[SerializeField]
	Color _defaultColor = Color.black;
	[SerializeField]
	Color _selectedColor = Color.blue;
	[SerializeField]
	Color _disabledColor = Color.grey;

	[Space(10)]
	[Header("GameObject ref")]
	[SerializeField]
	string _buttonEvent;
	[SerializeField]
	TextMeshProUGUI _text;

	[Space(10)]
	[Header("Icon ref")]
	[SerializeField]
	Image _iconImg;
	[SerializeField]
	Sprite _iconEnabled;
	[SerializeField]
	Sprite _iconDisabled;

	/// <summary>
	/// Submit and select callbacks receive _index, so one handler can tell many buttons apart.
	/// </summary>
	System.Action<int> _submitCallback;
	System.Action<int> _selectCallback;
	System.Action<BaseEventData> _deselectCallback;
	int _index;
	EventSystem _eventSystem;
	/// <summary>
	/// Object that takes the selection when the pointer leaves while this button is still selected.
	/// </summary>
	GameObject _deselectedGo;
	#endregion VARS

	#region PROPERTIES
	public TextMeshProUGUI TextMesh{
		get{return _text;}
	}

	/// <summary>
	/// Updates the text colour and icon sprite before setting the base interactable flag; for
	/// example, false gives the disabled colour and the disabled sprite.
	/// </summary>
	public bool Interactable{
		get{ return interactable; }
		set{ 
			if(value){
				_text.color = _defaultColor;
				_iconImg.sprite = _iconEnabled;
			} else {
				_text.color = _disabledColor;
				_iconImg.sprite = _iconDisabled;
			}
			interactable = value;
		}
	}
	#endregion PROPERTIES

	#region UNITY_METHODS

	#endregion UNITY_METHODS

	#region UTILS
	void PlayAudio(){
		AudioManager.Instance.PlayEvent(_buttonEvent);
	}
	#endregion UTILS

	#region METHODS
	public void Init(int pIndex , GameObject SelectedGoOnDeselect , System.Action<int> pSubmitCallback , 
		System.Action<int> pSelectCallback  , System.Action<BaseEventData> pDeselectCallback, bool pUseIcon = true){
		_eventSystem = EventSystem.current;
		_deselectedGo = SelectedGoOnDeselect;

		// This only shows the icon; passing false leaves its current visibility unchanged.
		if(pUseIcon){
			_iconImg.gameObject.SetActive(true);	
		}
		_index = pIndex;
		_submitCallback = pSubmitCallback;
		_selectCallback = pSelectCallback;
		_deselectCallback = pDeselectCallback;
	}

	public void SetText(string pValue){
		_text.SetText(pValue);
	}

	public void SetIconSprites(Sprite pEnabledSprite , Sprite pDisabledSprite = null){
		// The icon is shown only when an enabled sprite is given, and the sprite used follows the
		// current interactable state.
		_iconImg.gameObject.SetActive(pEnabledSprite != null);
		_iconEnabled = pEnabledSprite;
		_iconDisabled = pDisabledSprite;
		_iconImg.sprite =  interactable ? _iconEnabled : _iconDisabled;
	}

	public void ResetBtn(){
		enabled = false;
		_text.color = _defaultColor;
		gameObject.SetActive(false);
		_iconImg.gameObject.SetActive(false);
	}
	#endregion METHODS
	public override void OnPointerEnter(PointerEventData eventData){
		_eventSystem.SetSelectedGameObject(gameObject , eventData);
	}

	public override void OnPointerExit(PointerEventData eventData){
		// Hands off only if this button still holds the selection, so leaving it does not take the
		// selection from another object.
		if(_eventSystem.currentSelectedGameObject == gameObject){
			_eventSystem.SetSelectedGameObject(_deselectedGo , eventData);
		}
	}

	public override void OnSelect(BaseEventData eventData){
		base.OnSelect(eventData);
		_text.color = _selectedColor;
		if(_selectCallback != null){
			_selectCallback(_index);
		}
		AudioManager.Instance.PlayOverlay();
	}

	public override void OnDeselect(BaseEventData eventData){
		base.OnDeselect(eventData);
		_text.color = _defaultColor;
		if(_deselectCallback != null){
			_deselectCallback(eventData);
		}
	}

	public void OnPointerClick(PointerEventData eventData){
		// Only the left button submits; other buttons are ignored.
		if(eventData.button != PointerEventData.InputButton.Left){
			return;
		}
		OnSubmit(eventData);
	}

	public void OnSubmit(BaseEventData eventData){
		PlayAudio();
		_submitCallback(_index);
	}

	public void OnPointerMove(PointerEventData eventData){
		// Takes the selection back if it moved elsewhere, for example by keyboard, while the
		// pointer stayed over the button.
		if(_eventSystem.currentSelectedGameObject != gameObject){
			_eventSystem.SetSelectedGameObject(gameObject , eventData);
		}
	}
}

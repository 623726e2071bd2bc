/*
 * Makes a whole dialog area a click target. A press is forwarded as a click to the continue
 * button. Hovering shows a preview from the dialog window unless a choice is shown, and leaving
 * the area hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using SELVILIN.Story;
using UnityEngine.EventSystems;
using TMPro;

public class DialogGroup : Selectable {

	#region VARS
	[SerializeField]
	Button _continueBtn;
	[SerializeField]
	BaseDialogWindow _dialogWindow;
	#endregion VARS

	#region UNITY_METHODS
	protected override void Awake(){
		base.Awake();
	}
	#endregion UNITY_METHODS

	#region METHODS
	public override void OnPointerDown(PointerEventData eventData){
		if (!interactable) return;
		base.OnPointerDown(eventData);
		_continueBtn.OnPointerClick(eventData);
	}

	public override void OnPointerEnter(PointerEventData eventData){
		if (!interactable || _dialogWindow.HasChoice) return;
		_dialogWindow.DisplayTestPreview(0);
	}

	public override void OnPointerExit(PointerEventData eventData){
		_dialogWindow.HideTestPreview(eventData);
	}
	#endregion METHODS
}

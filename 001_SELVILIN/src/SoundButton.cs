/*
 * A Button that plays the audio event named by _buttonEvent on submit and on pointer click, and
 * raises CancelEvent when cancel is sent to it. Clicks play the sound only while interactable, but
 * submit plays it regardless.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class SoundButton : Button, ICancelHandler
{
    [SerializeField]
    private string _buttonEvent;

    [SerializeField]
    protected UnityEngine.Events.UnityEvent CancelEvent;

    public override void OnSubmit(BaseEventData eventData)
    {
        AudioManager.Instance.PlayEvent(_buttonEvent);

        base.OnSubmit(eventData);
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (interactable)
        {
            AudioManager.Instance.PlayEvent(_buttonEvent);
        }

        base.OnPointerClick(eventData);
    }

    public void OnCancel(BaseEventData eventData)
    {
        CancelEvent?.Invoke();
    }
}

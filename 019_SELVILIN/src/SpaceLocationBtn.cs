/*
 * Button for one investigation location in a list; it shows its lock icon and text and refuses
 * submit and click while the location is locked. Location must be set through Init before the
 * button is enabled or used, since OnEnable and the input overrides read it without a null check,
 * and Clean clears it again.
 */
using static SELVILIN.Extensions.CustomDelegate;
using SELVILIN.Story;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Components;

public class SpaceLocationBtn : SoundButton
{
    [SerializeField] private LocalizeStringEvent _text;
    [SerializeField] private UnityEvent _onSelect;
    [SerializeField] private GameObject _lock;
    public InvestigationSpaceLocation Location { get; private set; }

    protected override void OnEnable()
    {
        base.OnEnable();
        _lock.SetActive(Location.Locked);
    }

    public void Init(InvestigationSpaceLocation pLocation, VoidDelegate pCancel = null)
    {
        Location = pLocation;
        // The label entry comes from LockedKeyText whatever the lock state.
        _text.SetEntry(pLocation.LockedKeyText);
        if (pCancel != null)
            CancelEvent.AddListener(() =>
                                    {
                                        pCancel.Invoke();
                                    });
    }

    public void Clean()
    {
        Location = null;
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        _onSelect?.Invoke();
    }

    public override void OnSubmit(BaseEventData eventData)
    {
        if (!Location.Locked)
            base.OnSubmit(eventData);
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (!Location.Locked)
            base.OnPointerClick(eventData);
    }

    /// <summary>
    /// Hover acts as selection: it fires OnSelect, and so _onSelect, then deselects any
    /// SpaceLocationBtn that the EventSystem holds as selected, without clearing that selection.
    /// </summary>
    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        OnSelect(eventData);
        // CANCEL Select
        if (EventSystem.current.currentSelectedGameObject == null)
            return;
        if (EventSystem.current.currentSelectedGameObject.TryGetComponent(out SpaceLocationBtn oldBtn))
            oldBtn.OnDeselect(eventData);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        OnDeselect(eventData);
    }
}

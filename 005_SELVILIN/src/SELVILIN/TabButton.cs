/*
 * A selectable tab that asks its TabGroup to activate it on pointer press or submit. The group
 * then calls Display or Hide, which show or hide the linked content, swap the color block and,
 * when displaying, re-run the navigation maps before moving selection to GoToSelectOnAction.
 * Cancel input is passed to a single callback that the group installs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using SELVILIN.Extensions;

namespace SELVILIN
{
    [RequireComponent(typeof(Image))]
    public class TabButton : Selectable, ISubmitHandler, ICancelHandler
    {
        [Header("GameObject ref")]

        [SerializeField]
        private TabGroup _tabGroup;
        [SerializeField]
        private GameObject _goToDisplay;
        [SerializeField]
        private NavigationMap[] _navigationMapOnSelect;

        /// <summary>
        /// Holds one callback; SetCancelEvent replaces it rather than adding to it, and it stays
        /// null until the callback is set.
        /// </summary>
        private CustomDelegate.VoidDelegate OnCancelEvent;


        public GameObject GoToSelectOnAction;

        public override void OnPointerDown(PointerEventData eventData)
        {
            // Presses on a non-interactable tab are ignored entirely, including the base visual
            // handling.
            if (interactable)
            {
                base.OnPointerDown(eventData);
                _tabGroup.OnTabAction(this);
            }
        }

        public void Display(ColorBlock pSelectedColors)
        {
            _goToDisplay.SetActive(true);
            colors = pSelectedColors;


            // Navigation is rebuilt before Refresh, so the element selected next frame already has
            // its updated links.
            for (int i = 0; i < _navigationMapOnSelect.Length; i++)
            {
                _navigationMapOnSelect[i].UpdateNavigation();
            }
            Refresh();
        }

        public void Hide(ColorBlock pNormalColors)
        {
            colors = pNormalColors;
            _goToDisplay.SetActive(false);
        }

        public void OnSubmit(BaseEventData eventData)
        {
            _tabGroup.OnTabAction(this);
        }

        /// <summary>
        /// Because this is async void, callers don't wait for it, and selection changes one frame
        /// after the call returns.
        /// </summary>
        public async void Refresh()
        {
            await Awaitable.NextFrameAsync();
            EventSystem.current.SetSelectedGameObject(GoToSelectOnAction);
        }

        public void OnCancel(BaseEventData eventData)
        {
            OnCancelEvent?.Invoke();
        }

        public void SetCancelEvent(CustomDelegate.VoidDelegate pCancel)
        {
            OnCancelEvent = pCancel;
        }
    }
}

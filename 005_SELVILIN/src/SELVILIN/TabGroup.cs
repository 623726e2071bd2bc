using System;
using UnityEngine;
using UnityEngine.UI;
using SELVILIN.Extensions;

namespace SELVILIN
{
    /// <summary>
    /// Keeps one active tab out of the serialized array of TabButtons. OnTabAction shows the chosen
    /// tab with the selected colors, hides every other tab with the normal colors, and then
    /// notifies OnActiveTabChange.
    /// </summary>
    public class TabGroup : MonoBehaviour
    {
        [Header("GameObject ref")]
        [SerializeField]
        private TabButton[] _tabs;

        [Header("Selected Tab Color")]
        [SerializeField]
        private ColorBlock _selectedTabColorBlock;

        [Header("Normal Tab Color")]
        [SerializeField]
        private ColorBlock _normalTabColorBlock;

        private TabButton _currentTab;

        public Action<TabButton> OnActiveTabChange
        {
            get;
            set;
        }

        /// <summary>
        /// Write-only. Setting it overwrites the cancel callback on every tab in _tabs with the
        /// same value.
        /// </summary>
        public CustomDelegate.VoidDelegate OnCancel
        {
            set
            {
                foreach (TabButton tabButton in _tabs)
                {
                    tabButton.SetCancelEvent(value);
                }
            }
        }

        public void OnTabAction(TabButton pTabButton)
        {
            // Picking the tab that is already active only moves selection again and fires no
            // change event. On the first call _currentTab is null, so any tab goes through the
            // full loop.
            if (_currentTab == pTabButton)
            {
                _currentTab.Refresh();
                return;
            }

            _currentTab = pTabButton;

            foreach (TabButton tabButton in _tabs)
            {
                if (_currentTab == tabButton)
                {
                    tabButton.Display(_selectedTabColorBlock);
                }
                else
                {
                    tabButton.Hide(_normalTabColorBlock);
                }
            }

            // Runs only on a real change, after every tab has been shown or hidden.
            OnActiveTabChange?.Invoke(_currentTab);
        }
    }
}

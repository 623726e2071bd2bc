/*
 * Shows and hides a window by toggling its GameObject's active state, raising ActiveTrigger with
 * true on show and false on hide. CheckHide hides only an active window and reports whether it
 * did. Subclasses override Display and Hide and call the base versions.
 */
using UnityEngine;
using System;
using SELVILIN.Extensions;

namespace SELVILIN.GGJ
{
    public class BaseWindow : MonoBehaviour, IActiveGoTrigger
    {
        public bool IsDisplayed { get { return gameObject.activeSelf; } }
        public Action<bool> ActiveTrigger { get; set; }

        public virtual void Hide()
        {
            // The trigger fires before SetActive, so listeners still see the old IsDisplayed
            // value.
            OnDeactive();
            gameObject.SetActive(false);
        }

        public virtual bool CheckHide()
        {
            if (gameObject.activeSelf)
            {
                Hide();
                return true;
            }
            return false;
        }

        public virtual void Display()
        {
            OnActive();
            gameObject.SetActive(true);
        }

        public void OnActive()
        {
            ActiveTrigger?.Invoke(true);
        }

        public void OnDeactive()
        {
            ActiveTrigger?.Invoke(false);
        }
    }
}

using System;
using SELVILIN.Extensions;
using UnityEngine;

namespace SELVILIN.GGJ
{
    /// <summary>
    /// The diary screen. GameCanvas opens and closes it only through OnActive and OnDeactive, so
    /// they show and hide the object, as the map does.
    /// </summary>
    public class DiaryCanvas : MonoBehaviour, IActiveGoTrigger
    {
        public Action<bool> ActiveTrigger { get; set; }

        /// <summary>
        /// The diary starts closed.
        /// </summary>
        public void Init()
        {
            gameObject.SetActive(false);
        }

        public void OnActive()
        {
            gameObject.SetActive(true);
            AudioManager.Instance.PlayOpenFrame();
            ActiveTrigger?.Invoke(true);
        }

        public void OnDeactive()
        {
            AudioManager.Instance.PlayCloseFrame();
            gameObject.SetActive(false);
            ActiveTrigger?.Invoke(false);
        }
    }
}

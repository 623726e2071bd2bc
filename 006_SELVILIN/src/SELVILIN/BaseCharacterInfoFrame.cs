/*
 * Generic UI frame that shows a character's name: Display writes the name, activates the object,
 * raises ActiveTrigger with true and plays the open sound, while Hide deactivates it, raises false
 * and plays the close sound.
 */
using SELVILIN.Extensions;
using UnityEngine;

namespace SELVILIN
{
    public class BaseCharacterInfoFrame<T> : MonoBehaviour, IActiveGoTrigger where T : ICharacterInfo
    {
        [SerializeField] private TMPro.TextMeshProUGUI _nameTxt;

        public System.Action<bool> ActiveTrigger { get; set; }

        public virtual void Display(T pCharacterInfo)
        {
            _nameTxt.SetText(pCharacterInfo.Name);
            gameObject.SetActive(true);
            OnActive();
            AudioManager.Instance.PlayOpenFrame();
        }

        public virtual void Hide()
        {
            // Deactivating first means listeners told false already see the frame inactive.
            gameObject.SetActive(false);
            OnDeactive();
            AudioManager.Instance.PlayCloseFrame();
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

/*
 * Gives an animated object methods that the Animator can call, from animation events and from its
 * IK pass, and forwards each one either to the assigned BaseCharacterController or to the
 * AudioManager singleton. Controller-bound calls cover look updates, the item spawned or destroyed
 * in the hand, and footsteps. Audio calls play rock, foley, fishing and smoking cues, most of them
 * positioned at this object's transform. InvokeEvent lets an animation event fire an
 * inspector-assigned UnityEvent chosen by index.
 */
using UnityEngine;

namespace SELVILIN.Story
{
    public class AnimationUtility : MonoBehaviour
    {
        [SerializeField] private BaseCharacterController _controller;
        [SerializeField] private UnityEngine.Events.UnityEvent[] _event;

        public BaseCharacterController Controller { get => _controller; set => _controller = value; }

        /// <summary>
        /// Unity calls this once per animator layer with the IK pass enabled, so the look update
        /// runs for each such layer.
        /// </summary>
        private void OnAnimatorIK(int layerIndex)
        {
            _controller.UpdateLook();
        }
        public void InstantiedHandedItem()
        {
            _controller.InstantiedHandedItem();
        }
        public void DestroyHandedItem()
        {
            _controller.DestroyHandedItem();
        }
        public void PlayFootStepEvent()
        {
            _controller.PlayFootStep();
        }

        public void PlayRockThrowingEvent()
        {
            AudioManager.Instance.PlayRockThrowing();
        }
        public void PlayFoleyWalk()
        {
            AudioManager.Instance.PlayFoleyWalk(null);
        }
        public void PlayFoleyRun()
        {
            AudioManager.Instance.PlayFoleyRun(null);
        }
        /// <summary>
        /// The index must be within _event; an empty entry is skipped by the null-conditional call.
        /// </summary>
        public void InvokeEvent(int pIndex)
        {
            _event[pIndex]?.Invoke();
        }

        //FishingAnim
        public void PlayFishingAudio()
        {
            AudioManager.Instance.PlayFishingRodAnim(transform);
        }
        //FishingAnim
        public void PlayFishingReverseAudio()
        {
            AudioManager.Instance.PlayFishingRodReverseAnim(transform);
        }

        //Smoking anim
        public void PlayLigterOpen()
        {
            AudioManager.Instance.PlayLigterOpen(transform);
        }
        public void PlayLighterFire()
        {
            AudioManager.Instance.PlayLighterFire(transform);
        }
        public void PlayLighterClose()
        {
            AudioManager.Instance.PlayLighterClose(transform);
        }
        public void PlayCigaretteLongDrag()
        {
            AudioManager.Instance.PlayCigaretteLongDrag(transform);
        }
        public void PlayCigaretteShortDrag()
        {
            AudioManager.Instance.PlayCigaretteShortDrag(transform);
        }
        public void PlayCigaretteSmoke()
        {
            AudioManager.Instance.PlayCigaretteSmoke(transform);
        }

    }
}

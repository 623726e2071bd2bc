/*
 * Room that also owns its lighting: UpdateLight switches its probe volume and light objects
 * together, and CharacterEnter halts a character's movement components around the base
 * reparenting.
 */
using SELVILIN.OWH;
using UnityEngine;
using UnityEngine.Rendering;

namespace SELVILIN.Story
{
    public class SpaceLocation3D : SpaceLocation
    {
        [SerializeField, Header("Lightning"), Tooltip("the probe volume to active when enter")] private ProbeVolume _probeVolume;
        [SerializeField, Tooltip("Light to active when enter")] private GameObject[] _lightsGoToEnable;

        public override void CharacterEnter(OWHCharacter pCharacter)
        {
            // The CharacterController is disabled for the move and re-enabled after, so it is not
            // active while the transform is reparented and reset.
            if (pCharacter.TryGetComponent(out CharacterController controller))
            {
                controller.enabled = false;
            }

            // Any BaseCharacterController found must be a GroundedLivingController, as it is cast
            // to stop its agent before the move.
            if (pCharacter.TryGetComponent(out BaseCharacterController c))
            {
                ((GroundedLivingController)c).StopAgent();
            }

            base.CharacterEnter(pCharacter);

            if (controller)
            {
                controller.enabled = true;
            }

        }

        public void UpdateLight(bool pActive)
        {
            if (_probeVolume != null)
                _probeVolume.enabled = pActive;

            for (int i = 0; i < _lightsGoToEnable.Length; i++)
            {
                _lightsGoToEnable[i].gameObject.SetActive(pActive);
            }
        }
    }
}

/*
 * Trigger zone that notifies listeners, then sets the audio manager's location sound to this
 * biome's value.
 */
using UnityEngine;

public class Biome : BaseTrigger
{
    [SerializeField] private AudioManager.SoundLocation _sound;
    public override void Trigger(PlayerCharacterController pController)
    {
        base.Trigger(pController);
        AudioManager.Instance.Location = _sound;
    }
}

/*
 * Trigger zone that notifies listeners, then sets the audio manager's waves distance to this
 * zone's value.
 */
using UnityEngine;

public class WaveDistanceTrigger : BaseTrigger
{
    [SerializeField] private float _waveDistance;
    public override void Trigger(PlayerCharacterController pController)
    {
        base.Trigger(pController);
        AudioManager.Instance.WavesDistance = _waveDistance;
    }
}

/*
 * Holds inspector-set playback options and applies them to an AudioSource. Looping is always
 * copied to the source. Pitch, volume and stereo pan are each randomized within their min–max
 * range only when the matching flag is on.
 */
using UnityEngine;

namespace SELVILIN
{
    [System.Serializable]
    public class AudioSettings
    {
        [SerializeField] private bool _loop;
        [SerializeField] private bool _randomPitch;
        [SerializeField] float _startLoopTime;
        [SerializeField] float _endLoopTime;
        [SerializeField] private float _volumeMin = 0.8f;
        [SerializeField] private float _volumeMax = 1f;
        [SerializeField] private float _pitchMin = 0.8f;
        [SerializeField] private float _pitchMax = 1f;
        [SerializeField] private float _minPan = -1;
        [SerializeField] private float _maxPan = 1;
        [SerializeField] private bool _randomVolume;
        [SerializeField] public bool _randomPan;
        public float StartLoopTime => _startLoopTime;
        public float EndLoopTime => _endLoopTime;
        /// <summary>
        /// Values whose flag is off are left untouched, so the source keeps the pitch, volume or
        /// pan it already had. Float Random.Range can return either bound, so with the defaults the
        /// pitch lands anywhere from 0.8 to 1 inclusive.
        /// </summary>
        public void SetSourceSettings(AudioSource pAudioSource)
        {
            pAudioSource.loop = _loop;
            if (_randomPitch)
                pAudioSource.pitch = Random.Range(_pitchMin, _pitchMax);
            if (_randomVolume)
                pAudioSource.volume = Random.Range(_volumeMin, _volumeMax);
            if (_randomPan)
                pAudioSource.panStereo = Random.Range(_minPan, _maxPan);
        }
    }
}

/*
 * Pairs an audio clip with the playback settings to apply to its source, both set in the
 * inspector.
 */
using UnityEngine;

namespace SELVILIN
{
    [System.Serializable]
    public class AudioData
    {
        [SerializeField] private AudioClip _clip;
        [SerializeField] private AudioSettings _settings;
        public AudioClip Clip => _clip;
        public AudioSettings Settings => _settings;
    }
}

/*
 * A named personality asset holding two arrays of emotion and value pairs, intensity factors and
 * decrease factors, which NPCBrain averages per emotion into its personality profiles.
 */
using UnityEngine;

namespace SELVILIN.AI
{
    [CreateAssetMenu(fileName = "PersonalityFactor", menuName = "Data/IA/Brain/Personality")]
    public class PersonalityTrait : ScriptableObject
    {
        [SerializeField]
        private string _name;

        [SerializeField]
        private NPCBrain.EmotionFloat[] _decreaseFactor;

        [SerializeField]
        private NPCBrain.EmotionFloat[] _intensityFactor;

        public NPCBrain.EmotionFloat[] IntensityFactor => _intensityFactor;
        public NPCBrain.EmotionFloat[] DecreaseFactor => _decreaseFactor;
        public string Name => _name;
    }
}

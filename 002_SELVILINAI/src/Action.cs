using UnityEngine;

namespace SELVILIN.AI
{
    /// <summary>
    /// An action of the vocabulary; its effect is how good (above 0) or bad (below 0) it is for
    /// the one it is done to.
    /// </summary>
    [CreateAssetMenu(fileName = "Action", menuName = "Data/IA/Vocabulary/Action")]
    public class Action : ScriptableObject
    {
        [SerializeField, Range(-1f, 1f)]
        private float _effect;
        public float Effect => _effect;
    }
}

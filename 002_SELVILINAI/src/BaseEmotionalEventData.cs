using UnityEngine;

namespace SELVILIN.AI
{
    /// <summary>
    /// An emotional event kept as an asset (the story names it by its GUID): an agent (none for a mere event) does
    /// an action to a patient. Event makes the event the characters in the dialog appraise.
    /// </summary>
    [CreateAssetMenu(fileName = "EmotionalEvent", menuName = "Data/IA/EmotionalEvent")]
    public class BaseEmotionalEventData : ScriptableObject
    {
        [SerializeField]
        private IntelligentEntity _agent;
        [SerializeField, Tooltip("An IPatient asset: an IntelligentEntity or an ObjectEntity")]
        private ScriptableObject _patient;
        [SerializeField]
        private Action _action;
        [SerializeField, Range(0f, 1f)]
        private float _certainty = 1f;

        /// <summary>
        /// A certainty below 0 keeps the asset's own certainty.
        /// </summary>
        public EmotionalEvent Event(float pCertainty = -1f)
            => new EmotionalEvent(_agent, _patient as IPatient, _action, pCertainty < 0f ? _certainty : pCertainty);
    }
}

namespace SELVILIN.AI
{
    /// <summary>
    /// Something that happens: an agent (none for a mere event) does an action to a patient.
    /// Certainty 1 means it happened, 0 that it did not, anything else that it may still happen.
    /// </summary>
    public class EmotionalEvent
    {
        public IEntity Agent { get; }
        public IPatient Patient { get; }
        public Action Action { get; }
        public float Certainty { get; }

        public EmotionalEvent(IEntity pAgent, IPatient pPatient, Action pAction, float pCertainty)
        {
            Agent = pAgent;
            Patient = pPatient;
            Action = pAction;
            Certainty = pCertainty;
        }
    }
}

namespace SELVILIN.AI
{
    /// <summary>
    /// An emotional event a dialogue line or choice raises, as saved in the dialogue graph.
    /// </summary>
    [System.Serializable]
    public class EvaluatedEmotionalEventData
    {
    }
}

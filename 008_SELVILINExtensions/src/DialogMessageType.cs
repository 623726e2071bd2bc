namespace SELVILIN.Extensions
{
    /// <summary>
    /// How a dialog line is delivered. Dialog, Mule, Debate and Statement are the kinds of exchange,
    /// the Start values open one, and Talk to NervousSpeak are the voices a character speaks with.
    /// </summary>
    public enum DialogMessageType
    {
        Dialog,
        Mule,
        Debate,
        Statement,
        StartDialog,
        StartDebate,
        StartStatement,
        Talk,
        Bark,
        Mind,
        Cry,
        Laugh,
        Sigh,
        Sob,
        Scream,
        BoredSpeak,
        NervousSpeak
    }
}

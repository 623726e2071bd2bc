namespace SELVILIN.OWH
{
    /// <summary>
    /// The needs a character has; NeedState keeps them in this order.
    /// </summary>
    public enum NeedType
    {
        health,
        moral
    }
}

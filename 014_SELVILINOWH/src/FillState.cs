namespace SELVILIN.OWH
{
    /// <summary>
    /// The band a Need has fallen into, from the fullest.
    /// </summary>
    public enum FillState
    {
        Mid,
        Low,
        VeryLow
    }
}

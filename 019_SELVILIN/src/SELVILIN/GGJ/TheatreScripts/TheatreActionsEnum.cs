namespace SELVILIN.GGJ.TheatreScripts
{
    /// <summary>
    /// The actions the theatre's button bar offers.
    /// </summary>
    public enum TheatreActionsEnum
    {
        READ_BOOK
    }
}

namespace SELVILIN.Extensions
{
    /// <summary>
    /// The hand a held item goes in; a two-handed item (Both) takes the primary hand and frees the
    /// secondary one.
    /// </summary>
    public enum HandedType
    {
        Primary,
        Secondary,
        Both
    }
}

namespace SELVILIN.Extensions
{
    /// <summary>
    /// The animator layer a character uses while holding an item of this kind.
    /// </summary>
    public enum HandedAnimationType
    {
        NoHanded,
        OneHanded,
        Spear,
        Bow
    }
}

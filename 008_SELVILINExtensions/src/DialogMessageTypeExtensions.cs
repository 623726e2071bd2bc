namespace SELVILIN.Extensions
{
    public static class DialogMessageTypeExtensions
    {
        /// <summary>
        /// A line a character voices: every type but a courier message (Mule) and the Start markers,
        /// which open an exchange without being said.
        /// </summary>
        public static bool IsSpoken(this DialogMessageType pType)
        {
            return pType != DialogMessageType.Mule && (pType < DialogMessageType.StartDialog || pType > DialogMessageType.StartStatement);
        }
    }
}

namespace SELVILIN.Extensions
{
    /// <summary>
    /// Who a dialog line is addressed to. The story files name the same receivers two ways:
    /// ToSpeaker is the player (the default receiver) and ToCharacter the named Characters.
    /// </summary>
    public enum DialogMessageReceiverType
    {
        Player,
        Self,
        Characters,
        MultiCharacters,
        MuleMessage,
        Debate,
        Statement,
        ToSpeaker = Player,
        ToCharacter = Characters
    }
}

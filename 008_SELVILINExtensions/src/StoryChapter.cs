namespace SELVILIN.Extensions
{
    /// <summary>
    /// The chapter part of a <see cref="StoryPoint"/>. The Ink story holds it in a LIST of the same
    /// name, so the item names must match. The game has one chapter, written under several names.
    /// </summary>
    public enum StoryChapter
    {
        None,
        CHAPITRE1,
        CH1 = CHAPITRE1,
        Chapter0 = CHAPITRE1,
        ChapterA = CHAPITRE1,
        First = CHAPITRE1
    }
}

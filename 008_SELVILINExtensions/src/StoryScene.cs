namespace SELVILIN.Extensions
{
    /// <summary>
    /// The scene part of a <see cref="StoryPoint"/>. Scenes of a chapter follow each other in this
    /// order (Intro to EndScene); the last three are the game jam chapter's choice scenes.
    /// </summary>
    public enum StoryScene
    {
        None,
        Intro,
        Sc1,
        Sc2,
        Sc3,
        EndScene,
        MURDER,
        ReefPlant,
        ReefPlank
    }
}

namespace SELVILIN.Extensions
{
    /// <summary>
    /// The states GameManager drives the game through: SC1_CHA1 sets chapter 1 up, INVESTIGATION is
    /// the game ready and being explored (Exploration is the same state, back from the pause Menu),
    /// START begins the play; GAMEPLAY does set-up and start at once (a direct start of the Game
    /// scene).
    /// </summary>
    public enum GameState
    {
        NONE,
        SC1_CHA1,
        INVESTIGATION,
        Exploration = INVESTIGATION,
        START,
        GAMEPLAY,
        Menu
    }
}

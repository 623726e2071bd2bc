namespace SELVILIN.UserInputs
{
    /// <summary>
    /// Who receives the pointer and buttons: the game's input manager (Gameplay) or the UI alone
    /// (NavigationUI). See UserInputController.SwitchInputMode.
    /// </summary>
    public enum InputMode
    {
        Gameplay,
        NavigationUI
    }
}

using SELVILIN.PlayerInputs;

namespace SELVILIN.UserInputs
{
    /// <summary>
    /// Button icon for one of UserInputController's actions; the controller keeps it in step with
    /// the control scheme in use.
    /// </summary>
    public class InputActionControlSprite : BaseControlSprite<UserInputController.InputActionEnum>
    {
    }
}

using UnityEngine;

namespace SELVILIN.UserInputs
{
    /// <summary>
    /// The on-screen mouse cursor that a gamepad drives; the game's input manager holds one and
    /// turns it on or off with the control scheme.
    /// </summary>
    public class SELVILINVirtualMouseInput : MonoBehaviour
    {
    }
}

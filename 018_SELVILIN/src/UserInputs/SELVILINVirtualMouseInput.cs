using UnityEngine;

namespace SELVILIN.UserInputs
{
    /// <summary>
    /// The on-screen mouse a gamepad player steers; the game's input manager holds it and switches
    /// it on only when needed.
    /// </summary>
    public class SELVILINVirtualMouseInput : MonoBehaviour
    {
    }
}

/*
 * A serializable bool event that can be wired up in the Inspector.
 */
using UnityEngine.Events;

namespace SELVILIN.Extensions
{
    [System.Serializable]
    public class UnityEventBool : UnityEvent<bool>
    {

    }
}

/*
 * Base scene trigger: Trigger passes the player controller to OnTrigger listeners, and subclasses
 * extend it.
 */
using UnityEngine;
using UnityEngine.Events;
public class BaseTrigger : MonoBehaviour
{
    public UnityEvent<PlayerCharacterController> OnTrigger;
    public virtual void Trigger(PlayerCharacterController pController)
    {
        OnTrigger?.Invoke(pController);
    }
}

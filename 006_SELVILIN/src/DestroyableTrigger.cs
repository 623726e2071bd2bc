/*
 * Trigger that notifies listeners, then destroys each listed GameObject and, when DestroyOnTrigger
 * is set, its own GameObject; Unity completes these destructions after the current frame.
 */
using UnityEngine;

public abstract class DestroyableTrigger : BaseTrigger
{
    [SerializeField]
    private GameObject[] _toDestroyOnTriggerGo;
    public bool DestroyOnTrigger;
    
    public override void Trigger(PlayerCharacterController pController)
    {
        base.Trigger(pController);
        // The array has to be assigned; an empty one destroys nothing.
        for (int i = 0; i < _toDestroyOnTriggerGo.Length; i++)
        {
            Destroy(_toDestroyOnTriggerGo[i]);
        }
        if (DestroyOnTrigger)
        {
            Destroy(this.gameObject);
        }
    }
    
}

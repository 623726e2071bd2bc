/*
 * Trigger that records the player's position on entry; MovePlayerToCapturedPos later locks input,
 * waits for idle, walks the player back to that point and unlocks input.
 */
using UnityEngine;

public class PositionTrigger : BaseTrigger
{
    protected Vector3 _capturedPos;
    public override void Trigger(PlayerCharacterController pController)
    {
        base.Trigger(pController);
        _capturedPos = pController.transform.position;
    }
    public virtual async void MovePlayerToCapturedPos(PlayerCharacterController pController)
    {
        IPlayer lCharacter = pController.GetComponent<IPlayer>();
        lCharacter.LockInput = true;
        await pController.WaitForIdleAndGoToDestination(_capturedPos, false);
        lCharacter.LockInput = false;
    }
}

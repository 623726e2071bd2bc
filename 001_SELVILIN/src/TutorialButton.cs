/*
 * Turns left and right navigation into previous and next page on the linked tutorial frame, and
 * turns cancel into closing it; other directions are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialButton : MonoBehaviour, IMoveHandler, ICancelHandler
{
    [SerializeField]
    private TutorialFrame _frame;

    public void OnMove(AxisEventData eventData)
    {
        switch (eventData.moveDir)
        {
            case MoveDirection.Left:
                _frame.PreviousPage();
                break;

            case MoveDirection.Right:
                _frame.NextPage();
                break;
        }
    }

    public void OnCancel(BaseEventData eventData)
    {
        _frame.Close();
    }
}

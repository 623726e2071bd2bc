/*
 * Shows notifications by taking a pooled UINotification object or creating one from the model.
 * Each Show call is awaited, and only then is the object put back into the pool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class NotificationDisplayer : MonoBehaviour
{
    public enum NotificationType
    {
        Unknow,
        AddItem,
        RemoveItem,
        NewClue,
        NewJournalEntry,
        AllyJoin,
        AllyLeave
    }

    [Space(10), Header("GameObject ref")]
    [SerializeField] private GameObject _notificationModel;
    [SerializeField] private RectTransform _notificationParent;

    private Queue<GameObject> _notificationsPool = new Queue<GameObject>();

    public async Task ShowNotification(INotification pNotification)
    {
        GameObject task;

        // A pooled object is moved to the end of the parent, so it appears after the notifications
        // already shown.
        if (_notificationsPool.TryDequeue(out GameObject notification))
        {
            notification.transform.SetParent(_notificationParent);
            notification.transform.SetAsLastSibling();
            task = notification;
        }
        else
        {
            task = Instantiate(_notificationModel, _notificationParent);
        }

        await task.GetComponent<UINotification>().Show(pNotification);

        // The object rejoins the pool only after its display finishes, so notifications shown at
        // the same time never share an object.
        _notificationsPool.Enqueue(task);
    }
}

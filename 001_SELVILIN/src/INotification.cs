/*
 * Defines a notification as a localization key, format arguments and an optional sprite, resolved
 * to text through the "Notifications" table.
 */
using SELVILIN.Localization;
using UnityEngine;

public interface INotification
{
    public const string NOTIFICATION_TABLE_NAME = "Notifications";

    string NotificationKey { get; }

    object[] NotificationArguments { get ; }

    Sprite Sprite { get; }

    public string LocalizedNotification => LocalizationManager.Instance.GetLocalizedString(NOTIFICATION_TABLE_NAME, NotificationKey, NotificationArguments);
}

/*
 * Notification contract offering registration, clearing, enqueueing of notifications, and a call
 * marking the end of a batch.
 */
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using UnityEngine;

public interface INotifications {
    void Register();

    void ClearNotifications();

    void EnqueueNotification(NotificationParameters notification);

    void FinishedAddingNotifications();
}

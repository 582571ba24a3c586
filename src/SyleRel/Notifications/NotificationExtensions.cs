using System;
using SyleRel.Notifications;

namespace SyleRel.Notifications {

    /// <summary>
    /// Extensions to common objects
    /// </summary>
    public static class NotificationExtensions {

        /// <summary>
        /// Extend objects to have an easy way to push notifications
        /// without calling into the NotificationCenter
        /// </summary>
        /// <param name="notificationName">Notification name</param>
        public static void PostNotification(this object obj,
                                            string notificationName) {

            // The extended object is passed on as the sender.
            NotificationCenter.instance.PostNotification(notificationName, obj);
        }

        /// <summary>
        /// Extend objects to have an easy way to push notifications
        /// without calling into the NotificationCenter
        /// </summary>
        /// <param name="notificationName">Notification name</param>
        /// <param name="e">Parameters of interest</param>
        public static void PostNotification(this object obj,
                                            string notificationName,
                                            object e) {

            // The extended object is the sender and e travels with the notification.
            NotificationCenter.instance.PostNotification(notificationName, obj, e);
        }

        /// <summary>
        /// Extend objects to have an easy way to register for and retrieve
        /// notifications from the NotificationCenter
        /// </summary>
        /// <param name="handler">Method that handles the notification</param>
        /// <param name="notificationName">Notification name</param>
        public static void AddObserver(this object obj, Action<object, object> handler,
                                        string notificationName) {

            // obj itself is not passed on; only handler and name reach
            // NotificationCenter.instance.
            NotificationCenter.instance.AddObserver(handler, notificationName);
        }

        /// <summary>
        /// Extend objects to have an easy way to register for and retrieve
        /// notifications from the NotificationCenter
        /// </summary>
        /// <param name="handler">Method that handles the notification</param>
        /// <param name="notificationName">Notification name</param>
        /// <param name="sender">The notification sender</param>
        public static void AddObserver(this object obj, Action<object, object> handler,
                                        string notificationName,
                                        object sender) {

            // sender is forwarded to the center, but obj is still not.
            NotificationCenter.instance.AddObserver(handler, notificationName, sender);
        }

        /// <summary>
        /// Extend objects to have an easy way to unregister from notification events
        /// in the NotificationCenter.
        /// </summary>
        /// <param name="handler">Method to call as the notification event</param>
        /// <param name="notificationName">Notification name</param>
        public static void RemoveObserver(this object obj, Action<object, object> handler,
                                            string notificationName) {

            // As with AddObserver, obj is ignored; only handler and name are forwarded.
            NotificationCenter.instance.RemoveObserver(handler, notificationName);
        }

        /// <summary>
        /// Extend objects to have an easy way to unregister from notification events
        /// in the NotificationCenter.
        /// </summary>
        /// <param name="handler">Method to call as the notification event</param>
        /// <param name="notificationName">Notification name</param>
        /// <param name="sender">The notification sender</param>
        public static void RemoveObserver(this object obj, Action<object, object> handler,
                                        string notificationName,
                                        object sender) {

            // Forwards handler, name and sender; obj is ignored.
            NotificationCenter.instance.RemoveObserver(handler, notificationName, sender);
        }
    }
}

using System;
using System.Collections.Generic;

namespace SyleRel.Notifications {

    /// <summary>
    /// Posts named notifications to the handlers registered for that name. A handler registered
    /// with a sender hears only that sender's posts; one registered without a sender hears every
    /// post of the name.
    /// </summary>
    public class NotificationCenter {

        class Observer {
            public Action<object, object> handler;
            public object sender;
        }

        public static readonly NotificationCenter instance = new NotificationCenter();

        private Dictionary<string, List<Observer>> table = new Dictionary<string, List<Observer>>();

        public void AddObserver(Action<object, object> handler, string notificationName) {
            AddObserver(handler, notificationName, null);
        }

        public void AddObserver(Action<object, object> handler, string notificationName, object sender) {
            if (handler == null || string.IsNullOrEmpty(notificationName))
                return;

            List<Observer> observers;
            if (!table.TryGetValue(notificationName, out observers)) {
                observers = new List<Observer>();
                table.Add(notificationName, observers);
            }

            // The same handler and sender pair is registered once.
            if (IndexOf(observers, handler, sender) < 0)
                observers.Add(new Observer { handler = handler, sender = sender });
        }

        public void RemoveObserver(Action<object, object> handler, string notificationName) {
            RemoveObserver(handler, notificationName, null);
        }

        public void RemoveObserver(Action<object, object> handler, string notificationName, object sender) {
            List<Observer> observers;
            if (handler == null || notificationName == null || !table.TryGetValue(notificationName, out observers))
                return;

            int index = IndexOf(observers, handler, sender);
            if (index >= 0)
                observers.RemoveAt(index);
        }

        public void PostNotification(string notificationName) {
            PostNotification(notificationName, null, null);
        }

        public void PostNotification(string notificationName, object sender) {
            PostNotification(notificationName, sender, null);
        }

        public void PostNotification(string notificationName, object sender, object e) {
            List<Observer> observers;
            if (notificationName == null || !table.TryGetValue(notificationName, out observers))
                return;

            // Handlers may add or remove observers while the post runs; the post goes to those
            // registered when it started.
            Observer[] current = observers.ToArray();
            for (int i = 0; i < current.Length; i++) {
                if (current[i].sender == null || ReferenceEquals(current[i].sender, sender))
                    current[i].handler(sender, e);
            }
        }

        private static int IndexOf(List<Observer> observers, Action<object, object> handler, object sender) {
            for (int i = 0; i < observers.Count; i++) {
                if (observers[i].handler == handler && ReferenceEquals(observers[i].sender, sender))
                    return i;
            }
            return -1;
        }
    }
}

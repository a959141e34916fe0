/*
 * Static registry that routes subscriptions to the shared Message instances in MessagesList,
 * looked up by type. Only Subscribe attaches that list, so a Subscribe must run before Get,
 * Unsubscribe or UnsubscribeAll.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameMessenger {
    private static List<Message> _messages;

    public static void Subscribe<T>(object obj) where T : Message {
        if (_messages == null) {
            _messages = MessagesList.messagesList;
        }

        var msg = Get<T>();
        // The cast uses as, so an object that does not implement Message.ISubscriber is added as
        // null.
        msg.AddSubscriber(obj as Message.ISubscriber);
    }

    public static void Unsubscribe<T>(object obj) where T : Message {
        RemoveSubscriber(Get<T>(), obj as Message.ISubscriber);
    }

    public static void UnsubscribeAll(object obj) {
        foreach (var message in _messages) {
            RemoveSubscriber(message, obj as Message.ISubscriber);
        }
    }

    private static void RemoveSubscriber(Message message, Message.ISubscriber subscr) {
        if (message == null) {
            return;
        }

        message.RemoveSubscriber(subscr);
        // A message left with no subscribers is cleared, and its next send then has no one to
        // reach.
        if (message.isFree) {
            message.Clear();
        }
    }

    public static T Get<T>() where T : Message {
        // Returns the first message whose type is T or derives from T, or null if there is none.
        return _messages.Find(m => m is T) as T;
    }
}

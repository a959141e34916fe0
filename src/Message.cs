/*
 * Base class for typed broadcast messages. It holds a set of subscribers, and SendAll walks a
 * snapshot that is rebuilt only after the set has changed. Subclasses declare their own
 * ISubscriber and a Send that casts each subscriber to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Message {
    public HashSet<ISubscriber> subscribers { get; private set; }

    /// <summary>
    /// SendAll refreshes this copy only after a change, so a subscriber may join or leave during a
    /// send; after Clear it becomes null and sends go nowhere.
    /// </summary>
    private HashSet<ISubscriber> _subscribersCopy;
    private bool _dirty;

    /// <summary>
    /// True when no set exists or the set is empty; GameMessenger then clears the message.
    /// </summary>
    public bool isFree {
        get { return subscribers == null || subscribers.Count == 0; }
    }

    public void AddSubscriber(ISubscriber subscr) {
        if (subscribers == null) {
            subscribers = new HashSet<ISubscriber>();
        }

        // HashSet ignores duplicates, so subscribing twice still gives one delivery per send.
        subscribers.Add(subscr);
        _dirty = true;
    }

    public void RemoveSubscriber(ISubscriber subscr) {
        if (subscribers == null) {
            return;
        }

        subscribers.Remove(subscr);
        _dirty = true;
    }

    public void Clear() {
        if (subscribers == null) {
            return;
        }

        subscribers.Clear();
        subscribers = null;

        _dirty = true;
    }

    protected void SendAll(Action<ISubscriber> sender) {
        if (_dirty) {
            _subscribersCopy = subscribers == null ? null : new HashSet<ISubscriber>(subscribers);
            _dirty = false;
        }

        if (_subscribersCopy == null || _subscribersCopy.Count == 0) {
            return;
        }

        // Changes made during this loop affect only the copy built at the next send.
        foreach (var subscr in _subscribersCopy) {
            if (sender != null) {
                sender(subscr);
            }
        }
    }

    /// <summary>
    /// Empty marker interface; each subclass hides it with its own ISubscriber that carries the
    /// callback.
    /// </summary>
    public interface ISubscriber {
    }
}

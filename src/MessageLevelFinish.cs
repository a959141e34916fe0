/*
 * Broadcasts a finished level to each subscriber's OnLevelFinish; every subscriber must implement
 * MessageLevelFinish.ISubscriber, because the cast result is called directly.
 */
using UnityEngine;

public class MessageLevelFinish : Message {

    public new interface ISubscriber : Message.ISubscriber {
        void OnLevelFinish(Level level);
    }

    public void Send(Level level) {
        SendAll(s =>
        {
            (s as ISubscriber).OnLevelFinish(level);
        }
        );
    }
}

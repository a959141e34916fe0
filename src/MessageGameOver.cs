/*
 * Broadcasts game over; each subscriber is cast to MessageGameOver.ISubscriber and OnGameOver is
 * called on the result, so every subscriber must implement that interface.
 */
using UnityEngine;

public class MessageGameOver : Message {

    public new interface ISubscriber : Message.ISubscriber {
        void OnGameOver();
    }

    public void Send() {
        SendAll(s =>
        {
            (s as ISubscriber).OnGameOver();
        }
        );
    }
}

/*
 * Holds one shared instance per message type, which GameMessenger looks up by type for the whole
 * app session.
 */
using System.Collections.Generic;

public class MessagesList {
    public static List<Message> messagesList = new List<Message>() {
        new MessageLevelFinish(),
        new MessageGameOver()
    };
}

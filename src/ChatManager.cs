using Playground;
using Playground.App;
using UnityEngine;

/// <summary>
/// Club chat: a room is the chat channel named after the club, posted to over the game-server
/// session.
/// </summary>
public class ChatManager : MonoSingleton<ChatManager>
{
    public void SendRoomMessage(string message, string roomName)
    {
        ChatChannelMessage msg = new ChatChannelMessage();
        msg.Channel = roomName;
        msg.Text = message;
        msg.PKeySender = Manager.LocalPlayer.Key;
        msg.PNameSender = Manager.LocalPlayer.Info.Name;
        ChatReqChannelSendMessage req = new ChatReqChannelSendMessage(0, Manager.LocalPlayer.Key);
        req.Msg = msg;
        Chat.ChannelSendMessage(req, (err) =>
        {
            if (err != Error.NONE)
                Debug.LogWarning("[ChatManager] Room message to " + roomName + " failed: " + err);
        });
    }
}

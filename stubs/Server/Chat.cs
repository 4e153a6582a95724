// Stand-in for the game server's chat channels: keeps each channel's messages, stamped with sender and time.
using System.Collections.Generic;
using Playground;
using Playground.Sockets;
using Thrift.Protocol;
using Thrift.Transport;

namespace PlaygroundServer
{
    public partial class StandIn
    {
        private Dictionary<string, List<ChatChannelMessage>> m_channels = new Dictionary<string, List<ChatChannelMessage>>();

        public List<ChatChannelMessage> ChannelMessages(string channel)
        {
            lock (m_lock)
                return new List<ChatChannelMessage>(m_channels.GetValueOrDefault(channel) ?? new List<ChatChannelMessage>());
        }

        private void ChannelSendMessage(PlayerState player, Packet req, Packet rsp)
        {
            ChatReqChannelSendMessage send = req.Data == null ? null : TMemoryBuffer.DeSerialize<ChatReqChannelSendMessage>(new TCompactProtocol(new TMemoryBuffer(req.Data)));
            if (send == null || send.Msg == null || string.IsNullOrEmpty(send.Msg.Channel) || send.PKey != player.Info.PKey)
            {
                rsp.Err = Error.INVALID_DATA;
                return;
            }
            ChatChannelMessage msg = send.Msg;
            msg.PKeySender = player.Info.PKey;
            msg.PNameSender = player.Info.Name;
            msg.Timestamp = NowMs;
            if (!m_channels.ContainsKey(msg.Channel))
                m_channels[msg.Channel] = new List<ChatChannelMessage>();
            m_channels[msg.Channel].Add(msg);
        }
    }
}

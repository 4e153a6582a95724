/*
 * Sends a chat-channel message request over the Manager's socket. The request is encoded as a
 * compact Thrift packet, and only the reply's error code is passed back to the caller.
 */
using Playground.Sockets;
using Thrift.Protocol;
using Thrift.Transport;

namespace Playground.App
{
  /// <summary>
  /// Chat requests over the game-server session.
  /// </summary>
  public static class Chat
  {
    public static void ChannelSendMessage(ChatReqChannelSendMessage req, ReqDel del = null)
    {
      TMemoryBuffer buffer = new TMemoryBuffer();
      // The compact protocol writes straight into the in-memory buffer, so the buffer's bytes
      // become the packet payload with no further framing.
      req.Write(new TCompactProtocol(buffer));
      Packet packet = new Packet() { Type = (int)ChatType.CHAT_REQ_CHANNEL_SEND_MESSAGE, Data = buffer.GetBuffer() };
      Manager.Instance.Send(packet, rsp =>
      {
        // A null delegate makes the request fire-and-forget; the reply is still received but
        // nothing is told of it.
        if (del != null)
          del(rsp.Err);
      });
    }
  }
}

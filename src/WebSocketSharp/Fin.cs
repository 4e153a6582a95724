/*
 * The WebSocket FIN bit: Final (1) marks the last fragment of a message.
 */
namespace WebSocketSharp
{
  internal enum Fin : byte
  {
    More  = 0x0,
    Final = 0x1
  }
}

/*
 * One reserved WebSocket header bit: On is 1 and Off is 0.
 */
namespace WebSocketSharp
{
  internal enum Rsv : byte
  {
    Off = 0x0,
    On  = 0x1
  }
}

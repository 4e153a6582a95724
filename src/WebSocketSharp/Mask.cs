/*
 * The WebSocket MASK bit: On (1) means the frame payload is masked.
 */
namespace WebSocketSharp
{
  internal enum Mask : byte
  {
    Off = 0x0,
    On  = 0x1
  }
}

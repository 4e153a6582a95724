/*
 * Connection lifecycle from 0 to 3, matching the standard WebSocket readyState values.
 */
namespace WebSocketSharp
{
  public enum WebSocketState : ushort
  {
    Connecting = 0,
    Open = 1,
    Closing = 2,
    Closed = 3
  }
}

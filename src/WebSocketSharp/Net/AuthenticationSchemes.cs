/*
 * Values are distinct powers of two, so they can be OR-combined.
 */
namespace WebSocketSharp.Net
{
  public enum AuthenticationSchemes
  {
    None = 0,
    Digest = 1,
    Basic = 8,
    Anonymous = 0x8000
  }
}

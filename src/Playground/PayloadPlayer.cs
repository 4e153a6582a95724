namespace Playground
{
  // Named only in delegate and interface signatures; nothing in the SDK builds or reads it.
  public class PayloadPlayer
  {
  }
}

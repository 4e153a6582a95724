namespace Playground.App
{
  // Named only in IGameDelegate; nothing in the SDK builds or reads it.
  public class Game
  {
  }
}

// Stand-in for the native Google Play Games and Game Center sign-in services: a player id set here is the signed-in device player, null means sign-in fails.
namespace Playground.Auth
{
  public static class NativeSignIn
  {
    public static string GooglePlayPlayerId { get; set; }

    public static string GameCenterPlayerId { get; set; }
  }
}

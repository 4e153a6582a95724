/*
 * Signs in with the Game Center player id held by NativeSignIn. That id is the account key, and it
 * goes with the account type number into the link info JSON.
 */
using Playground.Auth;

namespace Playground.App.Account
{
  public class GameCenter : Account
  {
    public string PlayerId { get; private set; }

    public override void Start(ReqDel d = null)
    {
      PlayerId = NativeSignIn.GameCenterPlayerId;
      StartProvider(PlayerId, Error.LOCAL_GAMECENTER_AUTH_FAILED, d);
    }

    public override AccountType GetAccountType()
    {
      return AccountType.GAME_CENTER;
    }

    public override string GetAccountKey()
    {
      return PlayerId;
    }

    public override string GetLinkInfo()
    {
      return "{\"type\":" + (int)GetAccountType() + ",\"id\":\"" + PlayerId + "\"}";
    }
  }
}

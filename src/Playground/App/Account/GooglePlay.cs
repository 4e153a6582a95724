/*
 * Signs in with the Google Play player id held by NativeSignIn. That id is the account key, and it
 * goes with the account type number into the link info JSON.
 */
using Playground.Auth;

namespace Playground.App.Account
{
  public class GooglePlay : Account
  {
    public string PlayerId { get; private set; }

    public override void Start(ReqDel d = null)
    {
      PlayerId = NativeSignIn.GooglePlayPlayerId;
      StartProvider(PlayerId, Error.LOCAL_GOOGLE_PLAY_AUTH_FAILED, d);
    }

    public override AccountType GetAccountType()
    {
      return AccountType.GOOGLE;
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

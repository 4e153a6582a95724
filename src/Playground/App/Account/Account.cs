using UnityEngine;
using Playground.Transport;

namespace Playground.App.Account
{
  /// <summary>
  /// Base of the sign-in providers. The account server answers "ok,&lt;token&gt;" or
  /// "failed,&lt;Error name&gt;"; the token then logs the player in to the game server.
  /// </summary>
  public abstract class Account
  {
    protected const string CreateEndpoint = "/account/create";
    protected const string ValidateEndpoint = "/account/validate";
    protected const string LinkTokenEndpoint = "/account/link";
    protected const string GenTokenEndpoint = "/account/code";

    public Account()
    {
    }

    public bool Create { get; set; }

    public string Token { get; private set; }

    public abstract void Start(ReqDel d = null);

    public abstract AccountType GetAccountType();

    public abstract string GetAccountKey();

    public abstract string GetLinkInfo();

    public virtual void SaveLocalData()
    {
      PlayerPrefs.SetInt("playground_1", (int)GetAccountType());
      PlayerPrefs.Save();
    }

    public virtual void LoadLocalData()
    {
    }

    public virtual void DeleteLocalData()
    {
      PlayerPrefs.DeleteKey("playground_1");
      PlayerPrefs.Save();
    }

    protected Error HandleLoginResponse(byte[] data)
    {
      string[] split = System.Text.Encoding.UTF8.GetString(data).Split(',');
      if (split[0] == "ok" && split.Length > 1)
      {
        Token = split[1];
        return Error.NONE;
      }
      Error err;
      if (split[0] == "failed" && split.Length > 1 && System.Enum.TryParse(split[1], out err))
        return err;
      return Error.INVALID_AUTH_DATA;
    }

    /// <summary>
    /// Signs in a provider account by its id; failure is reported with noPlayer when the device
    /// has no signed-in player.
    /// </summary>
    protected void StartProvider(string id, Error noPlayer, ReqDel d)
    {
      var self = this;
      if (id == null)
      {
        Manager.Instance.Queue(() => { if (d != null) d(noPlayer); });
        return;
      }
      string body = "{\"type\":" + (int)GetAccountType() + ",\"id\":\"" + id + "\"}";
      Http.Post("https://" + Manager.ServerIP, 443, Create ? CreateEndpoint : ValidateEndpoint, System.Text.Encoding.UTF8.GetBytes(body),
        (data, err) =>
        {
          if (err == Error.NONE)
          {
            err = HandleLoginResponse(data);
            if (err == Error.NONE)
              self.SaveLocalData();
          }
          if (d != null)
            d(err);
        });
    }
  }
}

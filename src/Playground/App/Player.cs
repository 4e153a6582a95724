/*
 * Holds the logged-in player's info and a props map, both refreshed by Update from login replies
 * and pushed player updates. Property reads a prop converted to the requested type. ScriptRequest
 * sends a typed request and decodes the reply through the shared data driver under the PLAYER
 * category.
 */
using System.Collections.Specialized;
using Playground.Sockets;

namespace Playground.App
{
  /// <summary>
  /// The logged-in player: its info and the props map the server keeps for it.
  /// </summary>
  public class Player
  {
    private HybridDictionary mProps = new HybridDictionary();

    public Player(InfoPlayer info, byte[] props)
    {
      Update(info, props);
    }

    public InfoPlayer Info { get; private set; }

    /// <summary>
    /// Key and Meta read Info directly, so they throw while Info is null, for example after
    /// construction with null info.
    /// </summary>
    public long Key { get { return Info.PKey; } }

    public int Meta { get { return Info.Meta; } }

    /// <summary>
    /// Returns defaultValue only when the key is absent.
    /// </summary>
    public T Property<T>(string key, T defaultValue)
    {
      if (mProps.Contains(key))
        return (T)System.Convert.ChangeType(mProps[key], typeof(T));
      return defaultValue;
    }

    public void ScriptRequest<T1, T2>(string type, T1 args, ReqScriptRequestDel<T2> del = null)
        where T1 : class
        where T2 : class
    {
      Packet req = new Packet(CommType.REQ_PLAYER_REQUEST) { Kind = type, Data = Manager.Driver.Serialize<T1>(args) };
      Manager.Instance.Send(req, rsp =>
      {
        T2 result = null;
        // On any error the delegate gets a null result with the error code, and the reply data is
        // not decoded.
        if (rsp.Err == Error.NONE)
          result = Manager.Driver.Deserialize<T2>(Category.PLAYER, type, rsp.Data);
        if (del != null)
          del(type, result, rsp.Err);
      });
    }

    internal void Update(InfoPlayer info, byte[] props)
    {
      // A null argument leaves that part unchanged, so a push carrying only props keeps the
      // existing info.
      if (info != null)
        Info = info;
      if (props != null)
        mProps = Utils.Convert.ProcessPropsMap(mProps, Utils.Convert.ToProps(props));
    }
  }
}

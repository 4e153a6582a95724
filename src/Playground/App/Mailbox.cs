using Playground.Sockets;

namespace Playground.App
{
  /// <summary>
  /// The local player's mailbox. Info is the server's last snapshot; the server sends a new one
  /// after every change.
  /// </summary>
  public class Mailbox
  {
    public Mailbox(InfoMailbox info)
    {
      Info = info;
    }

    public InfoMailbox Info { get; internal set; }

    public void Delete(long mailKey, ReqDel del)
    {
      Manager.Instance.Send(new Packet(CommType.REQ_MAIL_DELETE) { Key = mailKey }, rsp =>
      {
        if (del != null)
          del(rsp.Err);
      });
    }

    /// <summary>
    /// The server runs the mail's action; its result is decoded into T.
    /// </summary>
    public void Execute<T>(long mailKey, ReqTypeDel<T> del) where T : class
    {
      Manager.Instance.Send(new Packet(CommType.REQ_MAIL_EXECUTE) { Key = mailKey }, rsp =>
      {
        T result = null;
        if (rsp.Err == Error.NONE)
          result = Manager.Driver.Deserialize<T>(Category.MAILBOX, "execute", rsp.Data);
        if (del != null)
          del(result, rsp.Err);
      });
    }
  }
}

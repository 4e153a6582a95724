/*
 * Send registers reply callbacks and OnData consumes them in order. Close, Open and a lost
 * connection fail all remaining callbacks, each with a packet that carries only the reply type and
 * an error.
 */
using System;
using System.Collections.Generic;
using Playground.Sockets;

namespace Playground.Transport
{
  /// <summary>
  /// Sends packets over one Connection and matches replies to requests: the reply to command N is
  /// N + 1, and replies of one kind come back in the order the requests were sent. Anything else
  /// goes to the delegate.
  /// </summary>
  public class Manager : IConnectionDelegate
  {
    private readonly IManagerDelegate mDelegate;
    /// <summary>
    /// Keyed by reply type; two requests of type 10 queue two callbacks under 11, and the first
    /// type-11 packet goes to the first of them.
    /// </summary>
    private readonly Dictionary<int, Queue<Action<Packet>>> mPending = new Dictionary<int, Queue<Action<Packet>>>();
    private Connection mConn;
    private ReqDel mOpenDel;

    public Manager(IManagerDelegate del)
    {
      mDelegate = del;
    }

    public bool IsOpen
    {
      get { return mConn != null && mConn.IsOpen; }
    }

    public void Open(string url, ReqDel del)
    {
      Close();
      mOpenDel = del;
      mConn = new Connection(this);
      mConn.Open(url);
    }

    public void Close()
    {
      if (mConn != null)
      {
        Connection conn = mConn;
        // mConn is cleared before closing, so the OnClosed that this connection queues later fails
        // the conn check and is dropped.
        mConn = null;
        conn.Close();
        FailPending(Error.NET_CONN_DISCONNECT);
      }
    }

    public void Send(Packet packet, Action<Packet> reply = null)
    {
      if (!IsOpen)
      {
        // Without a connection the callback still runs, but later, through the main-thread queue,
        // and never inside Send.
        if (reply != null)
          App.Manager.Instance.Queue(() => reply(new Packet() { Type = packet.Type + 1, Err = Error.NET_CONN_NOT_OPENED }));
        return;
      }
      if (reply != null)
      {
        Queue<Action<Packet>> queue;
        if (!mPending.TryGetValue(packet.Type + 1, out queue))
          mPending[packet.Type + 1] = queue = new Queue<Action<Packet>>();
        queue.Enqueue(reply);
      }
      mConn.Send(packet.Serialize());
    }

    private void FailPending(Error err)
    {
      // The map is copied and cleared before any callback runs, so a callback that touches
      // mPending does not disturb this loop.
      List<KeyValuePair<int, Queue<Action<Packet>>>> pending = new List<KeyValuePair<int, Queue<Action<Packet>>>>(mPending);
      mPending.Clear();
      foreach (KeyValuePair<int, Queue<Action<Packet>>> kv in pending)
        foreach (Action<Packet> reply in kv.Value)
          reply(new Packet() { Type = kv.Key, Err = err });
    }

    public void OnOpened(Connection conn, Error err)
    {
      if (conn != mConn)
        return;
      ReqDel del = mOpenDel;
      // Cleared before the call, so the open callback fires at most once.
      mOpenDel = null;
      if (del != null)
        del(err);
    }

    public void OnClosed(Connection conn, Error err)
    {
      if (conn != mConn)
        return;
      mConn = null;
      FailPending(err);
      mDelegate.OnError(0, null, err);
    }

    public void OnError(Connection conn, Error err)
    {
      mDelegate.OnError(0, null, err);
    }

    public void OnData(Connection conn, byte[] data, Error err)
    {
      // Messages from a replaced connection are dropped.
      if (conn != mConn)
        return;
      Packet packet;
      try
      {
        packet = Packet.Deserialize(data);
      }
      catch (Exception)
      {
        mDelegate.OnError(0, null, Error.INVALID_DATA);
        return;
      }
      Queue<Action<Packet>> queue;
      // An unmatched type, such as a push or a reply with no waiting callback, goes to the
      // delegate along with the raw bytes.
      if (mPending.TryGetValue(packet.Type, out queue) && queue.Count > 0)
        queue.Dequeue()(packet);
      else
        mDelegate.OnReceive(packet.Type, data, 0, packet);
    }
  }
}

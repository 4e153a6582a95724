/*
 * Open connects and then runs a background receive loop that joins frames into whole messages.
 * Send chains writes so that only one is in flight at a time. Close aborts the socket, which ends
 * the loop.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace Playground.Transport
{
  /// <summary>
  /// A WebSocket to the game server. Every delegate call is handed to the Manager, so it runs on
  /// the main thread.
  /// </summary>
  public class Connection
  {
    private readonly IConnectionDelegate mDelegate;
    private ClientWebSocket mSocket;
    private Task mSending = Task.CompletedTask;

    public Connection(IConnectionDelegate del)
    {
      mDelegate = del;
    }

    public bool IsOpen
    {
      get { return mSocket != null && mSocket.State == WebSocketState.Open; }
    }

    public void Open(string url)
    {
      App.Manager manager = App.Manager.Instance;
      ClientWebSocket socket = new ClientWebSocket();
      mSocket = socket;
      Task.Run(async () =>
      {
        try
        {
          await socket.ConnectAsync(new Uri(url), CancellationToken.None);
        }
        catch (Exception)
        {
          manager.Queue(() => mDelegate.OnOpened(this, Error.NET_CONN_FAILED));
          return;
        }
        manager.Queue(() => mDelegate.OnOpened(this, Error.NONE));
        byte[] buffer = new byte[8192];
        MemoryStream message = new MemoryStream();
        try
        {
          while (socket.State == WebSocketState.Open)
          {
            WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
            if (result.MessageType == WebSocketMessageType.Close)
              break;
            // Frames are appended until EndOfMessage; for example, a 20000-byte message takes at
            // least three reads, of 8192, 8192 and 3616 bytes, before a single OnData.
            message.Write(buffer, 0, result.Count);
            if (result.EndOfMessage)
            {
              byte[] data = message.ToArray();
              // Resetting the length reuses the stream for the next message, and data is a
              // separate copy, so the queued call keeps its bytes.
              message.SetLength(0);
              manager.Queue(() => mDelegate.OnData(this, data, Error.NONE));
            }
          }
        }
        catch (Exception)
        {
        }
        // Queued after every loop exit, whether from a Close frame, an error or Abort;
        // Transport.Manager ignores it once it no longer holds this connection.
        manager.Queue(() => mDelegate.OnClosed(this, Error.NET_CONN_DISCONNECT));
      });
    }

    public void Send(byte[] data)
    {
      ClientWebSocket socket = mSocket;
      // Each send starts when the previous task ends, even a faulted one, because ClientWebSocket
      // allows only one send in progress at a time.
      mSending = mSending.ContinueWith(t => socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, CancellationToken.None)).Unwrap();
    }

    public void Close()
    {
      ClientWebSocket socket = mSocket;
      mSocket = null;
      if (socket != null)
        socket.Abort();
    }
  }
}

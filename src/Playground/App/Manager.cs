/*
 * Owns the single scene object that holds the transport, the area protocol, and the logged-in
 * account, player and mailbox. A Start method builds an account, and Login chains sign-in, socket
 * open, player login, clock sync and mailbox fetch, each step sent from the previous reply. Pushed
 * messages arrive in OnReceive: player, mailbox and package updates are handled here, and
 * everything else goes to the area protocol. That protocol's callbacks look up the named Area and
 * forward to it. Actions given to Queue wait in a static queue until the next Update drains them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;
using Playground.Protocol.Area;
using Playground.Sockets;

namespace Playground.App
{
  /// <summary>
  /// The SDK's entry point and its one scene object. Replies from the network are queued and handed
  /// on in Update, so every callback runs on the main thread.
  /// </summary>
  public class Manager : MonoBehaviour, Transport.IManagerDelegate, Playground.Protocol.IAreaDelegate, Playground.Protocol.IAssetsDelegate
  {
    private static Manager sInstance;
    /// <summary>
    /// Static and concurrent so that any thread may enqueue while Update dequeues on the main
    /// thread.
    /// </summary>
    private static readonly ConcurrentQueue<Action> sQueue = new ConcurrentQueue<Action>();
    /// <summary>
    /// Milliseconds to add to the local clock to get server time; it stays zero until the clock
    /// sync in Login sets it.
    /// </summary>
    private static long sClockOffset;
    private static string sBasePath;

    private Transport.Manager mTransport;
    private bool mOnline;

    /// <summary>
    /// Used only to build the socket URL in Login, so it must be set before a Start method is
    /// called.
    /// </summary>
    public static string ServerIP = "localhost";
    public static string GameID = string.Empty;
    public static string StageID = string.Empty;
    public static string ClientBuild = string.Empty;

    public static string BasePath
    {
      // Assigning null restores the fallback to Unity's persistent data path.
      get { return sBasePath ?? Application.persistentDataPath; }
      set { sBasePath = value; }
    }

    public static IDataDriver Driver = new DataDriver();

    public static event Action<string> OnAssetUpdate;

    public static Manager Instance
    {
      get
      {
        // The first access creates a GameObject that survives scene loads. AddComponent runs
        // Awake, which also sets sInstance and builds the transport.
        if (sInstance == null)
        {
          GameObject go = new GameObject("Playground Manager");
          DontDestroyOnLoad(go);
          sInstance = go.AddComponent<Manager>();
        }
        return sInstance;
      }
    }

    public static bool IsOnline
    {
      // Reads sInstance directly rather than Instance, so checking it never creates the manager
      // object.
      get { return sInstance != null && sInstance.mOnline; }
    }

    public static Player LocalPlayer { get; private set; }

    public static Mailbox LocalMailbox { get; private set; }

    /// <summary>
    /// Server time in milliseconds since the Unix epoch, from the clock sync at login.
    /// </summary>
    public static long ServerNowUtc
    {
      get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + sClockOffset; }
    }

    public Account.Account Account { get; private set; }

    public AreaProtocol ProtoArea { get; private set; }

    public static bool HasCachedAccount()
    {
      // Only checks that the PlayerPrefs key exists; the stored value is read by
      // CachedAccountType.
      return PlayerPrefs.HasKey("playground_1");
    }

    public static AccountType CachedAccountType()
    {
      // PlayerPrefs.GetInt returns 0 for a missing key, so call HasCachedAccount first when 0
      // would be ambiguous.
      return (AccountType)PlayerPrefs.GetInt("playground_1");
    }

    /// <summary>
    /// With no name the stored credentials are used, or a new guest account is made.
    /// </summary>
    public static void StartPlayground(string name, string pass, bool create, ReqDel del)
    {
      global::Playground.App.Account.Playground acc = name == null ? new global::Playground.App.Account.Playground() : new global::Playground.App.Account.Playground(name, pass);
      // The name is still null only when the account built without arguments had none. In that
      // case a random guest name and password are generated before login.
      if (acc.Name == null)
      {
        acc.Name = "GuestUser-" + Utils.Crypto.SaltGen(12);
        acc.Pass = Utils.Crypto.SaltGen(16);
      }
      Instance.Login(acc, create, del);
    }

    public static void StartGooglePlay(bool create, ReqDel del)
    {
      Instance.Login(new global::Playground.App.Account.GooglePlay(), create, del);
    }

    public static void StartGameCenter(bool create, ReqDel del)
    {
      Instance.Login(new global::Playground.App.Account.GameCenter(), create, del);
    }

    internal void Queue(Action action)
    {
      // Any thread may call this; the action runs in the next Update.
      sQueue.Enqueue(action);
    }

    internal void Send(Packet packet, Action<Packet> reply = null)
    {
      // mTransport is created in Awake, so Send needs the instance to have gone through Awake.
      mTransport.Send(packet, reply);
    }

    private void Awake()
    {
      // Also set here so that a Manager added some other way than through Instance becomes the
      // instance.
      sInstance = this;
      mTransport = new Transport.Manager(this);
      ProtoArea = new AreaProtocol() { TransManager = mTransport, Delegate = this };
    }

    private void Update()
    {
      Action action;
      // Drains the queue fully each frame, so actions queued during this loop also run in the same
      // frame.
      while (sQueue.TryDequeue(out action))
        action();
    }

    private void OnDestroy()
    {
      mOnline = false;
      mTransport.Close();
      // Statics are cleared only by the current instance, so destroying a stray second Manager
      // leaves the live one's player and mailbox in place.
      if (sInstance == this)
      {
        sInstance = null;
        LocalPlayer = null;
        LocalMailbox = null;
      }
    }

    /// <summary>
    /// Signs the account in, then logs the player in to the game server over the socket: login,
    /// clock sync and mailbox, in that order. del hears NONE only when all of them succeeded.
    /// </summary>
    private void Login(Account.Account acc, bool create, ReqDel del)
    {
      // Create must be set before Start, since the account's sign-in runs inside Start.
      acc.Create = create;
      acc.Start(err =>
      {
        if (err != Error.NONE)
        {
          del(err);
          return;
        }
        Account = acc;
        // Kept false through the whole chain; only a successful mailbox fetch sets it true.
        mOnline = false;
        mTransport.Open("wss://" + ServerIP + ":443/ws", openErr =>
        {
          if (openErr != Error.NONE)
          {
            del(openErr);
            return;
          }
          // The server identifies the player by the token the account obtained in Start.
          mTransport.Send(new Packet(CommType.REQ_PLAYER_LOGIN) { Name = acc.Token }, login =>
          {
            if (login.Err != Error.NONE)
            {
              // A failed player login closes the socket it just opened before reporting the error.
              mTransport.Close();
              del(login.Err);
              return;
            }
            LocalPlayer = new Player(login.Player, login.Props);
            // The send time is taken just before the request so that the round trip can be halved
            // in the reply.
            long sent = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            mTransport.Send(new Packet(CommType.REQ_SYS_CLOCK_SYNC), clock =>
            {
              long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
              // The server time is assumed to match the midpoint of the round trip. Example: sent
              // 1000, now 1200, server Key 5000 gives offset 5000 - 1100 = 3900, so ServerNowUtc
              // is local time plus 3900.
              sClockOffset = clock.Key - (sent + now) / 2;
              mTransport.Send(new Packet(CommType.REQ_MAILBOX), mail =>
              {
                if (mail.Err == Error.NONE)
                {
                  LocalMailbox = new Mailbox(mail.Mailbox);
                  mOnline = true;
                }
                // del runs on success and on mailbox failure alike; on failure LocalMailbox is not
                // replaced and mOnline stays false.
                del(mail.Err);
              });
            });
          });
        });
      });
    }

    public bool OnReceive(int type, byte[] raw, int offset, object args)
    {
      // args must be a Packet; any other object makes this cast throw.
      Packet msg = (Packet)args;
      switch ((CommType)type)
      {
        case CommType.MSG_PLAYER_UPDATE:
          if (LocalPlayer != null)
            LocalPlayer.Update(msg.Player, msg.Props);
          // Returning true marks the message as consumed, so the area protocol never sees these
          // three types.
          return true;
        case CommType.MSG_MAILBOX_UPDATE:
          if (LocalMailbox != null)
            LocalMailbox.Info = msg.Mailbox;
          return true;
        case CommType.MSG_CMS_PACKAGE_UPDATE:
          OnPackageUpdate(msg.Name);
          return true;
      }
      // Any type not handled above is offered to the area protocol, whose result is returned as
      // this method's.
      return ProtoArea.OnReceive(msg);
    }

    public void OnError(int type, object args, Error err)
    {
      // Only the online flag is cleared; the transport is not closed here, and LocalPlayer and
      // LocalMailbox keep their last values.
      mOnline = false;
      Debug.LogWarning("[Playground] Connection lost: " + err);
    }

    public void OnPackageUpdate(string packageName)
    {
      if (OnAssetUpdate != null)
        OnAssetUpdate(packageName);
    }

    public void OnAreaUpdate(string area, PayloadArea data)
    {
      // Each area callback looks the Area up by name and drops the event when none is registered
      // under that name.
      App.Area a = App.Area.Instance(area);
      if (a != null)
        a.OnUpdate(data);
    }

    public void OnAreaEntityEnter(string area, int layer, AreaEntity entity)
    {
      App.Area a = App.Area.Instance(area);
      if (a != null)
        a.OnEntityEnter(layer, entity);
    }

    public void OnAreaEntityExit(string area, int layer, AreaEntity entity)
    {
      App.Area a = App.Area.Instance(area);
      if (a != null)
        a.OnEntityExit(layer, entity);
    }

    public void OnAreaEntityMove(string area, int layer, byte[] srcLoc, AreaEntity entity)
    {
      App.Area a = App.Area.Instance(area);
      if (a != null)
        a.OnEntityMove(layer, srcLoc, entity);
    }

    public void OnAreaEntityUpdate(string area, int layer, AreaEntity entity)
    {
      App.Area a = App.Area.Instance(area);
      if (a != null)
        a.OnEntityUpdate(layer, entity);
    }

    public void OnAreaDispatch(string areaName, string type, byte[] data)
    {
      App.Area a = App.Area.Instance(areaName);
      // The payload is decoded through the category-aware overload under AREA and the dispatch
      // type, so it becomes a registered class or else a MessagePackObject.
      if (a != null)
        a.OnDispatch(type, Driver.Deserialize(Category.AREA, type, data));
    }

    public void OnAreaDestroy(string name)
    {
      App.Area a = App.Area.Instance(name);
      if (a != null)
        a.OnDestroy();
    }
  }
}

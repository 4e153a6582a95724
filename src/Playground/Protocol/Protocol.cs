using System.Collections.Generic;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace Playground.Protocol {
  /// <summary>
  /// The values count from CHANNEL_JOIN = 0. They are separate from the ChatType command numbers
  /// and appear to be the int type passed to OnChatEvent.
  /// </summary>
  public enum ChatEvents {
    /// <summary>
    ///   <para>Notification for another Player has joined a channel that this request is currently in.</para>
    /// </summary>
    CHANNEL_JOIN,
    /// <summary>
    ///   <para>Notification for another Player has left a channel that this request is currently in.</para>
    /// </summary>
    CHANNEL_LEAVE,
    /// <summary>
    ///   <para>Notification for another Player has joined a chat room that this request is currently in.</para>
    /// </summary>
    ROOM_JOIN,
    /// <summary>
    ///   <para>Notification for another Player has left a chat room that this request is currently in.</para>
    /// </summary>
    ROOM_LEAVE
  }

  /// <summary>
  /// PRIVATE is 0. These values are separate from ChatEvents.
  /// </summary>
  public enum ChatMessages {
    /// <summary>
    ///   <para>Notification for a private message from another player.</para>
    /// </summary>
    PRIVATE,
    /// <summary>
    ///   <para>Notification for an incoming message that someone has sent to a channel that this player is subscribed to.</para>
    /// </summary>
    CHANNEL,
    /// <summary>
    ///   <para>Notification for an incoming message that someone has sent to a chat room that this player is subscribed to.</para>
    /// </summary>
    ROOM
  }

   public interface IAreaDelegate {
      void OnAreaUpdate(string area, PayloadArea data);
      void OnAreaEntityEnter(string area, int layer, AreaEntity entity);
      void OnAreaEntityExit(string area, int layer, AreaEntity entity);
      /// <summary>
      /// srcLoc is the location before the move as raw bytes. The entity holds the new location.
      /// </summary>
      void OnAreaEntityMove(string area, int layer, byte[] srcLoc, AreaEntity entity);
      void OnAreaEntityUpdate(string area, int layer, AreaEntity entity);
      void OnAreaDispatch(string areaName, string type, byte[] data);
      void OnAreaDestroy(string name);
   }

   public interface IAssetsDelegate {
      void OnPackageUpdate(string packageName);
   }

   public interface IChatDelegate {
      void OnChatConnected();
      void OnChatDisconnected(Error error);
      void OnChatError(Error error);
      /// <summary>
      /// src is an object, so its type depends on the kind of message: a channel or room name for
      /// shared chat.
      /// </summary>
      void OnChatMessage(int type, object src, ChatMsg msg);
      void OnChatEvent(int type, string src, long pKey, string name);
   }

   public interface IGameDelegate {
      void OnGameShuttingDown(string msg, long time);
      void OnGameAnnouncement(string msg);
      void OnGameDispatch(string type, byte[] data);
      void OnGameUpdate(InfoGame info, byte[] data); 
   }

   public interface IGroupDelegate {
      /// <summary>
      /// props and profile are raw serialized bytes, and decoding them is left to the caller.
      /// </summary>
      void OnGroupUpdate(string groupName, InfoGroup info, byte[] props, string type, byte[] profile);
      void OnGroupDispatch(string groupName, string msg, byte[] data);
   }

   public interface IMailboxDelegate {
      /// <summary>
      /// Received new mail.
      /// </summary>
      /// <param name="header">Header of mail.</param>
      void OnMailReceived(InfoMailHead header);
      /// <summary>
      /// A mail has expired.
      /// </summary>
      /// <param name="mailKey">The key to the expired mail.</param>
      void OnMailExpired(long mailKey);
      /// <summary>
      /// Deleted a mail.
      /// </summary>
      void OnMailDeleted(long mailKey);
   }

   public interface IPlayerDelegate {
      /// <summary>
      /// Reset carries the same full snapshot as update, so a handler can rebuild its state from
      /// it.
      /// </summary>
      void OnPlayerUpdate(InfoPlayer player, byte[] props, byte[] profile, List<string> group, List<string> areas);
      void OnPlayerReset(InfoPlayer player, byte[] props, byte[] profile, List<string> group, List<string> areas);
      void OnPlayerDispatch(string type, byte[] data);
      void OnPlayerTerminate(string reason);
      void OnPlayerGroupJoined(string name, long pKey, string playerName);
      void OnPlayerGroupLeft(string name, long pKey, string playerName);
   }

   public interface IPresenceDelegate {
      /// <summary>
      /// Player has come online.
      /// </summary>
      /// <param name="key">Player key of online player.</param>
      /// <param name="data">Presence data of online player.</param>
      void OnPlayerOnline(long key, byte[] data);
      /// <summary>
      /// Presence has been updated for a player.
      /// </summary>
      /// <param name="key">Player key of player that had presence updated.</param>
      /// <param name="data">Presence data.</param>
      void OnPlayerUpdate(long key, byte[] data);
      /// <summary>
      /// Player has gone offline.
      /// </summary>
      /// <param name="key">Player key of offline player.</param>       
      void OnPlayerOffline(long key);
   }

   public interface IProtocol {
      /// <summary>
      /// The protocol layer sends messages through this transport Manager, and it must be set
      /// before use.
      /// </summary>
      Playground.Transport.Manager TransManager { get; set; }
   }

   public interface ISysDelegate {
      void OnSysError(string msg, Error err);
   }
}

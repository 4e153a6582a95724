/*
 * Defines the callback contracts an app-level client implements to hear about areas and the
 * entities inside them, chat, the game, mail, the player and its groups, presence and overall
 * playground state. It also declares a payload serialization contract, result callbacks for
 * requests, and the lifecycle states of a manager. Nothing here holds state; callbacks receive
 * typed objects such as Area, Player and ChatMsg, and only the data driver deals in bytes.
 */
using Thrift.Protocol;
using Thrift.Transport;
using System.IO;
using Playground.Transport;

namespace Playground.App {
   /// <summary>
   /// Channel is 0, so it is also the default value of an unset field.
   /// </summary>
   public enum ChatCacheType {
      Channel,
      Room,
      Private
   }

   public interface IAreaDelegate {
      void OnAreaDispatch(Area area, string type, object data);
      void OnAreaUpdated(Area area);
      void OnAreaDestroyed(Area area);
   }

   /// <summary>
   /// Entities are identified by layer, location, AreaEntityType and key; location and data arrive
   /// as object, so implementers must cast them.
   /// </summary>
   public interface IAreaEntityDelegate {
      void OnAreaEntityEnter(
         Area area,
         int layer,
         object loc,
         AreaEntityType type,
         long key,
         object data
      );
      /// <summary>
      /// Exit carries no data argument, unlike enter and update.
      /// </summary>
      void OnAreaEntityExit(
         Area area,
         int layer,
         object loc,
         AreaEntityType type,
         long key
      );
      /// <summary>
      /// The destination location comes before the source location here.
      /// </summary>
      void OnAreaEntityMove(
         Area area,
         int layer,
         object dstLoc,
         object srcLoc,
         AreaEntityType type,
         long key
      );
      void OnAreaEntityUpdated(
         Area area,
         int layer,
         object loc,
         AreaEntityType type,
         long key,
         object data
      );
   }

   public interface IChatDelegate {
      void OnChatReady();
      void OnChatDisconnected(Error error, bool reconnecting);
      void OnChatError(Error error);
      void OnChatRoomJoin(string roomName, ChatPlayer chatPlayer);
      void OnChatRoomLeave(string roomName, ChatPlayer chatPlayer);
      void OnChatRoomMessage(string roomName, ChatMsg msg);
      void OnChatChannelJoin(string channelName, ChatPlayer chatPlayer);
      void OnChatChannelLeave(string channelName, ChatPlayer chatPlayer);
      void OnChatChannelMessage(string channelName, ChatMsg msg);
      void OnChatPrivateMessage(ChatMsg msg);
   }

   /// <summary>
   /// Every deserialize form exists for both a Stream and a byte array; the generic forms accept
   /// only reference types because of the class constraint, and some variants also take the
   /// message's Category and type name.
   /// </summary>
   public interface IDataDriver {
      byte[] Serialize(Category cat, string type, object data);
      byte[] Serialize<T>(T data);
      T Deserialize<T>(Stream stream) where T : class;
      T Deserialize<T>(byte[] data) where T : class;
      T Deserialize<T>(Category cat, string type, Stream stream) where T : class;
      T Deserialize<T>(Category cat, string type, byte[] data) where T : class;
      object Deserialize(Stream stream);
      object Deserialize(byte[] data);
      object Deserialize(Category cat, string type, Stream stream);
      object Deserialize(Category cat, string type, byte[] data);
   }

   public interface IGameDelegate {
      void OnGameShuttingDown(string msg, long time);
      void OnGameUpdated(Game game);
      void OnGameDispatch(string type, object data);
      void OnGameAnnouncement(string msg);
   }

   public interface IMailboxDelegate {
      /// <summary>
      /// Received new mail. This delegate is called for every new mail that had been received.
      /// Mailbox will notify this delegate when there is new mail in the mailbox.
      /// </summary>
      /// <param name="mail">New mail.</param>
      void OnMailReceived(InfoMailHead mail);
      /// <summary>
      /// Removed mail because it had expired. This delegate is called for every mail that had expired
      /// </summary>
      /// <param name="mailKey">The key to the expired mail.</param>        
      void OnMailRemoved(long mailKey);
      /// <summary>
      /// Unlike the other two callbacks it takes no argument, so it names no mail.
      /// </summary>
      void OnMailUpdated();
   }

   public interface IPlayerDelegate {
      void OnPlayerUpdated();
      void OnPlayerReset();
      void OnPlayerDispatch(string type, object data);
      void OnGroupUpdated(string name);
      void OnGroupDispatch(string name, string type, object data);
   }

   public interface IPlayerGroupDelegate {
      void OnPlayerJoinedGroup(string name);
      void OnPlayerLeftGroup(string name);
   }

   /// <summary>
   /// Request callbacks deliver the result together with an Error; the generic area form also
   /// passes the request type name.
   /// </summary>
   public delegate void ReqAreaDel(Area area, Error err);
   public delegate void ReqAreaScriptReqDel<T>(Area area, string type, T data, Error err);
   public delegate void ReqPlayerDel(Player p, Error err);

   public interface IPlaygroundDelegate {
      void OnPlaygroundReady();
      void OnPlaygroundDisconnect(Error err);
      void OnPlaygroundShutdown(Error err);
      void OnPlaygroundError(Error err);
   }

   public interface IPresenceDelegate {
      void OnPresenceOnline(long key);
      void OnPresenceUpdated(long key);
      void OnPresenceOffline(long key);
   }

   /// <summary>
   /// Values run from 0 to 6 in the order listed, so START is 0 and is the default.
   /// </summary>
   public enum ManagerState {
      START,
      SETUP,
      LOGIN,
      READY,
      STOP,
      DISCONNECT,
      SHUTDOWN
   }
}

using System;
using System.Collections.Generic;

namespace Playground {

   /// <summary>
   /// Callbacks report the result and an Error together; callers should check the Error before
   /// using the result, since the shown code does not say what the result holds on failure.
   /// </summary>
   public delegate void ReqByteDel(byte[] data, Error err);
   public delegate void ReqChatMsgDel(ChatMsg data, Error err);
   public delegate void ReqChatMsgsDel(ChatMsg[] data, Error err);
   public delegate void ReqChatPlayersDel(ChatPlayer[] data, Error err);
   public delegate void ReqChatPlayersMsgsDel(ChatPlayer[] players, ChatMsg[] msgs, Error err);
   public delegate void ReqDel(Error err);
   public delegate void ReqFileInfoDel(Dictionary<string, string> header, Error err);
   public delegate void ReqFloatDel(float rsp, Error err);
   public delegate void ReqKeyByteDel(Dictionary<long, byte[]> keys, Error err);
   public delegate void ReqKeyObjectDel(Dictionary<long, object> keys, Error err);
   public delegate void ReqKeysDel(List<long> pKeys, Error err);
   public delegate void ReqLongDel(long rsp, Error err);
   public delegate void ReqManifestDel(Manifest data, Error err);
   public delegate void ReqObjectDel(object data, Error err);
   public delegate void ReqPlayerDataDel(string name, PayloadPlayer player, byte[] data, Error err);
   /// <summary>
   /// T is constrained to a reference type, so a failed call can hand back null in place of a
   /// result object.
   /// </summary>
   public delegate void ReqResultsDel<T>(T data, Error err) where T : class;
   public delegate void ReqScriptRequestDel(string type, byte[] results, Error err);
   public delegate void ReqScriptRequestDel<T>(string type, T results, Error err) where T : class;
   public delegate void ReqStreamDel(System.IO.Stream stream, Error err);
   public delegate void ReqStringDel(string rsp, Error err);
   public delegate void ReqStringsDel(List<string> rsp, Error err);
   public delegate void ReqTypeDel<T>(T results, Error err);

   /// <summary>
   /// The values run 0 to 4 in declaration order with no explicit numbers, so inserting a member
   /// renumbers every later one and changes anything stored or sent as an integer.
   /// </summary>
   public enum AccountType {
      /// <summary>
      ///   <para>Account with generated key.</para>
      /// </summary>
      PLAYGROUND,
      /// <summary>
      ///   <para>Account with Apple Game Center.</para>
      /// </summary>
      GAME_CENTER,
      /// <summary>
      ///   <para>Account with Google Play.</para>
      /// </summary> 
      GOOGLE,
      /// <summary>
      ///   <para>Account with Facebook.</para>
      /// </summary>
      FACEBOOK,
      /// <summary>
      ///   <para>External account from portal.</para>
      /// </summary>
      PORTAL
    } 
   
   /// <summary>
   /// Grid kinds fall in the range 0x64 (100) up to GRID_END 0xc8 (200), and mesh kinds from 0xc8
   /// to MESH_END 0x12c (300). GRID_END and MESH share 200, so a range test should use "&lt;
   /// GRID_END" for grids and "&gt;= MESH" for meshes. Otherwise 200 counts as both.
   /// </summary>
   public enum AreaCategory {
      /// <summary>
      ///   <para>Open workspace.</para>
      /// </summary>
      OPEN,
      /// <summary>
      ///   <para>Grid Area Start.</para>
      /// </summary>
      GRID = 0x64,
      /// <summary>
      ///   <para>Grid Triangle.</para>
      /// </summary>
      GRID_TRI = 0x65,
      /// <summary>
      ///   <para>Grid Square.</para>
      /// </summary>
      GRID_SQUARE = 0x66,
      /// <summary>
      ///   <para>Grid Hex.</para>
      /// </summary>
      GRID_HEX = 0x67,
      /// <summary>
      ///   <para>Grid Octogon.</para>
      /// </summary>
      GRID_OCT = 0x68,
      /// <summary>
      ///   <para>Grid Area End.</para>
      /// </summary>
      GRID_END = 0xc8,
      /// <summary>
      ///   <para>Mesh Area Start.</para>
      /// </summary>
      MESH = 0xc8,
      /// <summary>
      ///   <para>Recast Navigation.</para>
      /// </summary>
      MESH_RECAST = 0xc9,
      /// <summary>
      ///   <para>Mesh Area End.</para>
      /// </summary>
      MESH_END = 0x12c
    }

  /// <summary>
  ///   <para>Entity types for area data object.</para>
  /// </summary>
  public enum AreaEntityType {
    /// <summary>
    ///   <para>Undefined.</para>
    /// </summary>
    UNDEFINED,
    /// <summary>
    ///   <para> Area element.</para>
    /// </summary>
    ELEMENT,
    /// <summary>
    ///   <para> Player in an area.</para>
    /// </summary>
    PLAYER,
    /// <summary>
    ///   <para> Group in an area.</para>
    /// </summary>
    GROUP,
    /// <summary>
    ///   <para> Agent in an area.</para>
    /// </summary>
    AGENT,
    /// <summary>
    ///   <para> Area reference.</para>
    /// </summary>
    AREA,
    /// <summary>
    ///   <para> Area maximum entities (all above).</para>
    /// </summary>
    MAX_COUNT
  }

   /// <summary>
   /// The values count up from NONE = 0. This is the Category passed to IDataDriver, so reordering
   /// it changes what each number means.
   /// </summary>
   public enum Category {
      /// <summary>
      ///   <para>No category.</para>
      /// </summary>
      NONE,
      /// <summary>
      ///   <para>Category for Game.</para>
      /// </summary>
      GAME,
      /// <summary>
      ///   <para>Category for Account.</para>
      /// </summary>
      ACCOUNT,
      /// <summary>
      ///   <para>Category for Area.</para>
      /// </summary>
      AREA,
      /// <summary>
      ///   <para>Category for Chat.</para>
      /// </summary>
      CHAT,
      /// <summary>
      ///   <para>Category for Groups.</para>
      /// </summary>
      GROUP,
      /// <summary>
      ///   <para>Category for player.</para>
      /// </summary>
      PLAYER,
      /// <summary>
      ///   <para>Category for Mailbox.</para>
      /// </summary>
      MAILBOX,
      /// <summary>
      ///   <para>Category for Presence.</para>
      /// </summary>
      PRESENCE,
      /// <summary>
      ///   <para>Category for Application.</para>
      /// </summary>
      APPLICATION
    }

  /// <summary>
  ///   <para>Chat Commands types.</para>
  /// </summary>
  public enum ChatType {
    /// <summary>
    ///   <para>Start of chat category.</para>
    /// </summary>
    CHAT_START = 0xc8,
    /// <summary>
    ///   <para>Chat Token request from Player.</para>
    /// </summary>
    REQ_CHAT_TOKEN,
    /// <summary>
    ///   <para>Chat Token response from Play.</para>
    /// </summary>
    RSP_CHAT_TOKEN,
    /// <summary>
    ///   <para>Message sent to an individual player.</para>
    /// </summary>
    CHAT_PRIVATE_MESSAGE,
    /// <summary>
    ///   <para>Message sent to all players on a channel.</para>
    /// </summary>
    CHAT_CHANNEL_MESSAGE,
    /// <summary>
    /// Ping and pong take the next two values after CHAT_CHANNEL_MESSAGE. Every implicit value
    /// below shifts if a member is added above here.
    /// </summary>
    CHAT_PING,
    CHAT_PONG,
    /// <summary>
    ///   <para>Request to login to Chat.</para>
    /// </summary>
    CHAT_REQ_LOGIN,
    /// <summary>
    ///   <para>Response to login to Chat.</para>
    /// </summary>
    CHAT_RSP_LOGIN,
    /// <summary>
    ///   <para>Request to logout of Chat.</para>
    /// </summary>
    CHAT_REQ_LOGOUT,
    /// <summary>
    ///   <para>Response to logout of Chat.</para>
    /// </summary>
    CHAT_RSP_LOGOUT,
    /// <summary>
    /// This run of implicit values starts at 0xcd after the entries above and must end below 0xe7,
    /// where CHAT_MSG_CHANNEL_JOIN is pinned. Adding 7 or more members here would collide with that
    /// pinned value.
    /// </summary>
    CHAT_MSG_PRIVATE_MESSAGES,
    CHAT_REQ_PRIVATE_MESSAGES,
    CHAT_RSP_PRIVATE_MESSAGES,
    CHAT_REQ_PRIVATE_MESSAGES_FROM_PLAYER,
    CHAT_RSP_PRIVATE_MESSAGES_FROM_PLAYER,
    CHAT_REQ_PRIVATE_SEND_MESSAGE,
    CHAT_RSP_PRIVATE_SEND_MESSAGE,
    CHAT_REQ_CHANNEL_JOIN,
    CHAT_RSP_CHANNEL_JOIN,
    CHAT_REQ_CHANNEL_LEAVE,
    CHAT_RSP_CHANNEL_LEAVE,
    CHAT_MSG_CHANNEL_MESSAGES,
    CHAT_REQ_CHANNEL_MESSAGES,
    CHAT_RSP_CHANNEL_MESSAGES,
    CHAT_REQ_CHANNEL_MEMBERS,
    CHAT_RSP_CHANNEL_MEMBERS,
    CHAT_REQ_CHANNEL_SEND_MESSAGE,
    CHAT_RSP_CHANNEL_SEND_MESSAGE,
    CHAT_REQ_COMMAND,
    CHAT_RSP_COMMAND,
    /// <summary>
    ///   <para>Notification for another Player that has joined a channel that this request is currently in.</para>
    /// </summary>
    CHAT_MSG_CHANNEL_JOIN = 0xe7,
    /// <summary>
    ///   <para>Notification for another Player that has left a channel that this request is currently in.</para>
    /// </summary>
    CHAT_MSG_CHANNEL_LEAVE,
    /// <summary>
    ///   <para>Start of Messages from server.</para>
    /// </summary>
    CHAT_MSG_START = 0xfa,
    /// <summary>
    ///   <para>End of chat category.</para>
    /// </summary>
    CHAT_END = 0x12c
  }
  /// <summary>
  ///   <para> Communication types that are used for processing requests and responses.</para>
  /// </summary>
  public enum CommType {
    /// <summary>
    ///   <para>Start of category.</para>
    /// </summary>
    SYS_START,
    /// <summary>
    ///   <para>System Server Information request. Useful for getting supplemental information about connected Playground Server.</para>
    /// </summary>
    REQ_SYS_INFO,
    /// <summary>
    ///   <para>System Server Information response. Useful for getting supplemental information about connected Playground Server.</para>
    /// </summary>
    RSP_SYS_INFO,
    /// <summary>
    ///   <para>System Sync Server request for a Network Clock Offset.</para>
    /// </summary>
    REQ_SYS_CLOCK_SYNC,
    /// <summary>
    ///   <para>System Sync Server response with Network Clock Offset of Server versus Client.</para>
    /// </summary>
    RSP_SYS_CLOCK_SYNC,
    /// <summary>
    ///   <para>Start of category.</para>
    /// </summary>
    SYS_MSG_START = 0x32,
    /// <summary>
    ///   <para>Message from the server with Error Information.</para>
    /// </summary>
    MSG_SYS_ERROR,
    /// <summary>
    ///   <para>End of category.</para>
    /// </summary>
    SYS_END = 100,
    /// <summary>
    ///   <para>Start of category.</para>
    /// </summary>
    PLAYER_START = 100,
    /// <summary>
    ///   <para>Request to login as a player the Server.</para>
    /// </summary>
    REQ_PLAYER_LOGIN,
    /// <summary>
    ///   <para>Response from logging in as a player to the Server.</para>
    /// </summary>
    RSP_PLAYER_LOGIN,
    /// <summary>
    ///   <para>Request to logout of the Server.</para>
    /// </summary>
    REQ_PLAYER_LOGOUT,
    /// <summary>
    ///   <para>Response from logout of the Server.</para>
    /// </summary>
    RSP_PLAYER_LOGOUT,
    /// <summary>
    ///   <para>Request for an update to a player profile.</para>
    /// </summary>
    REQ_PLAYER_PROFILE,
    /// <summary>
    ///   <para>Response from an updated to a player profile.</para>
    /// </summary>
    RSP_PLAYER_PROFILE,
    /// <summary>
    ///   <para>Request to set the player name.</para>
    /// </summary>
    REQ_PLAYER_NAME_SET,
    /// <summary>
    ///   <para>Response from setting the player name.</para>
    /// </summary>
    RSP_PLAYER_NAME_SET,
    /// <summary>
    ///   <para>Request for a request to the player script.</para>
    /// </summary>
    REQ_PLAYER_REQUEST,
    /// <summary>
    ///   <para>Response froma request to the player script.</para>
    /// </summary>
    RSP_PLAYER_REQUEST,
    /// <summary>
    ///   <para>Request for a message to the player script.</para>
    /// </summary>
    REQ_PLAYER_MESSAGE,
    /// <summary>
    ///   <para>Response from a message to the player script.</para>
    /// </summary>
    RSP_PLAYER_MESSAGE,
    /// <summary>
    ///   <para>Request to join a group.</para>
    /// </summary>
    REQ_PLAYER_GROUP_JOIN,
    /// <summary>
    ///   <para>Response from joining a group.</para>
    /// </summary>
    RSP_PLAYER_GROUP_JOIN,
    /// <summary>
    ///   <para>Request to leave a group.</para>
    /// </summary>
    REQ_PLAYER_GROUP_LEAVE,
    /// <summary>
    ///   <para>Response from leaving a group.</para>
    /// </summary>
    RSP_PLAYER_GROUP_LEAVE,
    /// <summary>
    /// PLAYER_MSG_START and MSG_PLAYER_UPDATE share 0x96 (150), so a switch on this enum cannot
    /// list both as separate cases. Requests stay below 150 and notifications run from 150 up to
    /// PLAYER_END at 200.
    /// </summary>
    PLAYER_MSG_START = 0x96,
    /// <summary>
    ///   <para>Notification about an update to the player profile.</para>
    /// </summary>
    MSG_PLAYER_UPDATE = 0x96,
    /// <summary>
    ///   <para>Notification that the player has joined a group.</para>
    /// </summary>
    MSG_PLAYER_GROUP_JOINED,
    /// <summary>
    ///   <para>Notification that the player has left a group.</para>
    /// </summary>
    MSG_PLAYER_GROUP_LEFT,
    /// <summary>
    ///   <para>Notification from the server script about the player.</para>
    /// </summary>
    MSG_PLAYER_DISPATCH,
    /// <summary>
    /// MSG_PLAYER_TIMEZONE_SET takes 0x9a. It sits between dispatch and terminate, so moving it
    /// renumbers the three notifications that follow.
    /// </summary>
    MSG_PLAYER_TIMEZONE_SET,
    /// <summary>
    ///   <para>Notification that player needs to logout for some reason.</para>
    /// </summary>
    MSG_PLAYER_TERMINATE,
    /// <summary>
    ///   <para>Notification that player needs to reset because the player profile had changed due to external operations.</para>
    /// </summary>
    MSG_PLAYER_RESET,
    /// <summary>
    ///   <para>Notification that player needs to logout because the profile has moved to a new region.</para>
    /// </summary>
    MSG_PLAYER_MIGRATE,
    /// <summary>
    ///   <para>End of category.</para>
    /// </summary>
    PLAYER_END = 200,
    /// <summary>
    ///   <para>Chat Commands types.</para>
    /// </summary>
    CHAT_START = 0xc8,
    /// <summary>
    ///   <para>Chat Token request from Player.</para>
    /// </summary>
    REQ_CHAT_TOKEN,
    /// <summary>
    ///   <para>Chat Token response from Play.</para>
    /// </summary>
    RSP_CHAT_TOKEN,
    /// <summary>
    /// Only the token request and response plus the category bounds are repeated here. The full
    /// chat command list, with the same numbers starting at 0xc8, is the separate ChatType enum.
    /// </summary>
    CHAT_MSG_START = 0xfa,
    /// <summary>
    /// Each category's END value equals the next category's START (for example CHAT_END =
    /// GROUP_START = 300). A range check must therefore be start inclusive and end exclusive, or a
    /// boundary value falls into two categories.
    /// </summary>
    CHAT_END = 0x12c,
    /// <summary>
    ///   <para>Start of category.</para>
    /// </summary>
    GROUP_START = 0x12c,
    /// <summary>
    ///   <para>Request to create a new group. Only used from the script.</para>
    /// </summary>
    REQ_GROUP_CREATE,
    /// <summary>
    ///   <para>Response from the create request. Only used from the script.</para>
    /// </summary>
    RSP_GROUP_CREATE,
    /// <summary>
    ///   <para>Request to invity a player to join a group. If the player is online and the script doesn’t reject the request the system will generate a Player request to invite that player.</para>
    /// </summary>
    REQ_GROUP_INVITE,
    /// <summary>
    ///   <para>Responst ot the request to invite a player.</para>
    /// </summary>
    RSP_GROUP_INVITE,
    /// <summary>
    ///   <para>Request to update a group profile.</para>
    /// </summary>
    REQ_GROUP_PROFILE,
    /// <summary>
    ///   <para>Response from a group profile update.</para>
    /// </summary>
    RSP_GROUP_PROFILE,
    /// <summary>
    ///   <para>Request to update the group script.</para>
    /// </summary>
    REQ_GROUP_REQUEST,
    /// <summary>
    ///   <para>Response from a script update to the group. This is typically executed by the client who is hosting the group.</para>
    /// </summary>
    RSP_GROUP_REQUEST,
    /// <summary>
    ///   <para>Request for a group message to the server script.</para>
    /// </summary>
    REQ_GROUP_MESSAGE,
    /// <summary>
    ///   <para>Response from a group message to the server script.</para>
    /// </summary>
    RSP_GROUP_MESSAGE,
    /// <summary>
    ///   <para>Request for a group sync of all group information.</para>
    /// </summary>
    REQ_GROUP_SYNC,
    /// <summary>
    ///   <para>Response from a group sync of all group information.</para>
    /// </summary>
    RSP_GROUP_SYNC,
    /// <summary>
    ///   <para>Client code should ignore.</para>
    /// </summary>
    REQ_GROUP_LISTENER_REGISTER,
    /// <summary>
    ///   <para>Client code should ignore.</para>
    /// </summary>
    RSP_GROUP_LISTENER_REGISTER,
    /// <summary>
    ///   <para>Client code should ignore.</para>
    /// </summary>
    REQ_GROUP_LISTENER_UNREGISTER,
    /// <summary>
    ///   <para>Client code should ignore.</para>
    /// </summary>
    RSP_GROUP_LISTENER_UNREGISTER,
    /// <summary>
    ///   <para>Start of category.</para>
    /// </summary>
    GROUP_MSG_START = 0x15e,
    /// <summary>
    ///   <para>Notification from a group for a profile update.</para>
    /// </summary>
    MSG_GROUP_UPDATE = 0x15e,
    /// <summary>
    ///   <para>Notification from a group for a message from the server script of the group.</para>
    /// </summary>
    MSG_GROUP_DISPATCH,
    /// <summary>
    ///   <para>End of category.</para>
    /// </summary>
    GROUP_END = 400,
    /// <summary>
    ///   <para>Start of category.</para>
    /// </summary>
    AREAS_START = 0x1f4,
    /// <summary>
    ///   <para>Client code should ignore.</para>
    /// </summary>
    REQ_AREAS,
    /// <summary>
    ///   <para>Client code should ignore.</para>
    /// </summary>
    RSP_AREAS,
    /// <summary>
    ///   <para>Client code should ignore.</para>
    /// </summary>
    REQ_AREA_LISTENER_REGISTER,
    /// <summary>
    ///   <para>Client code should ignore.</para>
    /// </summary>
    RSP_AREA_LISTENER_REGISTER,
    /// <summary>
    ///   <para>Client code should ignore.</para>
    /// </summary>
    REQ_AREA_LISTENER_UNREGISTER,
    /// <summary>
    ///   <para>Client code should ignore.</para>
    /// </summary>
    RSP_AREA_LISTENER_UNREGISTER,
    /// <summary>
    ///   <para>Client code should ignore.</para>
    /// </summary>
    REQ_AREA_LISTENER_UPDATE,
    /// <summary>
    ///   <para>Client code should ignore.</para>
    /// </summary>
    RSP_AREA_LISTENER_UPDATE,
    /// <summary>
    ///   <para>Request for a player to enter an area at a specific named location.</para>
    /// </summary>
    REQ_AREA_ENTER,
    /// <summary>
    ///   <para>Response from a player to enter an area at a specific named location.</para>
    /// </summary>
    RSP_AREA_ENTER,
    /// <summary>
    ///   <para>Request for a player to exit an area they are currently in.</para>
    /// </summary>
    REQ_AREA_EXIT,
    /// <summary>
    ///   <para>Response from a player to exit an area.</para>
    /// </summary>
    RSP_AREA_EXIT,
    /// <summary>
    ///   <para>Request to move within an area to another location.</para>
    /// </summary>
    REQ_AREA_MOVE,
    /// <summary>
    ///   <para>Response from a move within an area to another location.</para>
    /// </summary>
    RSP_AREA_MOVE,
    /// <summary>
    ///   <para>Request for a sync of all data in an area. Useful when you need to sync both internal core and script information.</para>
    /// </summary>
    REQ_AREA_SYNC,
    /// <summary>
    ///   <para>Response from a sync of all area data.</para>
    /// </summary>
    RSP_AREA_SYNC,
    /// <summary>
    ///   <para>Request for an area message to the server script.</para>
    /// </summary>
    REQ_AREA_REQUEST,
    /// <summary>
    ///   <para>Response from an area message to the server script.</para>
    /// </summary>
    RSP_AREA_REQUEST,
    /// <summary>
    ///   <para>Request for an area message to the server script.</para>
    /// </summary>
    REQ_AREA_MESSAGE,
    /// <summary>
    ///   <para>Response from an area message to the server script.</para>
    /// </summary>
    RSP_AREA_MESSAGE,
    /// <summary>
    ///   <para>Start of category.</para>
    /// </summary>
    AREAS_MSG_START = 0x226,
    /// <summary>
    ///   <para>Message from area about an update.</para>
    /// </summary>
    MSG_AREA_UPDATE = 0x226,
    /// <summary>
    ///   <para>Client code should ignore.</para>
    /// </summary>
    MSG_AREA_LISTENER_UPDATE,
    /// <summary>
    ///   <para>Message from area for a message from the server script.</para>
    /// </summary>
    MSG_AREA_DISPATCH,
    /// <summary>
    ///   <para>Message from the area that is being destroyed by the server script.</para>
    /// </summary>
    MSG_AREA_DESTROY,
    /// <summary>
    ///   <para>Notification from an area that an entity (a player or group) has entered the area.</para>
    /// </summary>
    MSG_AREA_ENTITY_ENTER,
    /// <summary>
    ///   <para>Notification from an area that an entity (a player or group) has exited the area.</para>
    /// </summary>
    MSG_AREA_ENTITY_EXIT,
    /// <summary>
    ///   <para>Notification from an area that an entity (a player or group) has made a move to another location in the area.</para>
    /// </summary>
    MSG_AREA_ENTITY_MOVE,
    /// <summary>
    ///   <para>Notification from an area that an entity (a player or group) has been updated.</para>
    /// </summary>
    MSG_AREA_ENTITY_UPDATE,
    /// <summary>
    ///   <para>End of category.</para>
    /// </summary>
    AREAS_END = 600,
    /// <summary>
    ///   <para>Start of category.</para>
    /// </summary>
    GAME_START = 0x258,
    /// <summary>
    ///   <para>Request for game profile update.</para>
    /// </summary>
    REQ_GAME_PROFILE,
    /// <summary>
    ///   <para>Response from a game profile update.</para>
    /// </summary>
    RSP_GAME_PROFILE,
    /// <summary>
    ///   <para>Request for a game message to the game server script.</para>
    /// </summary>
    REQ_GAME_REQUEST,
    /// <summary>
    ///   <para>Response from a game message to the game server script.</para>
    /// </summary>
    RSP_GAME_REQUEST,
    /// <summary>
    ///   <para>Request for an game message to the server script.</para>
    /// </summary>
    REQ_GAME_MESSAGE,
    /// <summary>
    ///   <para>IResponse from an game message to the server script.</para>
    /// </summary>
    RSP_GAME_MESSAGE,
    /// <summary>
    ///   <para>Start of category.</para>
    /// </summary>
    GAME_MSG_START = 650,
    /// <summary>
    ///   <para>Message from game for a message from the server script.</para>
    /// </summary>
    MSG_GAME_DISPATCH = 0x28a,
    /// <summary>
    ///   <para>Message from the game that there is an update.</para>
    /// </summary>
    MSG_GAME_UPDATE,
    /// <summary>
    ///   <para>Messge from the game that the game server will shutdown soon.</para>
    /// </summary>
    MSG_GAME_SHUTDOWN,
    /// <summary>
    ///   <para>Message from the game on any kind of announcements.</para>
    /// </summary>
    MSG_GAME_ANNOUNCEMENT,
    /// <summary>
    ///   <para>End of category.</para>
    /// </summary>
    GAME_END = 700,
    /// <summary>
    ///   <para>Start of category.</para>
    /// </summary>
    MAILBOX_START = 700,
    /// <summary>
    ///   <para>Request for mailbox snapshot.</para>
    /// </summary>
    REQ_MAILBOX,
    /// <summary>
    ///   <para>Response with mailbox snapshot.</para>
    /// </summary>
    RSP_MAILBOX,
    /// <summary>
    ///   <para>Request for mail body.</para>
    /// </summary>
    REQ_MAIL_BODY,
    /// <summary>
    ///   <para>Response with mail body.</para>
    /// </summary>
    RSP_MAIL_BODY,
    /// <summary>
    ///   <para>Request to send mail.</para>
    /// </summary>
    REQ_MAIL_SEND,
    /// <summary>
    ///   <para>Response of send mail.</para>
    /// </summary>
    RSP_MAIL_SEND,
    /// <summary>
    ///   <para>Request for delete mail.</para>
    /// </summary>
    REQ_MAIL_DELETE,
    /// <summary>
    ///   <para>Response of delete mail.</para>
    /// </summary>
    RSP_MAIL_DELETE,
    /// <summary>
    ///   <para>Request for execute mail.</para>
    /// </summary>
    REQ_MAIL_EXECUTE,
    /// <summary>
    ///   <para>Response of execute mail.</para>
    /// </summary>
    RSP_MAIL_EXECUTE,
    /// <summary>
    ///   <para>Start of category.</para>
    /// </summary>
    MAILBOX_MSG_START = 750,
    /// <summary>
    ///   <para>Message of mailbox update.</para>
    /// </summary>
    MSG_MAILBOX_UPDATE = 0x2ee,
    /// <summary>
    ///   <para>End of category.</para>
    /// </summary>
    MAILBOX_END = 800,
    /// <summary>
    ///   <para>Start of category.</para>
    /// </summary>
    CMS_START = 800,
    /// <summary>
    /// CMS has only this one notification, pinned to 801 right after CMS_START.
    /// </summary>
    MSG_CMS_PACKAGE_UPDATE = 801,
    /// <summary>
    ///   <para>End of category.</para>
    /// </summary>
    CMS_END = 900,
    /// <summary>
    ///   <para>Start of category.</para>
    /// </summary>
    BANK_START = 900,
    /// <summary>
    ///   <para>Request for item purchase for player.</para>
    /// </summary>
    REQ_BANK_PURCHASE_CURRENCY = 901,
    /// <summary>
    ///   <para>Response of the banking item purchase for player.</para>
    /// </summary>
    RSP_BANK_PURCHASE_CURRENCY = 902,
    /// <summary>
    ///   <para>End of category.</para>
    /// </summary>
    BANK_END = 1000,
    /// <summary>
    ///   <para>Start of category.</para>
    /// </summary>
    LEADERBOARD_START = 1000,
    /// <summary>
    ///   <para>Request for leaderboard information.</para>
    /// </summary>
    REQ_LEADERBOARD_INFO = 1001,
    /// <summary>
    ///   <para>Response for leaderboard information.</para>
    /// </summary>
    RSP_LEADERBOARD_INFO = 1002,
    /// <summary>
    ///   <para>Request for a list of leaderboards.</para>
    /// </summary>
    REQ_LEADERBOARD_LIST = 1003,
    /// <summary>
    ///   <para>Response for a list of leaderboards.</para>
    /// </summary>
    RSP_LEADERBOARD_LIST = 1004,
    /// <summary>
    ///   <para>Request for leaderboard member information.</para>
    /// </summary>
    REQ_LEADERBOARD_MEMBER_INFO = 1005,
    /// <summary>
    ///   <para>Response for leaderboard member information.</para>
    /// </summary>
    RSP_LEADERBOARD_MEMBER_INFO = 1006,
    /// <summary>
    ///   <para>Request for members between scores for a specific leaderboard.</para>
    /// </summary>
    REQ_LEADERBOARD_MEMBERS_BETWEEN_SCORES = 1007,
    /// <summary>
    ///   <para>Response for members between scores for a specific leaderboard.</para>
    /// </summary>
    RSP_LEADERBOARD_MEMBERS_BETWEEN_SCORES = 1008,
    /// <summary>
    ///   <para>Request for members between ranks for a specific leaderboard.</para>
    /// </summary>
    REQ_LEADERBOARD_MEMBERS_BETWEEN_RANKS = 1009,
    /// <summary>
    ///   <para>Response for members between ranks for a specific leaderboard.</para>
    /// </summary>
    RSP_LEADERBOARD_MEMBERS_BETWEEN_RANKS = 1010,
    /// <summary>
    ///   <para>End of category.</para>
    /// </summary>
    LEADERBOARD_END = 1100,
    /// <summary>
    ///   <para>Start of category.</para>
    /// </summary>
    PRESENCE_START = 0x44c,
    /// <summary>
    ///   <para>Request to monitor presence updates for players.</para>
    /// </summary>
    REQ_PRESENCE_MONITOR,
    /// <summary>
    ///   <para>Response from presence monitor request.</para>
    /// </summary>
    RSP_PRESENCE_MONITOR,
    /// <summary>
    ///   <para>Request to unmonitor presence updates for players.</para>
    /// </summary>
    REQ_PRESENCE_UNMONITOR,
    /// <summary>
    ///   <para>Response from presence unmonitor request.</para>
    /// </summary>
    RSP_PRESENCE_UNMONITOR,
    /// <summary>
    ///   <para>Request to filter presence updates for players.</para>
    /// </summary>
    REQ_PRESENCE_FILTER,
    /// <summary>
    ///   <para>Response from presence filter request.</para>
    /// </summary>
    RSP_PRESENCE_FILTER,
    /// <summary>
    ///   <para>Request to lookup the last know presence information for players.</para>
    /// </summary>
    REQ_PRESENCE_LOOKUP,
    /// <summary>
    ///   <para>Response from presence lookup request.</para>
    /// </summary>
    RSP_PRESENCE_LOOKUP,
    /// <summary>
    ///   <para>Notification that a player has become online.</para>
    /// </summary>
    MSG_PRESENCE_PLAYER_ONLINE = 1109,
    /// <summary>
    ///   <para>Notification that a player has updated there presence.</para>
    /// </summary>
    MSG_PRESENCE_PLAYER_UPDATE,
    /// <summary>
    ///   <para>Notification that a player has become offline.</para>
    /// </summary>
    MSG_PRESENCE_PLAYER_OFFLINE,
    /// <summary>
    ///   <para>End of category.</para>
    /// </summary>
    PRESENCE_END = 1200
  }

   /// <summary>
   /// The error codes are grouped in ranges of 100 (system 0 to 100, client 100 to 300, player 300
   /// to 400, and so on up to 1200), and a code's range shows where it came from. Each END shares
   /// its value with the next START.
   /// </summary>
   public enum Error {
      /// <summary>
      ///   <para>No Error.</para>
      /// </summary>
      NONE,
      /// <summary>
      /// SYS_START is 1, not 0, because NONE takes 0. Implicit members after it count up from 2.
      /// </summary>
      SYS_START,
      /// <summary>
      ///   <para>An unknown general error condition. Contact Playgournd.io Support with details if this occurs.</para>
      /// </summary>
      GENERIC,
      /// <summary>
      ///   <para>Exception occured that was uncaught. Contact Playgournd.io Support with details if this occurs.</para>
      /// </summary>
      EXCEPTION,
      /// <summary>
      ///   <para>An lua exception was encountered on server. Contact game developer with details if this occurs.</para>
      /// </summary>
      SCRIPT_EXCEPTION,
      /// <summary>
      ///   <para>The object given was in an invalid state for the requested operation. Contact Playgournd.io Support with details if this occurs.</para>
      /// </summary>
      INVALID_STATE,
      /// <summary>
      ///   <para>The Lua data is Null. Contact Playgournd.io Support with details if this occurs.</para>
      /// </summary>
      NULL_DATA,
      /// <summary>
      ///   <para>The resource was not available.</para>
      /// </summary>
      NOT_FOUND,
      /// <summary>
      ///   <para>Not implemented. This may be occuring in places that are not finished features yet.</para>
      /// </summary>
      NOT_IMPLEMENTED,
      /// <summary>
      ///   <para>Invalid Implementation. Contact Playgournd.io Support with details if this occurs.</para>
      /// </summary>
      INVALID_IMPL,
      /// <summary>
      ///   <para>Invalid argument count when executing protocol command. Contact Playgournd.io Support with details if this occurs.</para>
      /// </summary>
      INVALID_ARG_COUNT,
      /// <summary>
      ///   <para>Invalid argument type when executing protocol command. Contact Playgournd.io Support with details if this occurs.</para>
      /// </summary>
      INVALID_ARG_TYPE,
      /// <summary>
      ///   <para>Invalid argument value when executing protocol command. Contact Playgournd.io Support with details if this occurs.</para>
      /// </summary>
      INVALID_ARG_VALUE,
      /// <summary>
      ///   <para>Invalid table key when exeucting protocol command. Contact Playgournd.io Support with details if this occurs.</para>
      /// </summary>
      INVALID_KEY,
      /// <summary>
      ///   <para>Invalid typing of the data. Contact Playgournd.io Support with details if this occurs.</para>
      /// </summary>
      INVALID_TYPE,
      /// <summary>
      /// These implicit system codes continue from INVALID_TYPE and must stay below 100. Adding
      /// members past SYS_END would spill into the client range.
      /// </summary>
      ALLOCATION_FAILED,
      OUT_OF_BOUNDS,
      KEY_NOT_FOUND,
      TIMEOUT,
      SDK_PROTOCOL_OUT_OF_DATE,
      FORCE_RELOGIN,
      INVALID_DATA,
      INTERNAL_SERVER,
      INVALID_JSON,
      STORAGE_FAILURE,
      /// <summary>
      /// SYS_END and CLIENT_START are both 100, and NET_GENERIC follows at 101.
      /// </summary>
      SYS_END = 100,
      CLIENT_START = 100,
      /// <summary>
      /// The client range runs from 100 to CLIENT_END 300, with implicit values from 101 up. New
      /// members belong at the end of this run, because inserting one higher up shifts every later
      /// client code.
      /// </summary>
      NET_GENERIC,
      NET_UNKNOWN,
      NET_CONN_ALREADY_OPENED,
      NET_CONN_NOT_OPENED,
      /// <summary>
      ///   <para>Connection failed. Most likely cause is that server is offline.</para>
      /// </summary>
      NET_CONN_FAILED,
      NET_CONN_EXCEPTION,
      NET_CONN_DISCONNECT,
      NET_RECONN_FAILED,
      NET_NO_CONN,
      NET_FILE_INFO_FAILED,
      NET_FILE_INVALID,
      NET_DOWNLOAD_FAILED,
      NET_DOWNLOAD_MISMATCH,
      NET_DOWNLOAD_TIMEOUT,
      NET_DOWNLOAD_REJECTED,
      NET_INVALID_PACKAGE,
      NET_INVALID_PACKAGE_ASSET,
      NET_INVALID_ASSET,
      /// <summary>
      ///   <para>Server is unavailable at the moment. This may be due to the server cluster going offline for regional updates or maintenance.</para>
      /// </summary>
      GAME_SERVER_UNAVAILABLE,
      /// <summary>
      ///   <para>Server has reached maximum load and cannot server any new players. This is related to your plan and if this occurs you should contact us to go over your options.</para>
      /// </summary>
      GAME_SERVER_MAX_LOAD,
      DEVICE_UNABLE_TO_WRITE_DATA,
      /// <summary>
      ///   <para>The username is already taken. Generally applicable for a manual account login.</para>
      /// </summary>
      ACCOUNT_USERNAME_TAKEN,
      /// <summary>
      ///   <para>The login credentials are invalid. This is more of a client error because if the credentials are wrong the client should be blocking that before it attempts to make a call.</para>
      /// </summary>
      ACCOUNT_INVALID_CREDENTIALS,
      ACCOUNT_DECLINED_FACEBOOK,
      ACCOUNT_DECLINED_GAMECENTER,
      ACCOUNT_DECLINED_GOOGLEPLAY,
      ACCOUNT_EMPTY,
      REQ_FAILED,
      REQ_TIMEOUT,
      REQ_AREA_FAILED,
      REQ_CHAT_FAILED,
      REQ_MAIL_FAILED,
      REQ_PLAYER_FAILED,
      NET_DISCONNECT_OTHER_DEVICE,
      CLIENT_UPDATED,
      ACCOUNT_ALREADY_ASSIGNED,
      LOCAL_GAMECENTER_AUTH_FAILED,
      LOCAL_GAMECENTER_AUTH_TOKEN_FAILED,
      LOCAL_GAMECENTER_AUTH_TIMEOUT,
      LOCAL_GOOGLE_PLAY_AUTH_FAILED,
      CLIENT_OUT_OF_DATE,
      INVALID_ACCOUNT_TYPE,
      INVALID_ACCOUNT,
      UNEXPECTED_KEY,
      INVALID_AUTH_FORMAT,
      PROVIDER_MISMATCH,
      INVALID_AUTH_TYPE,
      INVALID_AUTH_DATA,
      INVALID_TOKEN,
      /// <summary>
      /// CLIENT_END is fixed at 300 however many client codes come before it, so the implicit run
      /// above must stay below 300.
      /// </summary>
      CLIENT_END = 300,
      PLAYER_START = 300,
      /// <summary>
      ///   <para>Login to the server did not complete successfully.</para>
      /// </summary>
      PLAYER_LOGIN_FAILED,
      /// <summary>
      ///   <para>Logout to the server did not complete successfully.</para>
      /// </summary>
      PLAYER_LOGOUT_FAILED,
      /// <summary>
      ///   <para>The login script was rejected.</para>
      /// </summary>
      PLAYER_SCRIPT_REJECTED,
      /// <summary>
      /// Player codes continue implicitly from 301. These two take 304 and 305.
      /// </summary>
      PLAYER_LOGIN_EXCEPTION,
      PLAYER_CREATE_EXCEPTION,
      PLAYER_END = 400,
      /// <summary>
      /// The chat range from 400 to 500 is reserved but has no codes of its own.
      /// </summary>
      CHAT_START = 400,
      CHAT_END = 500,
      GROUP_START = 500,
      /// <summary>
      /// GROUP_EXISTS is 501, and the group codes follow in order up to 507.
      /// </summary>
      GROUP_EXISTS,
      GROUP_DOES_NOT_EXISTS,
      GROUP_INVALID_PERMISSIONS,
      GROUP_NOT_A_MEMBER,
      GROUP_ALREADY_MEMBER,
      GROUP_MEMBERSHIP_REJECTED,
      GROUP_INVITE_REQUIRED,
      GROUP_END = 600,
      AREA_START = 600,
      /// <summary>
      /// Area codes run implicitly from 601. The CELL_OCCUPIDED spelling is used as it stands, and
      /// renaming it would break any source that refers to it.
      /// </summary>
      INVALID_AREA,
      INVALID_LAYER,
      INVALID_LOCATION,
      INVALID_LOCATION_FORMAT,
      LOCATION_OCCUPIED,
      KEY_IN_LAYER,
      KEY_NOT_IN_LAYER,
      AREA_SCRIPT_REJECTED,
      CELL_OCCUPIDED,
      CELL_INVALID,
      CELL_FULL,
      MISSING_ENTRY,
      INVALID_MAP_TYPE,
      MAP_CORRUPTED,
      DUPLICATE_ENTRY,
      AREA_END = 700,
      /// <summary>
      /// The game, mailbox, CMS, bank and leaderboard error ranges hold only their bounds.
      /// </summary>
      GAME_START = 700,
      GAME_END = 800,
      MAILBOX_START = 800,
      MAILBOX_END = 900,
      CMS_START = 900,
      CMS_END = 1000,
      BANK_START = 1000,
      BANK_END = 1100,
      LEADERBOARD_START = 1100,
      LEADERBOARD_END = 1200
    }

   /// <summary>
   /// OPEN is 0, so a group mode that was never set reads as open.
   /// </summary>
   public enum GroupMode {
      /// <summary>
      ///   <para>Anyone may join the group without invite or approval from host.</para>
      /// </summary>
      OPEN,
      /// <summary>
      ///   <para>Players must request to join and can only join when host sends a join.</para>
      /// </summary>
      CLOSED
    }

   /// <summary>
   /// These values count from UNKNOWN = 0, so a value that was never set reads as UNKNOWN.
   /// </summary>
   public enum LeaderboardEntityType {
      UNKNOWN,
      PLAYER,
      GROUP,
      AREA
    }

   /// <summary>
   /// NEW is 0 and EXPIRED is 1. There is no value for a deleted mail.
   /// </summary>
   public enum MailboxUpdateType {
      /// <summary>
      ///   <para>A new mail has been received.</para>
      /// </summary>
      NEW,
      /// <summary>
      ///   <para>A mail has expired.</para>
      /// </summary>
      EXPIRED
    }
}

// Stand-in for the backend's game server: the WebSocket session, its commands and the pushes it sends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using MessagePack;
using Playground;
using Playground.Sockets;

namespace PlaygroundServer
{
    public class Session
    {
        public WebSocket Socket;
        public long PKey;
        public readonly SemaphoreSlim Sending = new SemaphoreSlim(1);
    }

    public partial class StandIn
    {
        private async Task Run(Session s)
        {
            lock (m_lock) m_sessions.Add(s);
            byte[] buffer = new byte[65536];
            MemoryStream message = new MemoryStream();
            try
            {
                while (s.Socket.State == WebSocketState.Open)
                {
                    WebSocketReceiveResult r = await s.Socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (r.MessageType == WebSocketMessageType.Close)
                        break;
                    message.Write(buffer, 0, r.Count);
                    if (!r.EndOfMessage)
                        continue;
                    Packet req = Packet.Deserialize(message.ToArray());
                    message.SetLength(0);
                    List<KeyValuePair<Session, Packet>> outbox = new List<KeyValuePair<Session, Packet>>();
                    lock (m_lock) Handle(s, req, outbox);
                    await Flush(outbox);
                }
            }
            catch (Exception)
            {
            }
            lock (m_lock)
            {
                m_sessions.Remove(s);
                foreach (AreaState area in m_areas.Values)
                    area.Listeners.Remove(s);
            }
        }

        private static async Task Flush(List<KeyValuePair<Session, Packet>> outbox)
        {
            foreach (KeyValuePair<Session, Packet> kv in outbox)
            {
                await kv.Key.Sending.WaitAsync();
                try
                {
                    await kv.Key.Socket.SendAsync(new ArraySegment<byte>(kv.Value.Serialize()), WebSocketMessageType.Binary, true, CancellationToken.None);
                }
                catch (Exception)
                {
                }
                finally
                {
                    kv.Key.Sending.Release();
                }
            }
        }

        private static void Add(List<KeyValuePair<Session, Packet>> outbox, IEnumerable<Session> to, Packet p)
        {
            foreach (Session s in to.ToArray())
                outbox.Add(new KeyValuePair<Session, Packet>(s, p));
        }

        private void Handle(Session s, Packet req, List<KeyValuePair<Session, Packet>> outbox)
        {
            CommType type = (CommType)req.Type;
            Packet rsp = new Packet() { Type = req.Type + 1 };
            PlayerState player = null;
            AreaState area = null;
            if (type != CommType.REQ_PLAYER_LOGIN && !m_players.TryGetValue(s.PKey, out player))
                rsp.Err = Error.INVALID_STATE;
            else if (type >= CommType.REQ_AREAS + 2 && type <= CommType.RSP_AREA_MESSAGE && !m_areas.TryGetValue(req.Name ?? "", out area))
                rsp.Err = Error.INVALID_AREA;
            else switch (type)
            {
                case CommType.REQ_PLAYER_LOGIN:
                    long pkey;
                    if (req.Name != null && m_tokens.Remove(req.Name, out pkey))
                    {
                        s.PKey = pkey;
                        rsp.Player = m_players[pkey].Info;
                        rsp.Props = Pack(m_players[pkey].Props);
                    }
                    else
                        rsp.Err = Error.PLAYER_LOGIN_FAILED;
                    break;
                case CommType.REQ_SYS_CLOCK_SYNC:
                    rsp.Key = NowMs;
                    break;
                case CommType.REQ_MAILBOX:
                    rsp.Mailbox = MailboxOf(player);
                    break;
                case CommType.REQ_MAIL_DELETE:
                case CommType.REQ_MAIL_EXECUTE:
                    Mail mail = player.Mail.Find(m => m.Head.MailKey == req.Key);
                    if (mail == null || (type == CommType.REQ_MAIL_EXECUTE && mail.ExecType != "reward"))
                    {
                        rsp.Err = Error.NOT_FOUND;
                        break;
                    }
                    if (type == CommType.REQ_MAIL_EXECUTE)
                    {
                        Grant(s, player, mail.Rewards, outbox);
                        rsp.Data = Pack(Result(true, "ok", mail.Rewards));
                    }
                    player.Mail.Remove(mail);
                    outbox.Add(new KeyValuePair<Session, Packet>(s, new Packet(CommType.MSG_MAILBOX_UPDATE) { Mailbox = MailboxOf(player) }));
                    break;
                case CommType.REQ_PLAYER_REQUEST:
                    PlayerScript(s, player, req, rsp, outbox);
                    break;
                case CommType.REQ_AREAS:
                    rsp.Names = m_areas.Keys.ToList();
                    break;
                case CommType.REQ_AREA_LISTENER_REGISTER:
                    area.Listeners.Add(s);
                    rsp.Area = Snapshot(area);
                    break;
                case CommType.REQ_AREA_SYNC:
                    rsp.Area = Snapshot(area);
                    break;
                case CommType.REQ_AREA_LISTENER_UNREGISTER:
                    if (!area.Listeners.Remove(s))
                        rsp.Err = Error.KEY_NOT_IN_LAYER;
                    else if (area.Layers[0].Remove(s.PKey, out AreaEntity gone))
                        Add(outbox, area.Listeners, new Packet(CommType.MSG_AREA_ENTITY_EXIT) { Name = area.Info.Name, Entity = gone });
                    break;
                case CommType.REQ_AREA_LISTENER_UPDATE:
                    AreaEntity self;
                    if (area.Layers[0].TryGetValue(s.PKey, out self))
                    {
                        byte[] src = self.Loc;
                        self.Loc = req.Data;
                        Add(outbox, area.Listeners, new Packet(CommType.MSG_AREA_ENTITY_MOVE) { Name = area.Info.Name, Entity = self, Loc = src });
                    }
                    else
                    {
                        area.Layers[0][s.PKey] = self = new AreaEntity() { Type = AreaEntityType.PLAYER, Key = s.PKey, Loc = req.Data };
                        Add(outbox, area.Listeners, new Packet(CommType.MSG_AREA_ENTITY_ENTER) { Name = area.Info.Name, Entity = self });
                    }
                    break;
                case CommType.REQ_AREA_REQUEST:
                    Dictionary<object, object> args = Args(req.Data);
                    if (req.Kind != "setProp" || !(args.GetValueOrDefault("key") is string))
                    {
                        rsp.Err = Error.AREA_SCRIPT_REJECTED;
                        break;
                    }
                    string key = (string)args["key"];
                    area.Props[key] = args.GetValueOrDefault("value");
                    rsp.Area = new PayloadArea() { Base = area.Info, Props = Pack(new Dictionary<object, object>() { { key, area.Props[key] } }) };
                    rsp.Data = Pack(Result(true, "ok", area.Props[key]));
                    Add(outbox, area.Listeners.Where(l => l != s), new Packet(CommType.MSG_AREA_UPDATE) { Name = area.Info.Name, Area = rsp.Area });
                    break;
                case CommType.REQ_AREA_MESSAGE:
                    Add(outbox, area.Listeners, new Packet(CommType.MSG_AREA_DISPATCH) { Name = area.Info.Name, Kind = req.Kind, Data = req.Data });
                    return;
                case (CommType)ChatType.CHAT_REQ_CHANNEL_SEND_MESSAGE:
                    ChannelSendMessage(player, req, rsp);
                    break;
                default:
                    rsp.Err = Error.NOT_IMPLEMENTED;
                    break;
            }
            outbox.Add(new KeyValuePair<Session, Packet>(s, rsp));
        }

        // Player scripts answer a map {success, response, data}.
        private void PlayerScript(Session s, PlayerState player, Packet req, Packet rsp, List<KeyValuePair<Session, Packet>> outbox)
        {
            Dictionary<object, object> args = Args(req.Data);
            switch (req.Kind)
            {
                case "addCurrency":
                    string prop = args.GetValueOrDefault("arg0") as string;
                    long amount;
                    if (prop == null || !prop.StartsWith("inv_") || !long.TryParse(Convert.ToString(args.GetValueOrDefault("arg1")), out amount))
                    {
                        rsp.Data = Pack(Result(false, "invalid arguments", null));
                        return;
                    }
                    long total = Convert.ToInt64(player.Props.GetValueOrDefault(prop, 0L)) + amount;
                    SetProps(s, player, new Dictionary<string, object>() { { prop, total } }, outbox);
                    rsp.Data = Pack(Result(true, "ok", total));
                    return;
                case "claimEventPrize":
                    long mailKey = Convert.ToInt64(args.GetValueOrDefault("mailKey", 0L));
                    Mail mail = player.Mail.Find(m => m.Head.MailKey == mailKey && m.ExecType == (args.GetValueOrDefault("type") as string));
                    if (mail == null)
                    {
                        rsp.Data = Pack(Result(false, "no prize to claim", null));
                        return;
                    }
                    mail.ExecType = "claimed";
                    Grant(s, player, mail.Rewards, outbox);
                    rsp.Data = Pack(Result(true, "ok", mail.Rewards));
                    return;
            }
            rsp.Err = Error.PLAYER_SCRIPT_REJECTED;
        }

        private void Grant(Session s, PlayerState player, object[] rewards, List<KeyValuePair<Session, Packet>> outbox)
        {
            Dictionary<string, object> changed = new Dictionary<string, object>();
            foreach (Dictionary<object, object> reward in rewards)
            {
                string prop = "inv_" + reward["id"];
                changed[prop] = Convert.ToInt64(player.Props.GetValueOrDefault(prop, 0L)) + Convert.ToInt64(reward["count"]);
            }
            SetProps(s, player, changed, outbox);
        }

        private void SetProps(Session s, PlayerState player, Dictionary<string, object> changed, List<KeyValuePair<Session, Packet>> outbox)
        {
            foreach (KeyValuePair<string, object> kv in changed)
                player.Props[kv.Key] = kv.Value;
            Add(outbox, m_sessions.Where(o => o.PKey == player.Info.PKey), new Packet(CommType.MSG_PLAYER_UPDATE) { Player = player.Info, Props = Pack(changed) });
        }

        private static Dictionary<object, object> Args(byte[] data)
        {
            return (data == null ? null : MessagePackSerializer.Deserialize<object>(data) as Dictionary<object, object>) ?? new Dictionary<object, object>();
        }

        private static Dictionary<object, object> Result(bool success, string response, object data)
        {
            return new Dictionary<object, object>() { { "success", success }, { "response", response }, { "data", data } };
        }

        private static InfoMailbox MailboxOf(PlayerState player)
        {
            return new InfoMailbox() { Owner = player.Info.PKey, Mail = player.Mail.Select(m => m.Head).ToList() };
        }

        private static PayloadArea Snapshot(AreaState area)
        {
            return new PayloadArea()
            {
                Base = area.Info,
                Props = Pack(area.Props),
                Incoming = area.Layers.Select(l => l.Values.ToList()).ToList()
            };
        }

        private void Send(Func<IEnumerable<Session>> to, Packet p)
        {
            List<KeyValuePair<Session, Packet>> outbox = new List<KeyValuePair<Session, Packet>>();
            lock (m_lock) Add(outbox, to(), p);
            Flush(outbox).GetAwaiter().GetResult();
        }

        // Server-side changes, pushed to the sessions that follow them.

        public void SetPlayerProps(long pkey, Dictionary<string, object> props, int? meta = null)
        {
            List<KeyValuePair<Session, Packet>> outbox = new List<KeyValuePair<Session, Packet>>();
            lock (m_lock)
            {
                PlayerState player = m_players[pkey];
                if (meta != null)
                    player.Info.Meta = meta.Value;
                SetProps(null, player, props, outbox);
            }
            Flush(outbox).GetAwaiter().GetResult();
        }

        public void UpdatePackage(string package, string file, byte[] payload)
        {
            lock (m_lock) Content.Set(package, file, payload);
            Send(() => m_sessions, new Packet(CommType.MSG_CMS_PACKAGE_UPDATE) { Name = package });
        }

        public void SetAreaEntity(string name, int layer, AreaEntity entity)
        {
            AreaState area = m_areas[name];
            bool known;
            lock (m_lock)
            {
                known = area.Layers[layer].ContainsKey(entity.Key);
                area.Layers[layer][entity.Key] = entity;
            }
            Send(() => area.Listeners, new Packet(known ? CommType.MSG_AREA_ENTITY_UPDATE : CommType.MSG_AREA_ENTITY_ENTER) { Name = name, Layer = layer, Entity = entity });
        }

        public void RemoveAreaEntity(string name, int layer, long key)
        {
            AreaState area = m_areas[name];
            AreaEntity gone;
            lock (m_lock) area.Layers[layer].Remove(key, out gone);
            Send(() => area.Listeners, new Packet(CommType.MSG_AREA_ENTITY_EXIT) { Name = name, Layer = layer, Entity = gone });
        }

        public void MoveAreaEntity(string name, int layer, long key, Point loc)
        {
            AreaState area = m_areas[name];
            AreaEntity entity = area.Layers[layer][key];
            byte[] src = entity.Loc;
            lock (m_lock) entity.Loc = loc.Serialize();
            Send(() => area.Listeners, new Packet(CommType.MSG_AREA_ENTITY_MOVE) { Name = name, Layer = layer, Entity = entity, Loc = src });
        }

        public void SetAreaProps(string name, Dictionary<string, object> props)
        {
            AreaState area = m_areas[name];
            lock (m_lock)
                foreach (KeyValuePair<string, object> kv in props)
                    area.Props[kv.Key] = kv.Value;
            Send(() => area.Listeners, new Packet(CommType.MSG_AREA_UPDATE) { Name = name, Area = new PayloadArea() { Base = area.Info, Props = Pack(props) } });
        }

        public void DestroyArea(string name)
        {
            AreaState area = m_areas[name];
            lock (m_lock) m_areas.Remove(name);
            Send(() => area.Listeners, new Packet(CommType.MSG_AREA_DESTROY) { Name = name });
        }
    }
}

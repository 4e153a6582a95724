/*
 * Sends area commands through the transport Manager, turns their replies into delegate callbacks,
 * and routes area push packets to an IAreaDelegate. Each request builds a Packet with the name,
 * kind and data fields its command uses. The reply callback unpacks the reply's Area payload, or
 * an empty one when the reply carries none, so callbacks get null fields instead of throwing.
 * OnReceive tells whether a pushed packet was one of the area types.
 */
using System.Collections.Generic;
using Playground.Sockets;

namespace Playground.Protocol.Area
{
  /// <summary>
  /// Gets the area's base info, its blobs and its per-layer entity lists from a register or sync
  /// reply, along with the reply's error.
  /// </summary>
  public delegate void SyncDel(InfoArea info, byte[] props, byte[] profile,
    List<List<AreaEntity>> incoming, List<List<AreaEntity>> outgoing, List<List<AreaEntity>> updated, Error err);

  public delegate void ScriptDel(InfoArea info, byte[] props, byte[] profile, byte[] rsp, Error err);

  /// <summary>
  /// Area commands (REQ_AREAS .. REQ_AREA_MESSAGE) and the area pushes, which go to Delegate.
  /// </summary>
  public class AreaProtocol : IProtocol
  {
    public Playground.Transport.Manager TransManager { get; set; }

    public IAreaDelegate Delegate { get; set; }

    public void RequestList(ReqStringsDel del)
    {
      // The callback is optional; when del is null the request is still sent and the reply is
      // simply consumed.
      TransManager.Send(new Packet(CommType.REQ_AREAS), rsp =>
      {
        if (del != null)
          del(rsp.Names, rsp.Err);
      });
    }

    public void RequestListenerRegister(string name, byte[] bounds, SyncDel del)
    {
      Sync(CommType.REQ_AREA_LISTENER_REGISTER, name, bounds, del);
    }

    public void RequestListenerUnregister(string name, ReqDel del)
    {
      TransManager.Send(new Packet(CommType.REQ_AREA_LISTENER_UNREGISTER) { Name = name }, rsp =>
      {
        if (del != null)
          del(rsp.Err);
      });
    }

    public void RequestListenerUpdate(string name, byte[] location, ReqDel del)
    {
      TransManager.Send(new Packet(CommType.REQ_AREA_LISTENER_UPDATE) { Name = name, Data = location }, rsp =>
      {
        if (del != null)
          del(rsp.Err);
      });
    }

    public void RequestSync(string name, byte[] bounds, SyncDel del)
    {
      Sync(CommType.REQ_AREA_SYNC, name, bounds, del);
    }

    public void RequestScriptRequest(string name, string type, byte[] args, ScriptDel del)
    {
      TransManager.Send(new Packet(CommType.REQ_AREA_REQUEST) { Name = name, Kind = type, Data = args }, rsp =>
      {
        PayloadArea area = rsp.Area ?? new PayloadArea();
        if (del != null)
          del(area.Base, area.Props, area.Profile, rsp.Data, rsp.Err);
      });
    }

    /// <summary>
    /// No reply callback is registered, so any reply to this command finds nothing waiting and goes
    /// to the Manager's delegate instead.
    /// </summary>
    public void RequestScriptMessage(string name, string type, byte[] args)
    {
      TransManager.Send(new Packet(CommType.REQ_AREA_MESSAGE) { Name = name, Kind = type, Data = args });
    }

    /// <summary>
    /// Shared by listener register and sync, which differ only in command type; the bounds travel
    /// in Data.
    /// </summary>
    private void Sync(CommType type, string name, byte[] bounds, SyncDel del)
    {
      TransManager.Send(new Packet(type) { Name = name, Data = bounds }, rsp =>
      {
        PayloadArea area = rsp.Area ?? new PayloadArea();
        if (del != null)
          del(area.Base, area.Props, area.Profile, area.Incoming, area.Outgoing, area.Updated, rsp.Err);
      });
    }

    public bool OnReceive(Packet msg)
    {
      // Delegate must be set before any of these pushes arrives. Both update kinds are reported
      // the same way, and any other type returns false without being touched.
      switch ((CommType)msg.Type)
      {
        case CommType.MSG_AREA_UPDATE:
        case CommType.MSG_AREA_LISTENER_UPDATE:
          Delegate.OnAreaUpdate(msg.Name, msg.Area);
          break;
        case CommType.MSG_AREA_DISPATCH:
          Delegate.OnAreaDispatch(msg.Name, msg.Kind, msg.Data);
          break;
        case CommType.MSG_AREA_DESTROY:
          Delegate.OnAreaDestroy(msg.Name);
          break;
        case CommType.MSG_AREA_ENTITY_ENTER:
          Delegate.OnAreaEntityEnter(msg.Name, msg.Layer, msg.Entity);
          break;
        case CommType.MSG_AREA_ENTITY_EXIT:
          Delegate.OnAreaEntityExit(msg.Name, msg.Layer, msg.Entity);
          break;
        case CommType.MSG_AREA_ENTITY_MOVE:
          Delegate.OnAreaEntityMove(msg.Name, msg.Layer, msg.Loc, msg.Entity);
          break;
        case CommType.MSG_AREA_ENTITY_UPDATE:
          Delegate.OnAreaEntityUpdate(msg.Name, msg.Layer, msg.Entity);
          break;
        default:
          return false;
      }
      return true;
    }
  }
}

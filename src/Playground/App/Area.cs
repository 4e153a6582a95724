/*
 * Client-side view of a named server area: it holds the area's info, profile and property map, and
 * turns server replies and pushed events into callbacks on two listener kinds. NotifyT1 reaches
 * area listeners (updated, dispatch, destroyed) and NotifyT2 reaches entity listeners (enter,
 * exit, move, update). A static dictionary keyed by area name holds the areas created by
 * RegisterListener; UnregisterListener, OnDestroy, RemoveInstance and Release take them out, while
 * Query and ScriptRequest update a registered area when present. Entity data is decoded through
 * Manager.Driver under a per-type name, and locations are tried as Point first with a driver
 * "location" fallback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.Specialized;

using Playground.Utils;
using Playground.Protocol.Area;

namespace Playground.App
{
  public class Area : Notifier<IAreaDelegate, IAreaEntityDelegate>
  {
    /// <summary>
    /// Merged property tree; it stays null until the first non-null props payload, which is why
    /// every Property overload checks it first.
    /// </summary>
    private HybridDictionary mProps;

    /// <summary>
    /// Shared by all areas and keyed by area name; a later registration under the same name
    /// replaces the earlier entry.
    /// </summary>
    private static Dictionary<string, Area> mInstances = new Dictionary<string, Area>();

    // New Area from Protocol
    private Area(InfoArea info, byte[] props, byte[] profile)
    {
      // Built only from a server reply; any part passed as null simply stays unset.
      Update(info, props, profile);
    }

    public InfoArea Info { get; set; }

    public object Profile { get; set; }

    /// <summary>
    /// Name is the registry key used by UnregisterListener and the area name sent with each
    /// instance request.
    /// </summary>
    public string Name { get { return Info.Name; } }

    public int Layers { get { return Info.Layers; } }

    public string Status { get { return Info.Status; } }

    public AreaCategory Category { get { return Info.Category; } }

    /// <summary>
    /// Casts without conversion, so T must match whatever the driver produced for "profile" or an
    /// InvalidCastException is thrown.
    /// </summary>
    public T GetProfile<T>()
    {
      return ((T)Profile);
    }

    public object Property(string key)
    {
      // HybridDictionary returns null for a missing key, so a missing property and one stored as
      // null look the same.
      object inst = null;
      if (mProps != null)
        inst = mProps[key];
      return inst;
    }

    /// <summary>
    /// Walks nested maps: Property("stats", ["hp", "max"]) returns mProps["stats"]["hp"]["max"].
    /// The walk yields null once any level is missing or not a HybridDictionary; with an empty idxs
    /// array, a top-level value that is not a map also gives null.
    /// </summary>
    public object Property(string key, string[] idxs)
    {
      object inst = null;
      if (mProps != null)
      {
        inst = mProps[key] as HybridDictionary;
        int count = idxs.Length;
        for (int i = 0; i < count && inst != null; i++)
        {
          string idx = idxs[i];
          inst = (inst as HybridDictionary)?[idx];
        }
      }
      return inst;
    }

    /// <summary>
    /// Same walk as the array overload, taking a List of indexes.
    /// </summary>
    public object Property(string key, List<string> idxs)
    {
      object inst = null;
      if (mProps != null)
      {
        inst = mProps[key] as HybridDictionary;
        int count = idxs.Count;
        for (int i = 0; i < count && inst != null; i++)
        {
          string idx = idxs[i];
          inst = (inst as HybridDictionary)?[idx];
        }
      }
      return inst;
    }

    /// <summary>
    /// Converts the stored value with Convert.ChangeType, so a stored long 5 read as int gives 5; a
    /// missing key, or no props yet, returns defaultValue.
    /// </summary>
    public T Property<T>(string key, T defaultValue)
    {
      if (mProps != null && mProps.Contains(key))
      {
        return (T)System.Convert.ChangeType(mProps[key], typeof(T));
      }
      return defaultValue;
    }

    /// <summary>
    /// Point bounds use their own serializer; a null Point sends null bounds.
    /// </summary>
    public void Sync(Point bounds, ReqDel del = null)
    {
      byte[] b = null;
      if (bounds != null)
        b = bounds.Serialize();
      Sync(b, del);
    }

    /// <summary>
    /// Other bounds objects go through the driver under the "bounds" name.
    /// </summary>
    public void Sync(object bounds, ReqDel del = null)
    {
      byte[] b = null;
      if (bounds != null)
        b = Manager.Driver.Serialize(Playground.Category.AREA, "bounds", bounds);
      Sync(b, del);
    }

    public void Sync(byte[] data, ReqDel del = null)
    {
      Area self = this;
      // Sync updates this instance directly rather than looking it up in the registry.
      Manager.Instance.ProtoArea.RequestSync(Info.Name, data,
        delegate (InfoArea info, byte[] props, byte[] profile,
          List<List<AreaEntity>> incoming, // incoming
          List<List<AreaEntity>> outgoing, // outgoing
          List<List<AreaEntity>> updated, // updated entities
          Error err)
        {
          bool result = false;
          if (err == Error.NONE)
          {
            // OnAreaUpdated fires only when the reply carried at least one of info, props or
            // profile.
            result = self.Update(info, props, profile);
            if (result)
              self.NotifyT1(d => d.OnAreaUpdated(self));
            // Only incoming lists become notifications here; the outer list index is the layer, so
            // entities in incoming[2] are reported on layer 2.
            if (incoming != null)
            {
              int layers = incoming.Count;
              for (int layer = 0; layer < layers; layer++)
              {
                List<AreaEntity> entities = incoming[layer];
                if (entities != null)
                {
                  for (int i = 0, count = entities.Count; i < count; i++)
                  {
                    AreaEntity entity = entities[i];
                    object eData = Manager.Driver.Deserialize(Playground.Category.AREA, EntityName(entity.Type), entity.Data);
                    long eKey = entity.Key;
                    object eLoc = Point.Deserialize(entity.Loc);
                    if (eLoc == null)
                      eLoc = Manager.Driver.Deserialize(Playground.Category.AREA, "location", entity.Loc);
                    AreaEntityType eType = entity.Type;
                    self.NotifyT2(d => d.OnAreaEntityEnter(self, layer, eLoc, eType, eKey, eData));
                  }
                }
              }
            }
          }
          // Called on success and failure alike with the request's error.
          if (del != null)
            del(err);
        });
    }

    public void UnregisterListener(ReqDel del = null)
    {
      // The name is read before the request; on success the entry registered under that name is
      // the one notified and removed.
      string name = Name;
      Manager.Instance.ProtoArea.RequestListenerUnregister(name,
        delegate (Error error)
        {
          if (error == Error.NONE)
          {
            Area area = Instance(name);
            if (area != null)
            {
              area.NotifyT1(d => d.OnAreaDestroyed(area));
              mInstances.Remove(name);
            }
          }
          if (del != null)
            del(error);
        });
    }

    public void MoveListener(Point newLocation)
    {
      MoveListener(newLocation.Serialize());
    }

    public void MoveListener(object newLocation)
    {
      byte[] l = null;
      if (newLocation != null)
        l = Manager.Driver.Serialize(Playground.Category.AREA, "location", newLocation);
      MoveListener(l);
    }

    /// <summary>
    /// Passes no callback, so the caller gets no result for the move.
    /// </summary>
    public void MoveListener(byte[] newLocation)
    {
      Manager.Instance.ProtoArea.RequestListenerUpdate(Name, newLocation, null);
    }

    /// <summary>
    /// The instance script overloads forward to the static ones with this area's name.
    /// </summary>
    public void ScriptRequest<T>(string type, ReqAreaScriptReqDel<T> del = null) where T : class
    {
      ScriptRequest<T>(Name, type, del);
    }

    public void ScriptRequest<T1, T2>(string type, T1 args, ReqAreaScriptReqDel<T2> del = null)
        where T1 : class
        where T2 : class
    {
      ScriptRequest<T1, T2>(Name, type, args, del);
    }

    public void ScriptRequest<T>(string type, byte[] data, ReqAreaScriptReqDel<T> del) where T : class
    {
      ScriptRequest<T>(Name, type, data, del);
    }

    /// <summary>
    /// Uses the driver's Serialize without a category or name, then sends without waiting for any
    /// reply.
    /// </summary>
    public void ScriptMessage<T>(string type, T args)
    {
      byte[] a = Manager.Driver.Serialize(args);
      Manager.Instance.ProtoArea.RequestScriptMessage(Name, type, a);
    }

    /// <summary>
    /// Forwards with null args.
    /// </summary>
    public void ScriptMessage(string type)
    {
      ScriptMessage(Name, type);
    }

    /////////////////////////////////////////////////////////////////////////////////

    public bool Update(InfoArea info, byte[] props, byte[] profile)
    {
      // Each non-null part replaces the stored one, with props merged rather than replaced; the
      // result is true if any part was present, so a reply with only a profile keeps Info and
      // returns true, while all three null returns false.
      bool result = false;
      if (info != null)
      {
        Info = info;
        result = true;
      }
      if (profile != null)
      {
        Profile = Manager.Driver.Deserialize(Playground.Category.AREA, "profile", profile);
        result = true;
      }
      if (props != null)
      {
        SetProps(props);
        result = true;
      }
      return result;
    }

    public override string ToString()
    {
      string str = "Info = " + Info;
      str += ("\nProfile = " + Profile);
      return str;
    }

    /////////////////////////////////////////////////////////////////////////////////

    public void OnEntityEnter(int layer, AreaEntity entity)
    {
      // Handles a single pushed entity event; a null entity is ignored.
      if (entity != null)
      {
        object eData = Manager.Driver.Deserialize(Playground.Category.AREA, EntityName(entity.Type), entity.Data);
        long eKey = entity.Key;
        object eLoc = Point.Deserialize(entity.Loc);
        if (eLoc == null)
          eLoc = Manager.Driver.Deserialize(Playground.Category.AREA, "location", entity.Loc);
        AreaEntityType eType = entity.Type;
        NotifyT2(d => d.OnAreaEntityEnter(this, layer, eLoc, eType, eKey, eData));
      }
    }

    public void OnEntityExit(int layer, AreaEntity entity)
    {
      if (entity != null)
      {
        long eKey = entity.Key;
        object eLoc = Point.Deserialize(entity.Loc);
        if (eLoc == null)
          eLoc = Manager.Driver.Deserialize(Playground.Category.AREA, "location", entity.Loc);
        AreaEntityType eType = entity.Type;
        NotifyT2(d => d.OnAreaEntityExit(this, layer, eLoc, eType, eKey));
      }
    }

    /// <summary>
    /// The previous location arrives as separate bytes and is decoded with the same
    /// Point-then-driver fallback as the new one.
    /// </summary>
    public void OnEntityMove(int layer, byte[] srcLoc, AreaEntity entity)
    {
      if (entity != null)
      {
        long eKey = entity.Key;
        object eDstLoc = Point.Deserialize(entity.Loc);
        object eSrcLoc = Point.Deserialize(srcLoc);
        if (eDstLoc == null)
          eDstLoc = Manager.Driver.Deserialize(Playground.Category.AREA, "location", entity.Loc);
        if (eSrcLoc == null)
          eSrcLoc = Manager.Driver.Deserialize(Playground.Category.AREA, "location", srcLoc);
        AreaEntityType eType = entity.Type;
        NotifyT2(d => d.OnAreaEntityMove(this, layer, eDstLoc, eSrcLoc, eType, eKey));
      }
    }

    public void OnEntityUpdate(int layer, AreaEntity entity)
    {
      if (entity != null)
      {
        long eKey = entity.Key;
        AreaEntityType eType = entity.Type;
        object eData = Manager.Driver.Deserialize(Playground.Category.AREA, EntityName(entity.Type), entity.Data);
        // Update events here carry no location, so listeners receive null for it.
        NotifyT2(d => d.OnAreaEntityUpdated(this, layer, null, eType, eKey, eData));
      }
    }

    /// <summary>
    /// Applies a pushed payload in order: area state first, with OnAreaUpdated if anything changed,
    /// then enters, exits and updates, each on the layer given by its outer list index.
    /// </summary>
    public void OnUpdate(PayloadArea area)
    {
      if (area != null)
      {
        OnUpdate(area.Base, area.Props, area.Profile);
        if (area.Incoming != null)
        {
          int layers = area.Incoming.Count;
          for (int layer = 0; layer < layers; layer++)
          {
            List<AreaEntity> entities = area.Incoming[layer];
            if (entities != null)
            {
              for (int i = 0, count = entities.Count; i < count; i++)
              {
                AreaEntity entity = entities[i];
                object eData = Manager.Driver.Deserialize(Playground.Category.AREA, EntityName(entity.Type), entity.Data);
                long eKey = entity.Key;
                object eLoc = Point.Deserialize(entity.Loc);
                if (eLoc == null)
                  eLoc = Manager.Driver.Deserialize(Playground.Category.AREA, "location", entity.Loc);
                AreaEntityType eType = entity.Type;
                NotifyT2(d => d.OnAreaEntityEnter(this, layer, eLoc, eType, eKey, eData));
              }
            }
          }
        }
        // Exits carry no entity data, only key, type and location.
        if (area.Outgoing != null)
        {
          int layers = area.Outgoing.Count;
          for (int layer = 0; layer < layers; layer++)
          {
            List<AreaEntity> entities = area.Outgoing[layer];
            if (entities != null)
            {
              for (int i = 0, count = entities.Count; i < count; i++)
              {
                AreaEntity entity = entities[i];
                long eKey = entity.Key;
                object eLoc = Point.Deserialize(entity.Loc);
                if (eLoc == null)
                  eLoc = Manager.Driver.Deserialize(Playground.Category.AREA, "location", entity.Loc);
                AreaEntityType eType = entity.Type;
                NotifyT2(d => d.OnAreaEntityExit(this, layer, eLoc, eType, eKey));
              }
            }
          }
        }
        if (area.Updated != null)
        {
          int layers = area.Updated.Count;
          for (int layer = 0; layer < layers; layer++)
          {
            List<AreaEntity> entities = area.Updated[layer];
            if (entities != null)
            {
              for (int i = 0, count = entities.Count; i < count; i++)
              {
                AreaEntity entity = entities[i];
                object eData = Manager.Driver.Deserialize(Playground.Category.AREA, EntityName(entity.Type), entity.Data);
                long eKey = entity.Key;
                object eLoc = Point.Deserialize(entity.Loc);
                if (eLoc == null)
                  eLoc = Manager.Driver.Deserialize(Playground.Category.AREA, "location", entity.Loc);
                AreaEntityType eType = entity.Type;
                NotifyT2(d => d.OnAreaEntityUpdated(this, layer, eLoc, eType, eKey, eData));
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Shared by payload handling and direct updates; notifies only when Update reports a change.
    /// </summary>
    public void OnUpdate(InfoArea area, byte[] props, byte[] profile)
    {
      bool result = Update(area, props, profile);
      if (result)
        NotifyT1(d => d.OnAreaUpdated(this));
    }

    public void OnDispatch(string type, object data)
    {
      NotifyT1(d => d.OnAreaDispatch(this, type, data));
    }

    /// <summary>
    /// Removes the registry entry first, so listeners reacting to OnAreaDestroyed no longer find
    /// this area by name.
    /// </summary>
    public void OnDestroy()
    {
      mInstances.Remove(Name);
      NotifyT1(d => d.OnAreaDestroyed(this));
    }

    /// <summary>
    /// The first props payload creates the map; later ones are merged into it by ProcessPropsMap,
    /// whose result replaces the field.
    /// </summary>
    private void SetProps(byte[] data)
    {
      if (data != null)
      {
        if (mProps == null)
          mProps = new HybridDictionary();
        mProps = Convert.ProcessPropsMap(mProps, Convert.ToProps(data));
      }
    }

    /// <summary>
    /// Gives the driver name used to decode an entity's data, such as "entity_player" for PLAYER;
    /// any other type maps to "entity_unknown".
    /// </summary>
    private static string EntityName(AreaEntityType type)
    {
      string name = "entity_unknown";
      switch (type)
      {
        case AreaEntityType.AGENT:
          name = "entity_agent";
          break;
        case AreaEntityType.AREA:
          name = "entity_area";
          break;
        case AreaEntityType.ELEMENT:
          name = "entity_element";
          break;
        case AreaEntityType.GROUP:
          name = "entity_group";
          break;
        case AreaEntityType.PLAYER:
          name = "entity_player";
          break;
      }
      return name;
    }

    // static functions
    public static Area Instance(string name)
    {
      // Returns null when no area is registered under the name.
      Area bInstance = null;
      mInstances.TryGetValue(name, out bInstance);
      return bInstance;
    }

    /// <summary>
    /// Returns the registry object itself, so changes made by callers affect the registry.
    /// </summary>
    public static Dictionary<string, Area> Instances()
    {
      return mInstances;
    }

    public static void RemoveInstance(string name)
    {
      mInstances.Remove(name);
    }

    public static void RequestList(ReqStringsDel del)
    {
      Manager.Instance.ProtoArea.RequestList(del);
    }

    public static void RegisterListener(
        string name,
        object bounds,
        ReqAreaDel del = null)
    {
      byte[] b = null;
      if (bounds != null)
        b = Manager.Driver.Serialize(Playground.Category.AREA, "bounds", bounds);
      RegisterListener(name, b, del);
    }

    public static void RegisterListener(
      string name,
      Point bounds,
      ReqAreaDel del = null)
    {
      byte[] b = null;
      if (bounds != null)
        b = bounds.Serialize();
      RegisterListener(name, b, del);
    }

    public static void RegisterListener(
        string name,
        byte[] bounds,
        ReqAreaDel del = null)
    {
      // On success a new Area replaces any registered one under this name.
      Manager.Instance.ProtoArea.RequestListenerRegister(name, bounds,
      delegate (InfoArea info, byte[] props, byte[] profile,
          List<List<AreaEntity>> incoming, // incoming
          List<List<AreaEntity>> _o, // outgoing
          List<List<AreaEntity>> _u, // updated entities
          Error error)
      {
        if (error == Error.NONE)
        {
          Area area = new Area(info, props, profile);
          mInstances[name] = area;
          // The caller's callback runs before the initial entity enters are sent, so listeners it
          // attaches to the new area receive them.
          if (del != null)
            del(area, error);
          if (incoming != null)
          {
            int layers = incoming.Count;
            for (int layer = 0; layer < layers; layer++)
            {
              List<AreaEntity> entities = incoming[layer];
              if (entities != null)
              {
                for (int i = 0, count = entities.Count; i < count; i++)
                {
                  AreaEntity entity = entities[i];
                  object eData = Manager.Driver.Deserialize(Playground.Category.AREA, EntityName(entity.Type), entity.Data);
                  long eKey = entity.Key;
                  object eLoc = Point.Deserialize(entity.Loc);
                  if (eLoc == null)
                    eLoc = Manager.Driver.Deserialize(Playground.Category.AREA, "location", entity.Loc);
                  AreaEntityType eType = entity.Type;
                  area.NotifyT2(d => d.OnAreaEntityEnter(area, layer, eLoc, eType, eKey, eData));
                }
              }
            }
          }
        }
        else if (del != null)
          del(null, error);
      });
    }

    /// <summary>
    /// Queries with null bounds.
    /// </summary>
    public static void Query(
      string name,
      ReqAreaDel del = null)
    {
      Query(name, (byte[])null, del);
    }

    public static void Query(
      string name,
      Point bounds,
      ReqAreaDel del = null)
    {
      Query(name, bounds.Serialize(), del);
    }

    public static void Query(
      string name,
      object bounds,
      ReqAreaDel del = null)
    {
      byte[] b = Manager.Driver.Serialize(Playground.Category.AREA, "bounds", bounds);
      Query(name, b, del);
    }

    public static void Query(
      string name,
      byte[] bounds,
      ReqAreaDel del = null)
    {
      // Offline, no request is sent and the callback gets GAME_SERVER_UNAVAILABLE.
      if (Manager.IsOnline)
      {
        Manager.Instance.ProtoArea.RequestSync(name, bounds,
        delegate (InfoArea info, byte[] props, byte[] profile,
          List<List<AreaEntity>> incoming, // incoming
          List<List<AreaEntity>> _o, // outgoing
          List<List<AreaEntity>> _u, // updated entities
          Error error)
        {
          if (error == Error.NONE)
          {
            // The callback always gets this fresh, unregistered Area, and the entity enters below
            // go to its listeners; a registered area under the same name takes the new state but
            // receives no OnAreaUpdated.
            Area area = new Area(info, props, profile);
            // A query never registers a new area on its own; a registered area takes the new
            // state and keeps its listeners.
            if (Instance(name) != null)
              mInstances[name].Update(info, props, profile);
            if (del != null)
              del(area, error);
            if (incoming != null)
            {
              int layers = incoming.Count;
              for (int layer = 0; layer < layers; layer++)
              {
                List<AreaEntity> entities = incoming[layer];
                if (entities != null)
                {
                  for (int i = 0, count = entities.Count; i < count; i++)
                  {
                    AreaEntity entity = entities[i];
                    object eData = Manager.Driver.Deserialize(Playground.Category.AREA, EntityName(entity.Type), entity.Data);
                    long eKey = entity.Key;
                    object eLoc = Point.Deserialize(entity.Loc);
                    if (eLoc == null)
                      eLoc = Manager.Driver.Deserialize(Playground.Category.AREA, "location", entity.Loc);
                    AreaEntityType eType = entity.Type;
                    area.NotifyT2(d => d.OnAreaEntityEnter(area, layer, eLoc, eType, eKey, eData));
                  }
                }
              }
            }
          }
          else if (del != null)
            del(null, error);
        });
      }
      else if (del != null)
        del(null, Error.GAME_SERVER_UNAVAILABLE);
    }

    public static void ScriptRequest<T>(string name,
      string type,
      ReqAreaScriptReqDel<T> del = null)
      where T : class
    {
      ScriptRequest<T>(name, type, (byte[])null, del);
    }

    public static void ScriptRequest<T>(string name,
      string type,
      T args,
      ReqAreaScriptReqDel<T> del = null)
      where T : class
    {
      byte[] argsBytes = Manager.Driver.Serialize(args);
      ScriptRequest<T>(name, type, argsBytes, del);
    }

    public static void ScriptRequest<T1, T2>(string name,
      string type,
      T1 args,
      ReqAreaScriptReqDel<T2> del = null)
      where T1 : class
      where T2 : class
    {
      // Arguments are serialized as T1 while the reply is decoded as T2.
      byte[] argsBytes = Manager.Driver.Serialize(args);
      ScriptRequest<T2>(name, type, argsBytes, del);
    }

    public static void ScriptRequest<T>(string name,
      string type,
      byte[] argsBytes,
      ReqAreaScriptReqDel<T> del = null)
      where T : class
    {
      // Offline, the callback gets a null area and null result with GAME_SERVER_UNAVAILABLE.
      if (Manager.IsOnline)
      {
        Manager.Instance.ProtoArea.RequestScriptRequest(name, type, argsBytes,
        delegate (InfoArea info, byte[] props, byte[] profile, byte[] rsp, Error error)
        {
          Area area = null;
          T t = null;
          if (error == Error.NONE)
          {
            // The registered area is preferred and told about changes; without one, a new
            // unregistered Area is built only for the callback.
            area = Area.Instance(name);
            if (area != null)
            {
              if (area.Update(info, props, profile))
                area.NotifyT1(d => d.OnAreaUpdated(area));
            }
            else
              area = new Area(info, props, profile);
            // The reply is decoded under the script type name, so the request type and the reply
            // share one driver name.
            t = Manager.Driver.Deserialize<T>(Playground.Category.AREA, type, rsp);
          }
          if (del != null)
            del(area, type, t, error);
        });
      }
      else if (del != null)
        del(null, type, null, Error.GAME_SERVER_UNAVAILABLE);
    }

    public static void ScriptMessage(string name,
      string type)
    {
      ScriptMessage(name, type, null);
    }

    /// <summary>
    /// Sent without a callback or an online check.
    /// </summary>
    public static void ScriptMessage(string name,
      string type,
      byte[] args)
    {
      Manager.Instance.ProtoArea.RequestScriptMessage(name, type, args);
    }

    public static void ScriptMessage<T>(string name,
      string type,
      T args)
    {
      byte[] a = Manager.Driver.Serialize(args);
      ScriptMessage(name, type, a);
    }

    public static void MoveListener(string name,
      Point newLocation)
    {
      MoveListener(name, newLocation.Serialize());
    }

    public static void MoveListener(string name,
      object newLocation)
    {
      byte[] l = null;
      if (newLocation != null)
        l = Manager.Driver.Serialize(Playground.Category.AREA, "location", newLocation);
      MoveListener(name, l);
    }

    public static void MoveListener(string name,
      byte[] newLocation)
    {
      Manager.Instance.ProtoArea.RequestListenerUpdate(name, newLocation, null);
    }

    /// <summary>
    /// Swaps in an empty registry; the areas it held are dropped without OnAreaDestroyed.
    /// </summary>
    public static void Release()
    {
      mInstances = new Dictionary<string, Area>();
    }
  }
}

/*
 * Reads and writes an area payload as a Thrift struct made of a base info struct, two binary blobs
 * and three nested entity lists indexed by layer. Read walks the fields until the stop marker.
 * Write emits only the fields that are not null, so a property left null when written stays null
 * after reading. ReadLayers and WriteLayers handle the list-of-lists shape that fields 4 to 6
 * share.
 */
using System;
using System.Collections.Generic;
using Thrift.Protocol;

namespace Playground
{
  /// <summary>
  /// An area snapshot or change. The entity lists are indexed by layer.
  /// </summary>
  [Serializable]
  public class PayloadArea : TBase, TAbstractBase
  {
    public InfoArea Base { get; set; }

    public byte[] Props { get; set; }

    public byte[] Profile { get; set; }

    public List<List<AreaEntity>> Incoming { get; set; }

    public List<List<AreaEntity>> Outgoing { get; set; }

    public List<List<AreaEntity>> Updated { get; set; }

    public PayloadArea() {
    }

    public void Read(TProtocol iprot)
    {
      // The depth is lowered in finally, so a nested read that throws does not leave the
      // protocol's recursion count raised.
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        while (true)
        {
          TField field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop)
            break;
          // A field is taken only when both its ID and its wire type match; binary blobs use the
          // String wire type, and anything else is skipped below, so unknown fields are ignored.
          if (field.ID == 1 && field.Type == TType.Struct) {
            Base = new InfoArea();
            Base.Read(iprot);
          } else if (field.ID == 2 && field.Type == TType.String) {
            Props = iprot.ReadBinary();
          } else if (field.ID == 3 && field.Type == TType.String) {
            Profile = iprot.ReadBinary();
          } else if (field.ID == 4 && field.Type == TType.List) {
            Incoming = ReadLayers(iprot);
          } else if (field.ID == 5 && field.Type == TType.List) {
            Outgoing = ReadLayers(iprot);
          } else if (field.ID == 6 && field.Type == TType.List) {
            Updated = ReadLayers(iprot);
          } else {
            TProtocolUtil.Skip(iprot, field.Type);
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot)
    {
      oprot.IncrementRecursionDepth();
      try
      {
        oprot.WriteStructBegin(new TStruct("PayloadArea"));
        if (Base != null) {
          oprot.WriteFieldBegin(new TField("base", TType.Struct, 1));
          Base.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (Props != null) {
          oprot.WriteFieldBegin(new TField("props", TType.String, 2));
          oprot.WriteBinary(Props);
          oprot.WriteFieldEnd();
        }
        if (Profile != null) {
          oprot.WriteFieldBegin(new TField("profile", TType.String, 3));
          oprot.WriteBinary(Profile);
          oprot.WriteFieldEnd();
        }
        // A null layer list is left out entirely, while an empty list is written with count 0 and
        // read back as an empty list.
        WriteLayers(oprot, "incoming", 4, Incoming);
        WriteLayers(oprot, "outgoing", 5, Outgoing);
        WriteLayers(oprot, "updated", 6, Updated);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Reads an outer list whose count is the number of layers, then an inner list of AreaEntity
    /// structs for each layer; for example, counts 2, then 3 and 0, yield two layers holding three
    /// and zero entities.
    /// </summary>
    private static List<List<AreaEntity>> ReadLayers(TProtocol iprot)
    {
      List<List<AreaEntity>> layers = new List<List<AreaEntity>>();
      TList outer = iprot.ReadListBegin();
      for (int i = 0; i < outer.Count; ++i)
      {
        List<AreaEntity> layer = new List<AreaEntity>();
        TList inner = iprot.ReadListBegin();
        for (int j = 0; j < inner.Count; ++j)
        {
          AreaEntity entity = new AreaEntity();
          entity.Read(iprot);
          layer.Add(entity);
        }
        iprot.ReadListEnd();
        layers.Add(layer);
      }
      iprot.ReadListEnd();
      return layers;
    }

    private static void WriteLayers(TProtocol oprot, string name, short id, List<List<AreaEntity>> layers)
    {
      if (layers == null)
        return;
      oprot.WriteFieldBegin(new TField(name, TType.List, id));
      // The outer element type is List and each inner one is Struct, the nesting that ReadLayers
      // reads back.
      oprot.WriteListBegin(new TList(TType.List, layers.Count));
      foreach (List<AreaEntity> layer in layers)
      {
        oprot.WriteListBegin(new TList(TType.Struct, layer.Count));
        foreach (AreaEntity entity in layer)
          entity.Write(oprot);
        oprot.WriteListEnd();
      }
      oprot.WriteListEnd();
      oprot.WriteFieldEnd();
    }

    public override string ToString() {
      return "PayloadArea(Base: " + Base + ")";
    }
  }
}

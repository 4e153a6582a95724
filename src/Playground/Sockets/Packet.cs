/*
 * Serializes one socket message as a Thrift compact-protocol struct and back again. Serialize and
 * Deserialize wrap Write and Read around an in-memory buffer. Read keeps the field IDs it knows
 * and skips the rest. Write sends the four numeric fields every time and the reference fields only
 * when they are set. The small helpers each write one field with an empty name, which the compact
 * protocol does not put on the wire.
 */
using System;
using System.Collections.Generic;
using Thrift.Protocol;
using Thrift.Transport;

namespace Playground.Sockets
{
  /// <summary>
  /// One game-server socket message: a CommType number and the fields that command uses, sent as
  /// one Thrift compact struct per WebSocket binary message.
  /// </summary>
  public class Packet : TBase, TAbstractBase
  {
    public int Type { get; set; }
    public Error Err { get; set; }
    public string Name { get; set; }
    public string Kind { get; set; }
    public byte[] Data { get; set; }
    public long Key { get; set; }
    public InfoPlayer Player { get; set; }
    public byte[] Props { get; set; }
    public InfoMailbox Mailbox { get; set; }
    public PayloadArea Area { get; set; }
    public AreaEntity Entity { get; set; }
    public int Layer { get; set; }
    public List<string> Names { get; set; }
    public byte[] Loc { get; set; }

    public Packet() {
    }

    /// <summary>
    /// Only Type is set, and Err, Key and Layer keep their defaults; Write still puts those
    /// defaults on the wire.
    /// </summary>
    public Packet(CommType type) : this() {
      Type = (int)type;
    }

    public byte[] Serialize()
    {
      TMemoryBuffer buffer = new TMemoryBuffer();
      Write(new TCompactProtocol(buffer));
      return buffer.GetBuffer();
    }

    public static Packet Deserialize(byte[] data)
    {
      return TMemoryBuffer.DeSerialize<Packet>(new TCompactProtocol(new TMemoryBuffer(data)));
    }

    public void Read(TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        while (true)
        {
          TField field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop)
            break;
          // Fields are dispatched by ID; an unknown ID is skipped according to its wire type, so a
          // message carrying extra fields still reads.
          switch (field.ID)
          {
            case 1: Type = iprot.ReadI32(); break;
            // The i32 is cast straight to Error, so a number with no named member still reads as
            // an Error value.
            case 2: Err = (Error)iprot.ReadI32(); break;
            case 3: Name = iprot.ReadString(); break;
            case 4: Kind = iprot.ReadString(); break;
            case 5: Data = iprot.ReadBinary(); break;
            case 6: Key = iprot.ReadI64(); break;
            case 7: Player = new InfoPlayer(); Player.Read(iprot); break;
            case 8: Props = iprot.ReadBinary(); break;
            case 9: Mailbox = new InfoMailbox(); Mailbox.Read(iprot); break;
            case 10: Area = new PayloadArea(); Area.Read(iprot); break;
            case 11: Entity = new AreaEntity(); Entity.Read(iprot); break;
            case 12: Layer = iprot.ReadI32(); break;
            case 13:
              // Names is replaced, not appended to; a count of 0 gives an empty list rather than
              // null.
              TList list = iprot.ReadListBegin();
              Names = new List<string>();
              for (int i = 0; i < list.Count; ++i)
                Names.Add(iprot.ReadString());
              iprot.ReadListEnd();
              break;
            case 14: Loc = iprot.ReadBinary(); break;
            default: TProtocolUtil.Skip(iprot, field.Type); break;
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
        oprot.WriteStructBegin(new TStruct("Packet"));
        // Type, Err, Key and Layer have no null state and go out on every packet, so even a bare
        // request carries fields 1, 2, 6 and 12.
        WriteI32(oprot, 1, Type);
        WriteI32(oprot, 2, (int)Err);
        WriteString(oprot, 3, Name);
        WriteString(oprot, 4, Kind);
        WriteBinary(oprot, 5, Data);
        oprot.WriteFieldBegin(new TField("key", TType.I64, 6));
        oprot.WriteI64(Key);
        oprot.WriteFieldEnd();
        WriteStruct(oprot, 7, Player);
        WriteBinary(oprot, 8, Props);
        WriteStruct(oprot, 9, Mailbox);
        WriteStruct(oprot, 10, Area);
        WriteStruct(oprot, 11, Entity);
        WriteI32(oprot, 12, Layer);
        // A null Names is left out, while an empty one is written as a zero-length list and read
        // back empty.
        if (Names != null)
        {
          oprot.WriteFieldBegin(new TField("names", TType.List, 13));
          oprot.WriteListBegin(new TList(TType.String, Names.Count));
          foreach (string name in Names)
            oprot.WriteString(name);
          oprot.WriteListEnd();
          oprot.WriteFieldEnd();
        }
        WriteBinary(oprot, 14, Loc);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    private static void WriteI32(TProtocol oprot, short id, int value)
    {
      oprot.WriteFieldBegin(new TField("", TType.I32, id));
      oprot.WriteI32(value);
      oprot.WriteFieldEnd();
    }

    /// <summary>
    /// Null strings are skipped, so the reader leaves Name and Kind null, but an empty string is
    /// still written.
    /// </summary>
    private static void WriteString(TProtocol oprot, short id, string value)
    {
      if (value == null)
        return;
      oprot.WriteFieldBegin(new TField("", TType.String, id));
      oprot.WriteString(value);
      oprot.WriteFieldEnd();
    }

    private static void WriteBinary(TProtocol oprot, short id, byte[] value)
    {
      if (value == null)
        return;
      oprot.WriteFieldBegin(new TField("", TType.String, id));
      oprot.WriteBinary(value);
      oprot.WriteFieldEnd();
    }

    /// <summary>
    /// Takes any TBase, so one helper writes Player, Mailbox, Area and Entity; the nested value
    /// writes its own fields between the field markers.
    /// </summary>
    private static void WriteStruct(TProtocol oprot, short id, TBase value)
    {
      if (value == null)
        return;
      oprot.WriteFieldBegin(new TField("", TType.Struct, id));
      value.Write(oprot);
      oprot.WriteFieldEnd();
    }
  }
}

/*
 * Holds one entity in an area: a required type and key plus optional data and location bytes. It
 * reads and writes them as a Thrift struct with field ids 1 to 4, and Manager passes instances to
 * Area for enter, exit, move and update events. Read and Write both wrap their work in the
 * protocol's recursion-depth counter.
 */
using System;
using Thrift.Protocol;

namespace Playground
{
  [Serializable]
  public class AreaEntity : TBase, TAbstractBase
  {
    public AreaEntityType Type { get; set; }

    public long Key { get; set; }

    public byte[] Data { get; set; }

    public byte[] Loc { get; set; }

    public AreaEntity() {
    }

    public void Read(TProtocol iprot)
    {
      // The depth is raised before reading and lowered in finally, so an exception partway through
      // still leaves the protocol's counter balanced.
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_type = false;
        bool isset_key = false;
        iprot.ReadStructBegin();
        while (true)
        {
          TField field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop)
            break;
          // A field is taken only when both its id and wire type match. A known id carrying the
          // wrong type falls to Skip like an unknown field.
          if (field.ID == 1 && field.Type == TType.I32) {
            Type = (AreaEntityType)iprot.ReadI32();
            isset_type = true;
          } else if (field.ID == 2 && field.Type == TType.I64) {
            Key = iprot.ReadI64();
            isset_key = true;
          } else if (field.ID == 3 && field.Type == TType.String) {
            Data = iprot.ReadBinary();
          } else if (field.ID == 4 && field.Type == TType.String) {
            Loc = iprot.ReadBinary();
          } else {
            // Skipping unknown fields lets newer senders add fields without breaking this reader.
            TProtocolUtil.Skip(iprot, field.Type);
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        // Type and key have no default on the wire; a struct missing either is rejected after the
        // whole struct has been consumed.
        if (!isset_type || !isset_key)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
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
        oprot.WriteStructBegin(new TStruct("AreaEntity"));
        oprot.WriteFieldBegin(new TField("type", TType.I32, 1));
        // Type and key are always written, even when still at their default of 0.
        oprot.WriteI32((int)Type);
        oprot.WriteFieldEnd();
        oprot.WriteFieldBegin(new TField("key", TType.I64, 2));
        oprot.WriteI64(Key);
        oprot.WriteFieldEnd();
        // Null byte arrays are left out entirely, so a reader sees them as absent and leaves its
        // own property null.
        if (Data != null) {
          oprot.WriteFieldBegin(new TField("data", TType.String, 3));
          oprot.WriteBinary(Data);
          oprot.WriteFieldEnd();
        }
        if (Loc != null) {
          oprot.WriteFieldBegin(new TField("loc", TType.String, 4));
          oprot.WriteBinary(Loc);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "AreaEntity(Type: " + Type + ", Key: " + Key + ")";
    }
  }
}

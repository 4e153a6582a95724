/*
 * Describes one area: a required name and layer count, an optional status string and a category.
 * Read and Write map these to Thrift field ids 1 to 4. Read rejects a struct missing the name or
 * layer count. Write always emits the category and emits the status only when non-null.
 */
using System;
using Thrift.Protocol;

namespace Playground
{
  [Serializable]
  public class InfoArea : TBase, TAbstractBase
  {
    public string Name { get; set; }

    public int Layers { get; set; }

    public string Status { get; set; }

    public AreaCategory Category { get; set; }

    public InfoArea() {
    }

    public void Read(TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        // Only the name and layer count are tracked, because only these two are checked once the
        // struct ends.
        bool isset_name = false;
        bool isset_layers = false;
        iprot.ReadStructBegin();
        while (true)
        {
          TField field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop)
            break;
          // A field is read only when both id and wire type match; anything else, including a
          // known id with the wrong type, is skipped.
          if (field.ID == 1 && field.Type == TType.String) {
            Name = iprot.ReadString();
            isset_name = true;
          } else if (field.ID == 2 && field.Type == TType.I32) {
            Layers = iprot.ReadI32();
            isset_layers = true;
          } else if (field.ID == 3 && field.Type == TType.String) {
            Status = iprot.ReadString();
          } else if (field.ID == 4 && field.Type == TType.I32) {
            // The raw integer is cast without a range check, so an unknown number becomes an
            // AreaCategory value with no named member.
            Category = (AreaCategory)iprot.ReadI32();
          } else {
            TProtocolUtil.Skip(iprot, field.Type);
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        // Checked after ReadStructEnd, so the whole struct is consumed before a missing name or
        // layer count is rejected.
        if (!isset_name || !isset_layers)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
      }
      finally
      {
        // Lowered in finally so a thrown protocol error still leaves the recursion counter
        // balanced.
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot)
    {
      oprot.IncrementRecursionDepth();
      try
      {
        oprot.WriteStructBegin(new TStruct("InfoArea"));
        oprot.WriteFieldBegin(new TField("name", TType.String, 1));
        oprot.WriteString(Name);
        oprot.WriteFieldEnd();
        oprot.WriteFieldBegin(new TField("layers", TType.I32, 2));
        oprot.WriteI32(Layers);
        oprot.WriteFieldEnd();
        // A null status is left off the wire and so reads back as null.
        if (Status != null) {
          oprot.WriteFieldBegin(new TField("status", TType.String, 3));
          oprot.WriteString(Status);
          oprot.WriteFieldEnd();
        }
        // Category is always written, so an unset one goes out as its default value 0 rather than
        // being absent.
        oprot.WriteFieldBegin(new TField("category", TType.I32, 4));
        oprot.WriteI32((int)Category);
        oprot.WriteFieldEnd();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "InfoArea(Name: " + Name + ", Layers: " + Layers + ", Status: " + Status + ", Category: " + Category + ")";
    }
  }
}

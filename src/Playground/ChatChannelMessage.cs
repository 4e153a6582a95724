/*
 * Holds one chat channel message and reads and writes it as a Thrift struct with field ids 1 to 7.
 * Reading enforces no required fields, so anything absent keeps its default of 0 or null. Writing
 * always emits the three numeric fields and emits the string and byte fields only when they are
 * non-null. Read and Write both wrap their work in the protocol's recursion-depth counter.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace Playground
{
  /// <summary>
  /// A message posted to a chat channel; every field is optional on the wire.
  /// </summary>
  [Serializable]
  public class ChatChannelMessage : TBase, TAbstractBase
  {
    public long GKey { get; set; }

    public long PKeySender { get; set; }

    public string PNameSender { get; set; }

    public string Channel { get; set; }

    public string Text { get; set; }

    public byte[] Data { get; set; }

    public long Timestamp { get; set; }

    /// <summary>
    /// All properties start at 0 or null, and Read only overwrites those present on the wire.
    /// </summary>
    public ChatChannelMessage()
    {
    }

    public void Read(TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        while (true)
        {
          TField tfield = iprot.ReadFieldBegin();
          if (tfield.Type == TType.Stop)
            break;
          // Each branch accepts a field only when both the id and wire type match; a mismatch is
          // skipped like an unknown field.
          if (tfield.ID == 1 && tfield.Type == TType.I64)
            this.GKey = iprot.ReadI64();
          else if (tfield.ID == 2 && tfield.Type == TType.I64)
            this.PKeySender = iprot.ReadI64();
          else if (tfield.ID == 3 && tfield.Type == TType.String)
            this.PNameSender = iprot.ReadString();
          else if (tfield.ID == 4 && tfield.Type == TType.String)
            this.Channel = iprot.ReadString();
          else if (tfield.ID == 5 && tfield.Type == TType.String)
            this.Text = iprot.ReadString();
          else if (tfield.ID == 6 && tfield.Type == TType.String)
            this.Data = iprot.ReadBinary();
          else if (tfield.ID == 7 && tfield.Type == TType.I64)
            this.Timestamp = iprot.ReadI64();
          else
            TProtocolUtil.Skip(iprot, tfield.Type);
          // Runs for every field, including skipped ones, keeping field begin and end calls
          // paired.
          iprot.ReadFieldEnd();
        }
        // No required-field check follows, so a message with no fields at all reads successfully
        // with every property at its default.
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
        oprot.WriteStructBegin(new TStruct("ChatChannelMessage"));
        // GKey, PKeySender and Timestamp are always written, so an unset value goes out as 0
        // rather than being absent.
        oprot.WriteFieldBegin(new TField("gKey", TType.I64, 1));
        oprot.WriteI64(this.GKey);
        oprot.WriteFieldEnd();
        oprot.WriteFieldBegin(new TField("pKeySender", TType.I64, 2));
        oprot.WriteI64(this.PKeySender);
        oprot.WriteFieldEnd();
        // A null string or byte field is omitted, so it reads back as null rather than as an empty
        // value.
        if (this.PNameSender != null)
        {
          oprot.WriteFieldBegin(new TField("pNameSender", TType.String, 3));
          oprot.WriteString(this.PNameSender);
          oprot.WriteFieldEnd();
        }
        if (this.Channel != null)
        {
          oprot.WriteFieldBegin(new TField("channel", TType.String, 4));
          oprot.WriteString(this.Channel);
          oprot.WriteFieldEnd();
        }
        if (this.Text != null)
        {
          oprot.WriteFieldBegin(new TField("text", TType.String, 5));
          oprot.WriteString(this.Text);
          oprot.WriteFieldEnd();
        }
        if (this.Data != null)
        {
          oprot.WriteFieldBegin(new TField("data", TType.String, 6));
          // Data goes out as Thrift binary; on the wire binary shares the String type, which is
          // why Read matches field 6 against TType.String.
          oprot.WriteBinary(this.Data);
          oprot.WriteFieldEnd();
        }
        // Timestamp is written after the optional fields so field ids stay in ascending order.
        oprot.WriteFieldBegin(new TField("timestamp", TType.I64, 7));
        oprot.WriteI64(this.Timestamp);
        oprot.WriteFieldEnd();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Data is left out of the text form; only its presence on the wire carries it.
    /// </summary>
    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder("ChatChannelMessage(");
      stringBuilder.Append("GKey: " + this.GKey + ", PKeySender: " + this.PKeySender + ", PNameSender: " + this.PNameSender);
      stringBuilder.Append(", Channel: " + this.Channel + ", Text: " + this.Text + ", Timestamp: " + this.Timestamp);
      stringBuilder.Append(")");
      return stringBuilder.ToString();
    }
  }
}

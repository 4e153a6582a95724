/*
 * Serializes a Thrift struct of two required 64-bit keys, GKey (ID 1) and PKey (ID 2), and an
 * optional nested ChatChannelMessage, Msg (ID 3). Read builds a fresh ChatChannelMessage and hands
 * the stream to its Read. Write calls the nested Write between the field header and the field end,
 * so the nested encoding sits inside this struct. Read throws a TProtocolException with
 * INVALID_DATA when either key is missing.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace Playground
{
  [Serializable]
  public class ChatReqChannelSendMessage : TBase, TAbstractBase
  {
    private ChatChannelMessage _msg;

    public ChatReqChannelSendMessage.Isset __isset;

    public ChatReqChannelSendMessage()
    {
    }

    public ChatReqChannelSendMessage(long gKey, long pKey)
      : this()
    {
      this.GKey = gKey;
      this.PKey = pKey;
    }

    public long GKey { get; set; }

    public long PKey { get; set; }

    /// <summary>
    /// Stores the reference as given. Assigning null raises the flag, but Write and ToString then
    /// skip the field.
    /// </summary>
    public ChatChannelMessage Msg
    {
      get
      {
        return this._msg;
      }
      set
      {
        this.__isset.msg = true;
        this._msg = value;
      }
    }

    public void Read(TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_gKey = false;
        bool isset_pKey = false;
        iprot.ReadStructBegin();
        while (true)
        {
          TField tfield = iprot.ReadFieldBegin();
          if (tfield.Type == TType.Stop)
            break;
          switch (tfield.ID)
          {
            case 1:
              if (tfield.Type == TType.I64)
              {
                this.GKey = iprot.ReadI64();
                isset_gKey = true;
              }
              else
                TProtocolUtil.Skip(iprot, tfield.Type);
              break;
            case 2:
              if (tfield.Type == TType.I64)
              {
                this.PKey = iprot.ReadI64();
                isset_pKey = true;
              }
              else
                TProtocolUtil.Skip(iprot, tfield.Type);
              break;
            // A new instance is created for each occurrence of field 3, so a repeated field
            // replaces the earlier message rather than merging into it.
            case 3:
              if (tfield.Type == TType.Struct)
              {
                this.Msg = new ChatChannelMessage();
                // Runs while this struct's recursion-depth increment is still in effect.
                this.Msg.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, tfield.Type);
              break;
            default:
              TProtocolUtil.Skip(iprot, tfield.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        // Msg is optional: only missing keys raise INVALID_DATA, checked after the struct is fully
        // read.
        if (!isset_gKey)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
        if (!isset_pKey)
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
        TStruct tstruct = new TStruct("ChatReqChannelSendMessage");
        oprot.WriteStructBegin(tstruct);
        TField field = new TField();
        field.Name = "gKey";
        field.Type = TType.I64;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(this.GKey);
        oprot.WriteFieldEnd();
        field.Name = "pKey";
        field.Type = TType.I64;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(this.PKey);
        oprot.WriteFieldEnd();
        // Writes a Struct-typed header for ID 3, lets Msg.Write emit the nested struct, then
        // closes the field.
        if (this.Msg != null && this.__isset.msg)
        {
          field.Name = "msg";
          field.Type = TType.Struct;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          this.Msg.Write(oprot);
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

    /// <summary>
    /// Always shows the keys, and shows Msg through its own ToString only when flagged and
    /// non-null.
    /// </summary>
    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder("ChatReqChannelSendMessage(");
      stringBuilder.Append("GKey: ");
      stringBuilder.Append(this.GKey);
      stringBuilder.Append(", PKey: ");
      stringBuilder.Append(this.PKey);
      if (this.Msg != null && this.__isset.msg)
      {
        stringBuilder.Append(", Msg: ");
        stringBuilder.Append(this.Msg == null ? "<null>" : this.Msg.ToString());
      }
      stringBuilder.Append(")");
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Only Msg has a flag; the keys rely on Read's local checks.
    /// </summary>
    [Serializable]
    public struct Isset
    {
      public bool msg;
    }
  }
}

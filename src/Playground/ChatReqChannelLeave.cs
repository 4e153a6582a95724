/*
 * Carries a channel leave request as a Thrift struct with the same layout and rules as
 * ChatReqChannelJoin: required 64-bit keys GKey (ID 1) and PKey (ID 2), and optional strings PName
 * (ID 3) and Channel (ID 4). Write always emits the keys, and Read rejects input lacking either
 * key with a TProtocolException carrying INVALID_DATA. The string setters flag their fields in
 * __isset, and the strings are emitted only when flagged and non-null.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace Playground
{
  [Serializable]
  public class ChatReqChannelLeave : TBase, TAbstractBase
  {
    private string _pName;
    private string _channel;

    public ChatReqChannelLeave.Isset __isset;

    public ChatReqChannelLeave()
    {
    }

    /// <summary>
    /// Fills the required keys. With the default constructor alone they stay 0, and Write still
    /// sends them.
    /// </summary>
    public ChatReqChannelLeave(long gKey, long pKey)
      : this()
    {
      this.GKey = gKey;
      this.PKey = pKey;
    }

    public long GKey { get; set; }

    public long PKey { get; set; }

    public string PName
    {
      get
      {
        return this._pName;
      }
      // Assigning null still raises the flag, but Write and ToString skip a null value, so the
      // field is simply omitted.
      set
      {
        this.__isset.pName = true;
        this._pName = value;
      }
    }

    public string Channel
    {
      get
      {
        return this._channel;
      }
      set
      {
        this.__isset.channel = true;
        this._channel = value;
      }
    }

    public void Read(TProtocol iprot)
    {
      // The depth counter guards nesting, and the finally block undoes it on every exit path.
      iprot.IncrementRecursionDepth();
      try
      {
        // Local flags track the required keys because the auto-properties have no presence flag of
        // their own in __isset.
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
            case 3:
              if (tfield.Type == TType.String)
                this.PName = iprot.ReadString();
              else
                TProtocolUtil.Skip(iprot, tfield.Type);
              break;
            case 4:
              if (tfield.Type == TType.String)
                this.Channel = iprot.ReadString();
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
        // Checked after ReadStructEnd, so the whole struct is consumed first. The exception still
        // passes through the finally block that restores the recursion depth.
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

    /// <summary>
    /// Writes the keys, then the optional strings in ID order, then the Stop marker that ends the
    /// reader's loop.
    /// </summary>
    public void Write(TProtocol oprot)
    {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct tstruct = new TStruct("ChatReqChannelLeave");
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
        if (this.PName != null && this.__isset.pName)
        {
          field.Name = "pName";
          field.Type = TType.String;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(this.PName);
          oprot.WriteFieldEnd();
        }
        if (this.Channel != null && this.__isset.channel)
        {
          field.Name = "channel";
          field.Type = TType.String;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(this.Channel);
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
    /// Output example: GKey 1, PKey 2 and Channel "x" give ChatReqChannelLeave(GKey: 1, PKey: 2,
    /// Channel: x).
    /// </summary>
    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder("ChatReqChannelLeave(");
      stringBuilder.Append("GKey: ");
      stringBuilder.Append(this.GKey);
      stringBuilder.Append(", PKey: ");
      stringBuilder.Append(this.PKey);
      if (this.PName != null && this.__isset.pName)
      {
        stringBuilder.Append(", PName: ");
        stringBuilder.Append(this.PName);
      }
      if (this.Channel != null && this.__isset.channel)
      {
        stringBuilder.Append(", Channel: ");
        stringBuilder.Append(this.Channel);
      }
      stringBuilder.Append(")");
      return stringBuilder.ToString();
    }

    [Serializable]
    public struct Isset
    {
      public bool pName;
      public bool channel;
    }
  }
}

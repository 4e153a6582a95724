/*
 * Carries a channel join request as a Thrift struct: two required 64-bit keys, GKey and PKey, plus
 * the optional strings PName and Channel. The keys are plain auto-properties with no presence
 * flag. Write always emits them, and Read throws a TProtocolException with INVALID_DATA if either
 * is absent once the struct ends. The two strings are tracked in __isset and written only when
 * flagged and non-null.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace Playground
{
  [Serializable]
  public class ChatReqChannelJoin : TBase, TAbstractBase
  {
    private string _pName;
    private string _channel;

    public ChatReqChannelJoin.Isset __isset;

    public ChatReqChannelJoin()
    {
    }

    /// <summary>
    /// Sets both required keys; chaining to this() leaves the string fields unset.
    /// </summary>
    public ChatReqChannelJoin(long gKey, long pKey)
      : this()
    {
      this.GKey = gKey;
      this.PKey = pKey;
    }

    /// <summary>
    /// Has no presence flag, so a GKey that was never assigned is still written, as 0.
    /// </summary>
    public long GKey { get; set; }

    public long PKey { get; set; }

    public string PName
    {
      get
      {
        return this._pName;
      }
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

    /// <summary>
    /// The required-key checks run only after ReadStructEnd, so a missing key surfaces after the
    /// whole struct is consumed. Optional strings keep their earlier values if absent, because Read
    /// clears nothing.
    /// </summary>
    public void Read(TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        // isset_gKey and isset_pKey record whether GKey and PKey were read with the I64 type. A key sent
        // with another type is skipped and counts as missing.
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
        // Example: input holding only field 2 with value 7 sets PKey to 7 and then throws here,
        // because isset_gKey stayed false.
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
    /// Writes fields 1 and 2 unconditionally, then PName (3) and Channel (4) when flagged and
    /// non-null, then the Stop marker.
    /// </summary>
    public void Write(TProtocol oprot)
    {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct tstruct = new TStruct("ChatReqChannelJoin");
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
    /// GKey and PKey are always printed first, so each optional part can start with a comma without
    /// a first-field check.
    /// </summary>
    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder("ChatReqChannelJoin(");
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

    /// <summary>
    /// Holds flags only for the optional strings; the required keys are checked at read time
    /// instead.
    /// </summary>
    [Serializable]
    public struct Isset
    {
      public bool pName;
      public bool channel;
    }
  }
}

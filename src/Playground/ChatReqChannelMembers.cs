/*
 * Serializes a Thrift struct of two required 64-bit keys, GKey (ID 1) and PKey (ID 2), and one
 * optional Channel string (ID 3). The keys have no presence flag. Write always sends them, and
 * Read throws a TProtocolException with INVALID_DATA when either is missing at the end of the
 * struct. The Channel setter flags it through __isset, and it is sent only when flagged and
 * non-null.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace Playground
{
  [Serializable]
  public class ChatReqChannelMembers : TBase, TAbstractBase
  {
    private string _channel;

    public ChatReqChannelMembers.Isset __isset;

    public ChatReqChannelMembers()
    {
    }

    /// <summary>
    /// Chains to this() and sets both keys; Channel stays unset until assigned.
    /// </summary>
    public ChatReqChannelMembers(long gKey, long pKey)
      : this()
    {
      this.GKey = gKey;
      this.PKey = pKey;
    }

    public long GKey { get; set; }

    public long PKey { get; set; }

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
    /// Loops until Stop. A wrong wire type on a known ID, or any unknown ID, is skipped so later
    /// fields still parse, and a repeated ID keeps the last value.
    /// </summary>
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
            case 3:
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
        // Example: a struct carrying only fields 1 and 3 sets GKey and Channel, then fails here
        // because PKey never arrived.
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
        TStruct tstruct = new TStruct("ChatReqChannelMembers");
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
        // Both checks matter: a Channel set to null keeps its flag but is not written.
        if (this.Channel != null && this.__isset.channel)
        {
          field.Name = "channel";
          field.Type = TType.String;
          field.ID = 3;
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
    /// Prints the keys unconditionally and Channel only under the same rule as Write, giving for
    /// example ChatReqChannelMembers(GKey: 3, PKey: 4).
    /// </summary>
    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder("ChatReqChannelMembers(");
      stringBuilder.Append("GKey: ");
      stringBuilder.Append(this.GKey);
      stringBuilder.Append(", PKey: ");
      stringBuilder.Append(this.PKey);
      if (this.Channel != null && this.__isset.channel)
      {
        stringBuilder.Append(", Channel: ");
        stringBuilder.Append(this.Channel);
      }
      stringBuilder.Append(")");
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Only Channel needs a flag, because Read's local variables check the required keys.
    /// </summary>
    [Serializable]
    public struct Isset
    {
      public bool channel;
    }
  }
}

/*
 * Serializes a Thrift struct of two required 64-bit keys, GKey (ID 1) and PKey (ID 2), and three
 * optional fields: Start (64-bit, ID 3), Channel (string, ID 4) and Amount (32-bit, ID 5). Read
 * rejects input missing either key with a TProtocolException carrying INVALID_DATA, and Write
 * always sends the keys. Amount starts flagged with a value of 0, unlike the other optional
 * fields, so a new instance sends Amount even if no caller sets it. Start and Channel are sent
 * only after their setters run.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace Playground
{
  [Serializable]
  public class ChatReqChannelMessages : TBase, TAbstractBase
  {
    private long _start;
    private string _channel;
    private int _amount;

    public ChatReqChannelMessages.Isset __isset;

    /// <summary>
    /// Writing the field and flag directly, not through the setter, gives Amount a default of 0
    /// that counts as present. Both constructors pass through here.
    /// </summary>
    public ChatReqChannelMessages()
    {
      this._amount = 0;
      this.__isset.amount = true;
    }

    /// <summary>
    /// Chains to this(), so the Amount default applies here as well.
    /// </summary>
    public ChatReqChannelMessages(long gKey, long pKey)
      : this()
    {
      this.GKey = gKey;
      this.PKey = pKey;
    }

    public long GKey { get; set; }

    public long PKey { get; set; }

    /// <summary>
    /// Start is flagged separately from its value, so Start = 0 is sent while an unassigned Start
    /// is not.
    /// </summary>
    public long Start
    {
      get
      {
        return this._start;
      }
      set
      {
        this.__isset.start = true;
        this._start = value;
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

    public int Amount
    {
      get
      {
        return this._amount;
      }
      set
      {
        this.__isset.amount = true;
        this._amount = value;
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
            case 3:
              if (tfield.Type == TType.I64)
                this.Start = iprot.ReadI64();
              else
                TProtocolUtil.Skip(iprot, tfield.Type);
              break;
            case 4:
              if (tfield.Type == TType.String)
                this.Channel = iprot.ReadString();
              else
                TProtocolUtil.Skip(iprot, tfield.Type);
              break;
            // Amount must arrive as I32. An I64 value under ID 5 is skipped, leaving the previous
            // Amount, which is 0 in a new instance.
            case 5:
              if (tfield.Type == TType.I32)
                this.Amount = iprot.ReadI32();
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
        // Checked only after ReadStructEnd; an absent Start, Channel or Amount is not an error.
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
    /// Emits the keys, then Start, Channel (if non-null) and Amount when flagged, then Stop. If
    /// only the constructors have run, the output is the keys plus Amount 0.
    /// </summary>
    public void Write(TProtocol oprot)
    {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct tstruct = new TStruct("ChatReqChannelMessages");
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
        if (this.__isset.start)
        {
          field.Name = "start";
          field.Type = TType.I64;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(this.Start);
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
        // Stays true after construction unless a caller clears the public __isset.amount.
        if (this.__isset.amount)
        {
          field.Name = "amount";
          field.Type = TType.I32;
          field.ID = 5;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(this.Amount);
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
    /// Example: new ChatReqChannelMessages(1, 2) with Start = 10 prints
    /// ChatReqChannelMessages(GKey: 1, PKey: 2, Start: 10, Amount: 0).
    /// </summary>
    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder("ChatReqChannelMessages(");
      stringBuilder.Append("GKey: ");
      stringBuilder.Append(this.GKey);
      stringBuilder.Append(", PKey: ");
      stringBuilder.Append(this.PKey);
      if (this.__isset.start)
      {
        stringBuilder.Append(", Start: ");
        stringBuilder.Append(this.Start);
      }
      if (this.Channel != null && this.__isset.channel)
      {
        stringBuilder.Append(", Channel: ");
        stringBuilder.Append(this.Channel);
      }
      if (this.__isset.amount)
      {
        stringBuilder.Append(", Amount: ");
        stringBuilder.Append(this.Amount);
      }
      stringBuilder.Append(")");
      return stringBuilder.ToString();
    }

    /// <summary>
    /// amount is the only flag a constructor sets; start and channel begin false.
    /// </summary>
    [Serializable]
    public struct Isset
    {
      public bool start;
      public bool channel;
      public bool amount;
    }
  }
}

/*
 * Carries one private chat message as a Thrift struct of eight optional fields: three 64-bit keys,
 * a sender name, text, a byte payload and two 64-bit time values. Each property setter raises the
 * matching flag in __isset. Write and ToString emit only flagged fields, so what goes out depends
 * on which setters ran. Read fills the object through those same setters, so a fresh instance that
 * is read and then written again carries the fields it received. No field is required, and an
 * empty struct reads without error.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace Playground
{
  [Serializable]
  public class ChatPrivateMessage : TBase, TAbstractBase
  {
    private long _gKey;
    private long _pKeySender;
    private long _pKeyReceiver;
    private string _pNameSender;
    private string _text;
    private byte[] _data;
    private long _timestamp;
    private long _expires;

    /// <summary>
    /// Holds one flag per field. The setters raise the flags and no code here clears them, so
    /// assigning a default such as 0 or null still marks the field as present.
    /// </summary>
    public ChatPrivateMessage.Isset __isset;

    public ChatPrivateMessage()
    {
    }

    /// <summary>
    /// Every property below follows this pattern: the setter records presence before storing the
    /// value. For example, GKey = 0 makes Write emit field 1 with value 0.
    /// </summary>
    public long GKey
    {
      get
      {
        return this._gKey;
      }
      set
      {
        this.__isset.gKey = true;
        this._gKey = value;
      }
    }

    public long PKeySender
    {
      get
      {
        return this._pKeySender;
      }
      set
      {
        this.__isset.pKeySender = true;
        this._pKeySender = value;
      }
    }

    public long PKeyReceiver
    {
      get
      {
        return this._pKeyReceiver;
      }
      set
      {
        this.__isset.pKeyReceiver = true;
        this._pKeyReceiver = value;
      }
    }

    public string PNameSender
    {
      get
      {
        return this._pNameSender;
      }
      set
      {
        this.__isset.pNameSender = true;
        this._pNameSender = value;
      }
    }

    public string Text
    {
      get
      {
        return this._text;
      }
      set
      {
        this.__isset.text = true;
        this._text = value;
      }
    }

    /// <summary>
    /// The array reference is stored as given, so later changes to the caller's array show up in
    /// this message and in what Write sends.
    /// </summary>
    public byte[] Data
    {
      get
      {
        return this._data;
      }
      set
      {
        this.__isset.data = true;
        this._data = value;
      }
    }

    public long Timestamp
    {
      get
      {
        return this._timestamp;
      }
      set
      {
        this.__isset.timestamp = true;
        this._timestamp = value;
      }
    }

    public long Expires
    {
      get
      {
        return this._expires;
      }
      set
      {
        this.__isset.expires = true;
        this._expires = value;
      }
    }

    /// <summary>
    /// Reads fields until the Stop marker and dispatches on field ID. A known ID arriving with an
    /// unexpected wire type is skipped, as is any unknown ID, so the stream stays aligned. Read
    /// does not reset existing values or flags, so reading into a reused instance keeps fields the
    /// new data omits, and a repeated ID overwrites the earlier value.
    /// </summary>
    public void Read(TProtocol iprot)
    {
      // IncrementRecursionDepth raises a TProtocolException once the protocol's nesting limit is
      // passed, and the finally block undoes the increment even when a read throws.
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        while (true)
        {
          TField tfield = iprot.ReadFieldBegin();
          // A Stop field type marks the end of the struct, and its ID is not inspected.
          if (tfield.Type == TType.Stop)
            break;
          switch (tfield.ID)
          {
            case 1:
              if (tfield.Type == TType.I64)
                this.GKey = iprot.ReadI64();
              else
                TProtocolUtil.Skip(iprot, tfield.Type);
              break;
            case 2:
              if (tfield.Type == TType.I64)
                this.PKeySender = iprot.ReadI64();
              else
                TProtocolUtil.Skip(iprot, tfield.Type);
              break;
            case 3:
              if (tfield.Type == TType.I64)
                this.PKeyReceiver = iprot.ReadI64();
              else
                TProtocolUtil.Skip(iprot, tfield.Type);
              break;
            case 4:
              if (tfield.Type == TType.String)
                this.PNameSender = iprot.ReadString();
              else
                TProtocolUtil.Skip(iprot, tfield.Type);
              break;
            case 5:
              if (tfield.Type == TType.String)
                this.Text = iprot.ReadString();
              else
                TProtocolUtil.Skip(iprot, tfield.Type);
              break;
            // Field 6 travels as the String wire type but is read as raw bytes with ReadBinary,
            // matching the WriteBinary call in Write.
            case 6:
              if (tfield.Type == TType.String)
                this.Data = iprot.ReadBinary();
              else
                TProtocolUtil.Skip(iprot, tfield.Type);
              break;
            case 7:
              if (tfield.Type == TType.I64)
                this.Timestamp = iprot.ReadI64();
              else
                TProtocolUtil.Skip(iprot, tfield.Type);
              break;
            case 8:
              if (tfield.Type == TType.I64)
                this.Expires = iprot.ReadI64();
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
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Writes only flagged fields, in ID order 1 to 8, reusing one TField for every header. The
    /// string and byte fields also need a non-null value, so a flag raised by assigning null writes
    /// nothing. WriteFieldStop ends the struct so the reader's loop can terminate.
    /// </summary>
    public void Write(TProtocol oprot)
    {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct tstruct = new TStruct("ChatPrivateMessage");
        oprot.WriteStructBegin(tstruct);
        TField field = new TField();
        if (this.__isset.gKey)
        {
          field.Name = "gKey";
          field.Type = TType.I64;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(this.GKey);
          oprot.WriteFieldEnd();
        }
        if (this.__isset.pKeySender)
        {
          field.Name = "pKeySender";
          field.Type = TType.I64;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(this.PKeySender);
          oprot.WriteFieldEnd();
        }
        if (this.__isset.pKeyReceiver)
        {
          field.Name = "pKeyReceiver";
          field.Type = TType.I64;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(this.PKeyReceiver);
          oprot.WriteFieldEnd();
        }
        if (this.PNameSender != null && this.__isset.pNameSender)
        {
          field.Name = "pNameSender";
          field.Type = TType.String;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(this.PNameSender);
          oprot.WriteFieldEnd();
        }
        if (this.Text != null && this.__isset.text)
        {
          field.Name = "text";
          field.Type = TType.String;
          field.ID = 5;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(this.Text);
          oprot.WriteFieldEnd();
        }
        if (this.Data != null && this.__isset.data)
        {
          field.Name = "data";
          field.Type = TType.String;
          field.ID = 6;
          oprot.WriteFieldBegin(field);
          oprot.WriteBinary(this.Data);
          oprot.WriteFieldEnd();
        }
        if (this.__isset.timestamp)
        {
          field.Name = "timestamp";
          field.Type = TType.I64;
          field.ID = 7;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(this.Timestamp);
          oprot.WriteFieldEnd();
        }
        if (this.__isset.expires)
        {
          field.Name = "expires";
          field.Type = TType.I64;
          field.ID = 8;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(this.Expires);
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
    /// Lists flagged fields in the same order and under the same null rules as Write. For example,
    /// with only GKey = 5 and Text = "hi" set, the result is ChatPrivateMessage(GKey: 5, Text: hi).
    /// </summary>
    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder("ChatPrivateMessage(");
      bool __first = true;
      // __first stays true until the first field is appended, so the separator only goes between
      // fields.
      if (this.__isset.gKey)
      {
        if (!__first)
          stringBuilder.Append(", ");
        __first = false;
        stringBuilder.Append("GKey: ");
        stringBuilder.Append(this.GKey);
      }
      if (this.__isset.pKeySender)
      {
        if (!__first)
          stringBuilder.Append(", ");
        __first = false;
        stringBuilder.Append("PKeySender: ");
        stringBuilder.Append(this.PKeySender);
      }
      if (this.__isset.pKeyReceiver)
      {
        if (!__first)
          stringBuilder.Append(", ");
        __first = false;
        stringBuilder.Append("PKeyReceiver: ");
        stringBuilder.Append(this.PKeyReceiver);
      }
      if (this.PNameSender != null && this.__isset.pNameSender)
      {
        if (!__first)
          stringBuilder.Append(", ");
        __first = false;
        stringBuilder.Append("PNameSender: ");
        stringBuilder.Append(this.PNameSender);
      }
      if (this.Text != null && this.__isset.text)
      {
        if (!__first)
          stringBuilder.Append(", ");
        __first = false;
        stringBuilder.Append("Text: ");
        stringBuilder.Append(this.Text);
      }
      if (this.Data != null && this.__isset.data)
      {
        if (!__first)
          stringBuilder.Append(", ");
        __first = false;
        stringBuilder.Append("Data: ");
        // StringBuilder.Append(object) calls the array's ToString, which gives its type name
        // rather than its bytes.
        stringBuilder.Append(this.Data);
      }
      if (this.__isset.timestamp)
      {
        if (!__first)
          stringBuilder.Append(", ");
        __first = false;
        stringBuilder.Append("Timestamp: ");
        stringBuilder.Append(this.Timestamp);
      }
      if (this.__isset.expires)
      {
        if (!__first)
          stringBuilder.Append(", ");
        __first = false;
        stringBuilder.Append("Expires: ");
        stringBuilder.Append(this.Expires);
      }
      stringBuilder.Append(")");
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Holds one presence flag per field, all false in a new instance because the struct is
    /// zero-initialized.
    /// </summary>
    [Serializable]
    public struct Isset
    {
      public bool gKey;
      public bool pKeySender;
      public bool pKeyReceiver;
      public bool pNameSender;
      public bool text;
      public bool data;
      public bool timestamp;
      public bool expires;
    }
  }
}

/*
 * Converts between object properties and a Thrift TProtocol stream. Each struct has a Read that
 * loops over tagged fields until the Stop marker and a Write that emits its fields in ascending ID
 * order. Required fields are plain auto-properties; Read throws INVALID_DATA when one of them is
 * absent. Optional fields go through setters that raise a flag in the type's public __isset
 * struct, and Write emits an optional field only when its flag is raised and, for reference types,
 * its value is not null. InfoMailbox calls InfoMailHead's Read and Write once per list element, so
 * both types add to the same protocol recursion-depth counter.
 */
using System;

namespace Playground
{
  /// <summary>
  /// Record with two required strings, Name (ID 1) and Type (ID 2), and two optional values, binary
  /// Meta (ID 3) and 32-bit Size (ID 4).
  /// </summary>
  [Serializable]
  public class InfoLeaderboard : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase
  {
    /// <summary>
    /// Backing fields for the optional properties, kept apart from the properties so each setter
    /// can raise its __isset flag as it stores the value.
    /// </summary>
    private byte[] _meta;
    private int _size;

    /// <summary>
    /// Required field 1: Read fails without it, and Write sends it with no null check, so it must
    /// be assigned before Write.
    /// </summary>
    public string Name { get; set; }

    public string Type { get; set; }

    /// <summary>
    /// Optional field 3: assigning any value, null included, raises __isset.meta, but Write and
    /// ToString still leave it out while it is null.
    /// </summary>
    public byte[] Meta
    {
      get
      {
        return _meta;
      }
      set
      {
        __isset.meta = true;
        this._meta = value;
      }
    }

    /// <summary>
    /// Optional field 4: an int cannot be null, so only the flag decides whether it is written. A
    /// Size left at its default 0 is omitted, while Size = 0 assigned explicitly is written as 0.
    /// </summary>
    public int Size
    {
      get
      {
        return _size;
      }
      set
      {
        __isset.size = true;
        this._size = value;
      }
    }

    
    /// <summary>
    /// One flag per optional field, raised by the property setters and so also by Read. Because
    /// __isset is a public field, a caller can clear a flag directly to keep a value off the wire
    /// without changing the value.
    /// </summary>
    [Serializable]
    public struct Isset {
      public bool meta;
      public bool size;
    }
    public Isset __isset;

    public InfoLeaderboard() {
    }

    /// <summary>
    /// Sets only the required fields; Meta and Size stay unset, so a Write right after this emits
    /// just fields 1 and 2 and the Stop marker.
    /// </summary>
    public InfoLeaderboard(string name, string type) : this() {
      this.Name = name;
      this.Type = type;
    }

    /// <summary>
    /// Fills this instance in place and does not reset it first. Fields absent from the stream keep
    /// what they held before, and a field ID seen twice ends with its last value.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      // Raises the protocol's nesting counter so the library's depth limit covers nested structs;
      // the finally block lowers it again even when reading throws.
      iprot.IncrementRecursionDepth();
      try
      {
        // Per-call flags for the required fields, separate from __isset; they are checked only
        // after the Stop marker has been read.
        bool isset_name = false;
        bool isset_type = false;
        Thrift.Protocol.TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          // Stop ends this struct's field list and carries no usable ID, so it is tested before
          // the switch on field.ID.
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              // When the ID matches but the wire type does not, the value is skipped and the
              // required flag stays false, so such input ends in INVALID_DATA.
              if (field.Type == Thrift.Protocol.TType.String) {
                Name = iprot.ReadString();
                isset_name = true;
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.String) {
                Type = iprot.ReadString();
                isset_type = true;
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              // Binary values travel with the String wire type, so the check is for String even
              // though ReadBinary produces bytes.
              if (field.Type == Thrift.Protocol.TType.String) {
                Meta = iprot.ReadBinary();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == Thrift.Protocol.TType.I32) {
                Size = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Unknown field IDs are skipped whole, so a stream with extra fields can still be read
            // into this type.
            default: 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        // These checks run after ReadStructEnd, so the whole struct has been consumed from the
        // stream even when the data is rejected.
        if (!isset_name)
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
        if (!isset_type)
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }
    
    /// <summary>
    /// Writes required fields 1 and 2 every time, then each optional field whose flag is raised,
    /// then the Stop marker, all in ascending ID order.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("InfoLeaderboard");
        oprot.WriteStructBegin(struc);
        // A single TField is reused for every header. Each block resets Name, Type and ID before
        // WriteFieldBegin, so any moved or added block must set all three.
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        field.Name = "name";
        field.Type = Thrift.Protocol.TType.String;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Name);
        oprot.WriteFieldEnd();
        field.Name = "type";
        field.Type = Thrift.Protocol.TType.String;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Type);
        oprot.WriteFieldEnd();
        // Both tests are needed: the flag says Meta was assigned, and the null test keeps an
        // assigned null off the wire.
        if (Meta != null && __isset.meta) {
          field.Name = "meta";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteBinary(Meta);
          oprot.WriteFieldEnd();
        }
        // No null test, since int cannot be null; for example Size = 10 writes an I32 header with
        // ID 4 followed by 10.
        if (__isset.size) {
          field.Name = "size";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Size);
          oprot.WriteFieldEnd();
        }
        // Read's loop ends only on this Stop marker; without it the reader would take the
        // following bytes as more fields.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Starts with "InfoLeaderboard(" and puts ", " before every entry, then adds the optional
    /// fields that are set. Name "top", Type "daily" and Size 10 with Meta unset give
    /// "InfoLeaderboard(, Name: top, Type: daily, Size: 10)".
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("InfoLeaderboard(");
      __sb.Append(", Name: ");
      __sb.Append(Name);
      __sb.Append(", Type: ");
      __sb.Append(Type);
      if (Meta != null && __isset.meta) {
        __sb.Append(", Meta: ");
        __sb.Append(Meta);
      }
      if (__isset.size) {
        __sb.Append(", Size: ");
        __sb.Append(Size);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
namespace Playground
{
  /// <summary>
  /// Mail body whose three fields (IDs 1 to 3) are all optional, so Read never rejects for a
  /// missing field and an empty instance writes only the Stop marker.
  /// </summary>
  [Serializable]
  public class InfoMailBody : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase
  {
    /// <summary>
    /// Backing fields for Message, Data and ExecType; each property setter raises the matching
    /// __isset flag before storing.
    /// </summary>
    private string _message;
    private byte[] _data;
    private string _execType;

    public string Message
    {
      get
      {
        return _message;
      }
      set
      {
        __isset.message = true;
        this._message = value;
      }
    }

    /// <summary>
    /// Optional field 2, carried as binary; assigning null still raises __isset.data, but Write
    /// skips the field while it is null.
    /// </summary>
    public byte[] Data
    {
      get
      {
        return _data;
      }
      set
      {
        __isset.data = true;
        this._data = value;
      }
    }

    public string ExecType
    {
      get
      {
        return _execType;
      }
      set
      {
        __isset.execType = true;
        this._execType = value;
      }
    }

    
    /// <summary>
    /// Flags for message, data and execType; on a new instance all are false, because Isset is a
    /// struct of bools.
    /// </summary>
    [Serializable]
    public struct Isset {
      public bool message;
      public bool data;
      public bool execType;
    }
    public Isset __isset;

    public InfoMailBody() {
    }

    /// <summary>
    /// Same field loop as the other Read methods but with no required-field checks. A stream
    /// holding only Stop leaves the instance exactly as it was before the call.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == Thrift.Protocol.TType.String) {
                Message = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.String) {
                // Binary and text share the String wire type, so the property type decides whether
                // ReadBinary or ReadString is used.
                Data = iprot.ReadBinary();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == Thrift.Protocol.TType.String) {
                ExecType = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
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
    /// Each field is written only when its flag is raised and its value is non-null. With only
    /// Message set, the output is one String field with ID 1, then Stop.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("InfoMailBody");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (Message != null && __isset.message) {
          field.Name = "message";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Message);
          oprot.WriteFieldEnd();
        }
        if (Data != null && __isset.data) {
          field.Name = "data";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteBinary(Data);
          oprot.WriteFieldEnd();
        }
        if (ExecType != null && __isset.execType) {
          field.Name = "execType";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(ExecType);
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
    /// __first puts ", " only between entries. Message "hi" and ExecType "x" give
    /// "InfoMailBody(Message: hi, ExecType: x)", and an empty instance gives "InfoMailBody()".
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("InfoMailBody(");
      bool __first = true;
      if (Message != null && __isset.message) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Message: ");
        __sb.Append(Message);
      }
      if (Data != null && __isset.data) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Data: ");
        __sb.Append(Data);
      }
      if (ExecType != null && __isset.execType) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("ExecType: ");
        __sb.Append(ExecType);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
namespace Playground
{
  /// <summary>
  /// Pairs a 64-bit Owner (ID 1) with a list of InfoMailHead structs (ID 2); Read requires both.
  /// </summary>
  [Serializable]
  public class InfoMailbox : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase
  {

    public long Owner { get; set; }

    /// <summary>
    /// Required: Write reads Mail.Count and enumerates Mail, so it must be non-null before Write.
    /// An empty list is allowed and writes a list header with count 0.
    /// </summary>
    public System.Collections.Generic.List<InfoMailHead> Mail { get; set; }

    public InfoMailbox() {
    }

    /// <summary>
    /// Stores the given list reference itself, so later changes to that list show up in what Write
    /// sends.
    /// </summary>
    public InfoMailbox(long owner, System.Collections.Generic.List<InfoMailHead> mail) : this() {
      this.Owner = owner;
      this.Mail = mail;
    }

    /// <summary>
    /// Reads Owner and the mail list, passing each element to InfoMailHead.Read, whose own depth
    /// increment stacks on this one.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_owner = false;
        bool isset_mail = false;
        Thrift.Protocol.TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == Thrift.Protocol.TType.I64) {
                Owner = iprot.ReadI64();
                isset_owner = true;
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              // Each time field 2 appears, Mail is replaced by a new list, so a repeated field
              // keeps only the last list's elements. A nested Read can throw partway, leaving Mail
              // partly filled.
              if (field.Type == Thrift.Protocol.TType.List) {
                {
                  Mail = new System.Collections.Generic.List<InfoMailHead>();
                  // The header's Count sets how many nested structs follow; a count of 3 means
                  // three InfoMailHead.Read calls before ReadListEnd.
                  Thrift.Protocol.TList _list0 = iprot.ReadListBegin();
                  for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                  {
                    InfoMailHead _elem2 = new InfoMailHead();
                    _elem2 = new InfoMailHead();
                    _elem2.Read( iprot);
                    Mail.Add( _elem2);
                  }
                  iprot.ReadListEnd();
                }
                isset_mail = true;
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        if (!isset_owner)
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
        if (!isset_mail)
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }
    
    /// <summary>
    /// Owner and Mail are both required, so both are written with no flag checks, followed by the
    /// Stop marker.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("InfoMailbox");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        field.Name = "owner";
        field.Type = Thrift.Protocol.TType.I64;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(Owner);
        oprot.WriteFieldEnd();
        field.Name = "mail";
        field.Type = Thrift.Protocol.TType.List;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        {
          // The header declares Struct elements and Mail.Count. Two heads produce a header with
          // count 2 followed by two nested struct encodings, each ending in its own Stop.
          oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, Mail.Count));
          foreach (InfoMailHead _iter3 in Mail)
          {
            _iter3.Write(oprot);
          }
          oprot.WriteListEnd();
        }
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
    /// Mail is appended as the list object itself, through its ToString, not element by element.
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("InfoMailbox(");
      __sb.Append(", Owner: ");
      __sb.Append(Owner);
      __sb.Append(", Mail: ");
      __sb.Append(Mail);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
namespace Playground
{
  /// <summary>
  /// Mail header with five required fields (IDs 1 to 5: MailKey, ToKey, FromKey, Received, Title)
  /// and four optional ones (IDs 6 to 9: Expires, Tags, ToName, FromName).
  /// </summary>
  [Serializable]
  public class InfoMailHead : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase
  {
    /// <summary>
    /// Backing fields for the four optional properties; their setters raise the __isset flags that
    /// Write and ToString consult.
    /// </summary>
    private long _expires;
    private System.Collections.Generic.List<string> _tags;
    private string _toName;
    private string _fromName;

    public long MailKey { get; set; }

    public long ToKey { get; set; }

    public long FromKey { get; set; }

    public long Received { get; set; }

    public string Title { get; set; }

    /// <summary>
    /// Optional 64-bit value: only __isset.expires decides whether it is written, so an explicit 0
    /// is sent but the default 0 is not.
    /// </summary>
    public long Expires
    {
      get
      {
        return _expires;
      }
      set
      {
        __isset.expires = true;
        this._expires = value;
      }
    }

    /// <summary>
    /// Optional list: it is written when its flag is raised and the list is non-null. An assigned
    /// empty list goes out with count 0, and Read turns that back into an empty list with the flag
    /// set.
    /// </summary>
    public System.Collections.Generic.List<string> Tags
    {
      get
      {
        return _tags;
      }
      set
      {
        __isset.tags = true;
        this._tags = value;
      }
    }

    public string ToName
    {
      get
      {
        return _toName;
      }
      set
      {
        __isset.toName = true;
        this._toName = value;
      }
    }

    public string FromName
    {
      get
      {
        return _fromName;
      }
      set
      {
        __isset.fromName = true;
        this._fromName = value;
      }
    }

    
    /// <summary>
    /// Flags for the four optional fields; the required fields have no flags and are always
    /// written.
    /// </summary>
    [Serializable]
    public struct Isset {
      public bool expires;
      public bool tags;
      public bool toName;
      public bool fromName;
    }
    public Isset __isset;

    public InfoMailHead() {
    }

    /// <summary>
    /// Sets the five required fields; the optional ones stay unset until assigned.
    /// </summary>
    public InfoMailHead(long mailKey, long toKey, long fromKey, long received, string title) : this() {
      this.MailKey = mailKey;
      this.ToKey = toKey;
      this.FromKey = fromKey;
      this.Received = received;
      this.Title = title;
    }

    /// <summary>
    /// Reads up to nine known fields, then requires all five required ones; any other IDs are
    /// skipped.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_mailKey = false;
        bool isset_toKey = false;
        bool isset_fromKey = false;
        bool isset_received = false;
        bool isset_title = false;
        Thrift.Protocol.TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == Thrift.Protocol.TType.I64) {
                MailKey = iprot.ReadI64();
                isset_mailKey = true;
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.I64) {
                ToKey = iprot.ReadI64();
                isset_toKey = true;
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == Thrift.Protocol.TType.I64) {
                FromKey = iprot.ReadI64();
                isset_fromKey = true;
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == Thrift.Protocol.TType.I64) {
                Received = iprot.ReadI64();
                isset_received = true;
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 5:
              if (field.Type == Thrift.Protocol.TType.String) {
                Title = iprot.ReadString();
                isset_title = true;
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 6:
              if (field.Type == Thrift.Protocol.TType.I64) {
                Expires = iprot.ReadI64();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 7:
              if (field.Type == Thrift.Protocol.TType.List) {
                {
                  // Tags is replaced, not added to, each time field 7 appears. A header with count
                  // 2 followed by "a" and "b" gives Tags ["a", "b"] with __isset.tags raised.
                  Tags = new System.Collections.Generic.List<string>();
                  Thrift.Protocol.TList _list4 = iprot.ReadListBegin();
                  for( int _i5 = 0; _i5 < _list4.Count; ++_i5)
                  {
                    string _elem6 = null;
                    _elem6 = iprot.ReadString();
                    Tags.Add(_elem6);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 8:
              if (field.Type == Thrift.Protocol.TType.String) {
                ToName = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 9:
              if (field.Type == Thrift.Protocol.TType.String) {
                FromName = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        // The checks run in ID order after the struct end. A stream missing both toKey and title
        // fails on toKey first, and either failure gives the same INVALID_DATA code.
        if (!isset_mailKey)
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
        if (!isset_toKey)
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
        if (!isset_fromKey)
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
        if (!isset_received)
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
        if (!isset_title)
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }
    
    /// <summary>
    /// Fields 1 to 5 go out every time in ID order, Title with no null check. Fields 6 to 9 follow
    /// only when their flags (and, for references, non-null values) allow.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("InfoMailHead");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        field.Name = "mailKey";
        field.Type = Thrift.Protocol.TType.I64;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(MailKey);
        oprot.WriteFieldEnd();
        field.Name = "toKey";
        field.Type = Thrift.Protocol.TType.I64;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(ToKey);
        oprot.WriteFieldEnd();
        field.Name = "fromKey";
        field.Type = Thrift.Protocol.TType.I64;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(FromKey);
        oprot.WriteFieldEnd();
        field.Name = "received";
        field.Type = Thrift.Protocol.TType.I64;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(Received);
        oprot.WriteFieldEnd();
        field.Name = "title";
        field.Type = Thrift.Protocol.TType.String;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Title);
        oprot.WriteFieldEnd();
        if (__isset.expires) {
          field.Name = "expires";
          field.Type = Thrift.Protocol.TType.I64;
          field.ID = 6;
          oprot.WriteFieldBegin(field);
          oprot.WriteI64(Expires);
          oprot.WriteFieldEnd();
        }
        if (Tags != null && __isset.tags) {
          field.Name = "tags";
          field.Type = Thrift.Protocol.TType.List;
          field.ID = 7;
          oprot.WriteFieldBegin(field);
          {
            // The header declares String elements and Tags.Count, followed by one WriteString per
            // tag in list order.
            oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.String, Tags.Count));
            foreach (string _iter7 in Tags)
            {
              oprot.WriteString(_iter7);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        if (ToName != null && __isset.toName) {
          field.Name = "toName";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 8;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(ToName);
          oprot.WriteFieldEnd();
        }
        if (FromName != null && __isset.fromName) {
          field.Name = "fromName";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 9;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(FromName);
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
    /// Required fields are listed every time, each with a leading ", ". Optional ones are listed
    /// only when their flag is set and, for references, the value is non-null; Tags is appended as
    /// the list object.
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("InfoMailHead(");
      __sb.Append(", MailKey: ");
      __sb.Append(MailKey);
      __sb.Append(", ToKey: ");
      __sb.Append(ToKey);
      __sb.Append(", FromKey: ");
      __sb.Append(FromKey);
      __sb.Append(", Received: ");
      __sb.Append(Received);
      __sb.Append(", Title: ");
      __sb.Append(Title);
      if (__isset.expires) {
        __sb.Append(", Expires: ");
        __sb.Append(Expires);
      }
      if (Tags != null && __isset.tags) {
        __sb.Append(", Tags: ");
        __sb.Append(Tags);
      }
      if (ToName != null && __isset.toName) {
        __sb.Append(", ToName: ");
        __sb.Append(ToName);
      }
      if (FromName != null && __isset.fromName) {
        __sb.Append(", FromName: ");
        __sb.Append(FromName);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
namespace Playground
{
  /// <summary>
  /// Player record with required PKey, Vsn, Name and Rank (IDs 1 to 4) and optional 32-bit Meta (ID
  /// 5) and string Status (ID 6).
  /// </summary>
  [Serializable]
  public class InfoPlayer : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase
  {
    /// <summary>
    /// Backing fields for Meta and Status, stored by setters that also raise the matching __isset
    /// flags.
    /// </summary>
    private int _meta;
    private string _status;

    public long PKey { get; set; }

    public string Vsn { get; set; }

    public string Name { get; set; }

    public int Rank { get; set; }

    /// <summary>
    /// Optional int: the default 0 is not written unless Meta is assigned, which raises
    /// __isset.meta.
    /// </summary>
    public int Meta
    {
      get
      {
        return _meta;
      }
      set
      {
        __isset.meta = true;
        this._meta = value;
      }
    }

    /// <summary>
    /// Optional string: assigning null raises the flag, but Write and ToString leave the field out
    /// while it is null.
    /// </summary>
    public string Status
    {
      get
      {
        return _status;
      }
      set
      {
        __isset.status = true;
        this._status = value;
      }
    }

    
    [Serializable]
    public struct Isset {
      public bool meta;
      public bool status;
    }
    public Isset __isset;

    public InfoPlayer() {
    }

    /// <summary>
    /// Sets the four required fields only; Meta and Status remain unset.
    /// </summary>
    public InfoPlayer(long pKey, string vsn, string name, int rank) : this() {
      this.PKey = pKey;
      this.Vsn = vsn;
      this.Name = name;
      this.Rank = rank;
    }

    /// <summary>
    /// Each case checks the wire type. For example, if Rank arrives as I64 instead of I32 it is
    /// skipped, isset_rank stays false and Read throws INVALID_DATA.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_pKey = false;
        bool isset_vsn = false;
        bool isset_name = false;
        bool isset_rank = false;
        Thrift.Protocol.TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == Thrift.Protocol.TType.I64) {
                PKey = iprot.ReadI64();
                isset_pKey = true;
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.String) {
                Vsn = iprot.ReadString();
                isset_vsn = true;
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == Thrift.Protocol.TType.String) {
                Name = iprot.ReadString();
                isset_name = true;
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == Thrift.Protocol.TType.I32) {
                Rank = iprot.ReadI32();
                isset_rank = true;
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 5:
              if (field.Type == Thrift.Protocol.TType.I32) {
                Meta = iprot.ReadI32();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 6:
              if (field.Type == Thrift.Protocol.TType.String) {
                Status = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        if (!isset_pKey)
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
        if (!isset_vsn)
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
        if (!isset_name)
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
        if (!isset_rank)
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }
    
    /// <summary>
    /// Writes PKey, Vsn, Name and Rank every time, Meta when its flag is raised, Status when
    /// flagged and non-null, then Stop.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("InfoPlayer");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        field.Name = "pKey";
        field.Type = Thrift.Protocol.TType.I64;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(PKey);
        oprot.WriteFieldEnd();
        field.Name = "vsn";
        field.Type = Thrift.Protocol.TType.String;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Vsn);
        oprot.WriteFieldEnd();
        field.Name = "name";
        field.Type = Thrift.Protocol.TType.String;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Name);
        oprot.WriteFieldEnd();
        field.Name = "rank";
        field.Type = Thrift.Protocol.TType.I32;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Rank);
        oprot.WriteFieldEnd();
        if (__isset.meta) {
          field.Name = "meta";
          field.Type = Thrift.Protocol.TType.I32;
          field.ID = 5;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Meta);
          oprot.WriteFieldEnd();
        }
        if (Status != null && __isset.status) {
          field.Name = "status";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 6;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Status);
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
    /// For PKey 5, Vsn "v", Name "n", Rank 2 and Status "on", with Meta unset, the result is
    /// "InfoPlayer(, PKey: 5, Vsn: v, Name: n, Rank: 2, Status: on)".
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("InfoPlayer(");
      __sb.Append(", PKey: ");
      __sb.Append(PKey);
      __sb.Append(", Vsn: ");
      __sb.Append(Vsn);
      __sb.Append(", Name: ");
      __sb.Append(Name);
      __sb.Append(", Rank: ");
      __sb.Append(Rank);
      if (__isset.meta) {
        __sb.Append(", Meta: ");
        __sb.Append(Meta);
      }
      if (Status != null && __isset.status) {
        __sb.Append(", Status: ");
        __sb.Append(Status);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
namespace Playground
{
  /// <summary>
  /// User record whose four fields are all required (binary Auid and three strings), so it has no
  /// __isset struct.
  /// </summary>
  [Serializable]
  public class InfoPlaygroundUser : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase
  {

    public byte[] Auid { get; set; }

    public string Name { get; set; }

    public string Salt { get; set; }

    public string Spass { get; set; }

    public InfoPlaygroundUser() {
    }

    /// <summary>
    /// Assigns all four fields; with this constructor an instance is ready for Write.
    /// </summary>
    public InfoPlaygroundUser(byte[] auid, string name, string salt, string spass) : this() {
      this.Auid = auid;
      this.Name = name;
      this.Salt = salt;
      this.Spass = spass;
    }

    /// <summary>
    /// Read succeeds only when all four fields arrive with the String wire type; any missing or
    /// mistyped one gives INVALID_DATA.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_auid = false;
        bool isset_name = false;
        bool isset_salt = false;
        bool isset_spass = false;
        Thrift.Protocol.TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == Thrift.Protocol.TType.String) {
                // Field 1 is binary on the wire under the String type, so ReadBinary is used,
                // unlike fields 2 to 4.
                Auid = iprot.ReadBinary();
                isset_auid = true;
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.String) {
                Name = iprot.ReadString();
                isset_name = true;
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == Thrift.Protocol.TType.String) {
                Salt = iprot.ReadString();
                isset_salt = true;
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == Thrift.Protocol.TType.String) {
                Spass = iprot.ReadString();
                isset_spass = true;
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        if (!isset_auid)
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
        if (!isset_name)
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
        if (!isset_salt)
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
        if (!isset_spass)
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }
    
    /// <summary>
    /// Every field is written in ID order with no flag or null checks, so all four must be assigned
    /// before Write.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("InfoPlaygroundUser");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        field.Name = "auid";
        field.Type = Thrift.Protocol.TType.String;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteBinary(Auid);
        oprot.WriteFieldEnd();
        field.Name = "name";
        field.Type = Thrift.Protocol.TType.String;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Name);
        oprot.WriteFieldEnd();
        field.Name = "salt";
        field.Type = Thrift.Protocol.TType.String;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Salt);
        oprot.WriteFieldEnd();
        field.Name = "spass";
        field.Type = Thrift.Protocol.TType.String;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Spass);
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
    /// Appends all four fields as stored, Salt and Spass included; Auid goes through the byte
    /// array's own ToString.
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("InfoPlaygroundUser(");
      __sb.Append(", Auid: ");
      __sb.Append(Auid);
      __sb.Append(", Name: ");
      __sb.Append(Name);
      __sb.Append(", Salt: ");
      __sb.Append(Salt);
      __sb.Append(", Spass: ");
      __sb.Append(Spass);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}

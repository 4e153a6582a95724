// Stand-in for the old synchronous Apache Thrift C# library: the compact protocol.
using System;
using System.Collections.Generic;
using Thrift.Transport;

namespace Thrift.Protocol
{
  public class TCompactProtocol : TProtocol
  {
    private static readonly TStruct ANONYMOUS_STRUCT = new TStruct("");
    private static readonly byte[] ttypeToCompact = new byte[16];

    private const byte STOP = 0x00, BOOLEAN_TRUE = 0x01, BOOLEAN_FALSE = 0x02, BYTE = 0x03, I16 = 0x04,
      I32 = 0x05, I64 = 0x06, DOUBLE = 0x07, BINARY = 0x08, LIST = 0x09, SET = 0x0A, MAP = 0x0B, STRUCT = 0x0C;

    private readonly Stack<short> lastField = new Stack<short>(15);
    private short lastFieldId = 0;
    private TField? booleanField_;
    private bool? boolValue_;
    private readonly byte[] buf = new byte[10];

    static TCompactProtocol()
    {
      ttypeToCompact[(int)TType.Stop] = STOP;
      ttypeToCompact[(int)TType.Bool] = BOOLEAN_TRUE;
      ttypeToCompact[(int)TType.Byte] = BYTE;
      ttypeToCompact[(int)TType.I16] = I16;
      ttypeToCompact[(int)TType.I32] = I32;
      ttypeToCompact[(int)TType.I64] = I64;
      ttypeToCompact[(int)TType.Double] = DOUBLE;
      ttypeToCompact[(int)TType.String] = BINARY;
      ttypeToCompact[(int)TType.List] = LIST;
      ttypeToCompact[(int)TType.Set] = SET;
      ttypeToCompact[(int)TType.Map] = MAP;
      ttypeToCompact[(int)TType.Struct] = STRUCT;
    }

    public TCompactProtocol(TTransport trans) : base(trans)
    {
    }

    private void WriteByteDirect(byte b)
    {
      buf[0] = b;
      trans.Write(buf, 0, 1);
    }

    private void WriteVarint32(uint n)
    {
      int idx = 0;
      while ((n & ~0x7Fu) != 0)
      {
        buf[idx++] = (byte)((n & 0x7F) | 0x80);
        n >>= 7;
      }
      buf[idx++] = (byte)n;
      trans.Write(buf, 0, idx);
    }

    private void WriteVarint64(ulong n)
    {
      int idx = 0;
      while ((n & ~0x7FUL) != 0)
      {
        buf[idx++] = (byte)((n & 0x7F) | 0x80);
        n >>= 7;
      }
      buf[idx++] = (byte)n;
      trans.Write(buf, 0, idx);
    }

    private static uint IntToZigZag(int n) { return (uint)(n << 1) ^ (uint)(n >> 31); }
    private static ulong LongToZigzag(long n) { return (ulong)(n << 1) ^ (ulong)(n >> 63); }
    private static int ZigzagToInt(uint n) { return (int)(n >> 1) ^ (-(int)(n & 1)); }
    private static long ZigzagToLong(ulong n) { return (long)(n >> 1) ^ (-(long)(n & 1)); }

    public override void WriteStructBegin(TStruct strct)
    {
      lastField.Push(lastFieldId);
      lastFieldId = 0;
    }

    public override void WriteStructEnd()
    {
      lastFieldId = lastField.Pop();
    }

    public override void WriteFieldBegin(TField field)
    {
      if (field.Type == TType.Bool)
        booleanField_ = field;
      else
        WriteFieldBeginInternal(field, 0xFF);
    }

    private void WriteFieldBeginInternal(TField field, byte typeOverride)
    {
      byte typeToWrite = typeOverride == 0xFF ? ttypeToCompact[(int)field.Type] : typeOverride;
      if (field.ID > lastFieldId && field.ID - lastFieldId <= 15)
      {
        WriteByteDirect((byte)((field.ID - lastFieldId) << 4 | typeToWrite));
      }
      else
      {
        WriteByteDirect(typeToWrite);
        WriteI16(field.ID);
      }
      lastFieldId = field.ID;
    }

    public override void WriteFieldEnd() { }

    public override void WriteFieldStop()
    {
      WriteByteDirect(STOP);
    }

    private void WriteCollectionBegin(TType elemType, int size)
    {
      if (size <= 14)
        WriteByteDirect((byte)(size << 4 | ttypeToCompact[(int)elemType]));
      else
      {
        WriteByteDirect((byte)(0xf0 | ttypeToCompact[(int)elemType]));
        WriteVarint32((uint)size);
      }
    }

    public override void WriteMapBegin(TMap map)
    {
      if (map.Count == 0)
        WriteByteDirect(0);
      else
      {
        WriteVarint32((uint)map.Count);
        WriteByteDirect((byte)(ttypeToCompact[(int)map.KeyType] << 4 | ttypeToCompact[(int)map.ValueType]));
      }
    }

    public override void WriteMapEnd() { }

    public override void WriteListBegin(TList list)
    {
      WriteCollectionBegin(list.ElementType, list.Count);
    }

    public override void WriteListEnd() { }

    public override void WriteSetBegin(TSet set)
    {
      WriteCollectionBegin(set.ElementType, set.Count);
    }

    public override void WriteSetEnd() { }

    public override void WriteBool(bool b)
    {
      if (booleanField_ != null)
      {
        WriteFieldBeginInternal(booleanField_.Value, b ? BOOLEAN_TRUE : BOOLEAN_FALSE);
        booleanField_ = null;
      }
      else
        WriteByteDirect(b ? BOOLEAN_TRUE : BOOLEAN_FALSE);
    }

    public override void WriteByte(sbyte b)
    {
      WriteByteDirect((byte)b);
    }

    public override void WriteI16(short i16)
    {
      WriteVarint32(IntToZigZag(i16));
    }

    public override void WriteI32(int i32)
    {
      WriteVarint32(IntToZigZag(i32));
    }

    public override void WriteI64(long i64)
    {
      WriteVarint64(LongToZigzag(i64));
    }

    public override void WriteDouble(double dub)
    {
      byte[] data = BitConverter.GetBytes(dub);
      if (!BitConverter.IsLittleEndian)
        Array.Reverse(data);
      trans.Write(data, 0, 8);
    }

    public override void WriteBinary(byte[] bin)
    {
      WriteVarint32((uint)bin.Length);
      trans.Write(bin, 0, bin.Length);
    }

    public override TStruct ReadStructBegin()
    {
      lastField.Push(lastFieldId);
      lastFieldId = 0;
      return ANONYMOUS_STRUCT;
    }

    public override void ReadStructEnd()
    {
      lastFieldId = lastField.Pop();
    }

    public override TField ReadFieldBegin()
    {
      byte type = (byte)ReadByte();
      if (type == STOP)
        return new TField("", TType.Stop, 0);

      short fieldId;
      short modifier = (short)((type & 0xf0) >> 4);
      if (modifier == 0)
        fieldId = ReadI16();
      else
        fieldId = (short)(lastFieldId + modifier);

      TField field = new TField("", GetTType((byte)(type & 0x0f)), fieldId);
      if (IsBoolType(type))
        boolValue_ = (type & 0x0f) == BOOLEAN_TRUE;
      lastFieldId = field.ID;
      return field;
    }

    public override void ReadFieldEnd() { }

    public override TMap ReadMapBegin()
    {
      int size = (int)ReadVarint32();
      if (size < 0)
        throw new TProtocolException(TProtocolException.NEGATIVE_SIZE);
      byte keyAndValueType = size == 0 ? (byte)0 : (byte)ReadByte();
      return new TMap(GetTType((byte)(keyAndValueType >> 4)), GetTType((byte)(keyAndValueType & 0xf)), size);
    }

    public override void ReadMapEnd() { }

    public override TList ReadListBegin()
    {
      byte size_and_type = (byte)ReadByte();
      int size = (size_and_type >> 4) & 0x0f;
      if (size == 15)
        size = (int)ReadVarint32();
      if (size < 0)
        throw new TProtocolException(TProtocolException.NEGATIVE_SIZE);
      return new TList(GetTType(size_and_type), size);
    }

    public override void ReadListEnd() { }

    public override TSet ReadSetBegin()
    {
      TList list = ReadListBegin();
      return new TSet(list.ElementType, list.Count);
    }

    public override void ReadSetEnd() { }

    public override bool ReadBool()
    {
      if (boolValue_ != null)
      {
        bool result = boolValue_.Value;
        boolValue_ = null;
        return result;
      }
      return ReadByte() == BOOLEAN_TRUE;
    }

    public override sbyte ReadByte()
    {
      byte[] one = new byte[1];
      trans.ReadAll(one, 0, 1);
      return (sbyte)one[0];
    }

    public override short ReadI16()
    {
      return (short)ZigzagToInt(ReadVarint32());
    }

    public override int ReadI32()
    {
      return ZigzagToInt(ReadVarint32());
    }

    public override long ReadI64()
    {
      return ZigzagToLong(ReadVarint64());
    }

    public override double ReadDouble()
    {
      byte[] longBits = new byte[8];
      trans.ReadAll(longBits, 0, 8);
      if (!BitConverter.IsLittleEndian)
        Array.Reverse(longBits);
      return BitConverter.ToDouble(longBits, 0);
    }

    public override byte[] ReadBinary()
    {
      int length = (int)ReadVarint32();
      if (length < 0)
        throw new TProtocolException(TProtocolException.NEGATIVE_SIZE);
      byte[] data = new byte[length];
      trans.ReadAll(data, 0, length);
      return data;
    }

    private uint ReadVarint32()
    {
      uint result = 0;
      int shift = 0;
      while (true)
      {
        byte b = (byte)ReadByte();
        result |= (uint)(b & 0x7f) << shift;
        if ((b & 0x80) != 0x80)
          break;
        shift += 7;
        if (shift > 28)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "Varint too long");
      }
      return result;
    }

    private ulong ReadVarint64()
    {
      int shift = 0;
      ulong result = 0;
      while (true)
      {
        byte b = (byte)ReadByte();
        result |= (ulong)(b & 0x7f) << shift;
        if ((b & 0x80) != 0x80)
          break;
        shift += 7;
        if (shift > 63)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "Varint too long");
      }
      return result;
    }

    private static bool IsBoolType(byte b)
    {
      int lowerNibble = b & 0x0f;
      return lowerNibble == BOOLEAN_TRUE || lowerNibble == BOOLEAN_FALSE;
    }

    private static TType GetTType(byte type)
    {
      switch ((byte)(type & 0x0f))
      {
        case STOP: return TType.Stop;
        case BOOLEAN_FALSE:
        case BOOLEAN_TRUE: return TType.Bool;
        case BYTE: return TType.Byte;
        case I16: return TType.I16;
        case I32: return TType.I32;
        case I64: return TType.I64;
        case DOUBLE: return TType.Double;
        case BINARY: return TType.String;
        case LIST: return TType.List;
        case SET: return TType.Set;
        case MAP: return TType.Map;
        case STRUCT: return TType.Struct;
        default:
          throw new TProtocolException(TProtocolException.INVALID_DATA, "don't know what type: " + (byte)(type & 0x0f));
      }
    }
  }
}

// Stand-in for MsgPack-Cli's MessagePackObject: a MsgPack value; packing and unpacking are done by the MessagePack package.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using MessagePack;

namespace MsgPack
{
  public struct MessagePackObject : IEquatable<MessagePackObject>
  {
    public static readonly MessagePackObject Nil = new MessagePackObject();

    // null, bool, long, ulong, double, string, byte[], IList<MessagePackObject> or MessagePackObjectDictionary
    private readonly object m_value;

    private MessagePackObject(object value)
    {
      m_value = value;
    }

    public MessagePackObject(MessagePackObjectDictionary value) : this((object)value)
    {
    }

    public MessagePackObject(IList<MessagePackObject> value) : this((object)value)
    {
    }

    public static implicit operator MessagePackObject(string value) { return new MessagePackObject(value); }
    public static implicit operator MessagePackObject(int value) { return new MessagePackObject((long)value); }
    public static implicit operator MessagePackObject(long value) { return new MessagePackObject(value); }

    public IList<MessagePackObject> AsList() { return Cast<IList<MessagePackObject>>(); }
    public MessagePackObjectDictionary AsDictionary() { return Cast<MessagePackObjectDictionary>(); }
    public bool AsBoolean() { return Cast<bool>(); }

    public string AsString()
    {
      byte[] raw = m_value as byte[];
      return raw != null ? Encoding.UTF8.GetString(raw) : Cast<string>();
    }

    public int AsInt32() { return checked((int)AsInt64()); }

    public long AsInt64()
    {
      if (m_value is long || m_value is ulong || m_value is double)
        return System.Convert.ToInt64(m_value, CultureInfo.InvariantCulture);
      throw new InvalidOperationException("Not a number: " + this);
    }

    private T Cast<T>()
    {
      if (m_value is T)
        return (T)m_value;
      throw new InvalidOperationException("Not a " + typeof(T).Name + ": " + this);
    }

    public object ToObject()
    {
      IList<MessagePackObject> list = m_value as IList<MessagePackObject>;
      if (list != null)
      {
        object[] items = new object[list.Count];
        for (int i = 0; i < items.Length; ++i)
          items[i] = list[i].ToObject();
        return items;
      }
      MessagePackObjectDictionary dict = m_value as MessagePackObjectDictionary;
      if (dict != null)
      {
        Dictionary<object, object> map = new Dictionary<object, object>();
        foreach (KeyValuePair<MessagePackObject, MessagePackObject> kv in dict)
          map[kv.Key.ToObject()] = kv.Value.ToObject();
        return map;
      }
      return m_value;
    }

    public static MessagePackObject FromObject(object value)
    {
      if (value == null || value is string || value is bool || value is byte[] || value is double || value is ulong)
        return new MessagePackObject(value);
      // Floats are widened to double here, so Pack writes float64 where MsgPack-Cli keeps float32.
      if (value is float)
        return new MessagePackObject((double)(float)value);
      if (value is IDictionary)
      {
        MessagePackObjectDictionary dict = new MessagePackObjectDictionary();
        foreach (DictionaryEntry kv in (IDictionary)value)
          dict[FromObject(kv.Key)] = FromObject(kv.Value);
        return new MessagePackObject(dict);
      }
      if (value is IEnumerable)
      {
        List<MessagePackObject> list = new List<MessagePackObject>();
        foreach (object item in (IEnumerable)value)
          list.Add(FromObject(item));
        return new MessagePackObject(list);
      }
      return new MessagePackObject(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
    }

    public byte[] Pack()
    {
      return MessagePackSerializer.Serialize<object>(ToObject());
    }

    public static MessagePackObject Unpack(byte[] data)
    {
      return FromObject(MessagePackSerializer.Deserialize<object>(data));
    }

    public bool Equals(MessagePackObject other)
    {
      return Equals(m_value, other.m_value);
    }

    public override bool Equals(object obj)
    {
      return obj is MessagePackObject && Equals((MessagePackObject)obj);
    }

    public override int GetHashCode()
    {
      return m_value == null ? 0 : m_value.GetHashCode();
    }

    /// <summary>
    /// JSON text of the value.
    /// </summary>
    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      Write(sb);
      return sb.ToString();
    }

    private void Write(StringBuilder sb)
    {
      if (m_value == null)
        sb.Append("null");
      else if (m_value is bool)
        sb.Append((bool)m_value ? "true" : "false");
      else if (m_value is string || m_value is byte[])
        sb.Append(System.Text.Json.JsonSerializer.Serialize(AsString()));
      else if (m_value is IList<MessagePackObject>)
      {
        sb.Append('[');
        IList<MessagePackObject> list = (IList<MessagePackObject>)m_value;
        for (int i = 0; i < list.Count; ++i)
        {
          if (i > 0)
            sb.Append(',');
          list[i].Write(sb);
        }
        sb.Append(']');
      }
      else if (m_value is MessagePackObjectDictionary)
      {
        sb.Append('{');
        bool first = true;
        foreach (KeyValuePair<MessagePackObject, MessagePackObject> kv in (MessagePackObjectDictionary)m_value)
        {
          if (!first)
            sb.Append(',');
          first = false;
          sb.Append(System.Text.Json.JsonSerializer.Serialize(kv.Key.m_value is string ? (string)kv.Key.m_value : kv.Key.ToString()));
          sb.Append(':');
          kv.Value.Write(sb);
        }
        sb.Append('}');
      }
      else
        sb.Append(System.Convert.ToString(m_value, CultureInfo.InvariantCulture));
    }
  }
}

/*
 * Converts objects to and from MessagePack bytes using two libraries. Untyped data goes through
 * MsgPack's MessagePackObject, and concrete classes go through MessagePack-CSharp with the
 * contractless resolver. The category-aware Deserialize overloads that return object check mTypes
 * under the key "category/type" before falling back to untyped decoding. The Serialize overload
 * and the generic Deserialize overloads that take a category ignore it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MessagePack;
using MessagePack.Resolvers;
using MsgPack;

namespace Playground.App
{
  /// <summary>
  /// The MsgPack data driver. A (category, type) pair listed in mTypes decodes to that class;
  /// anything else decodes to a MessagePackObject.
  /// </summary>
  public class DataDriver : IDataDriver
  {
    /// <summary>
    /// The contractless resolver lets classes without MessagePack attributes be serialized by their
    /// public members, such as the inventory tuning type registered below.
    /// </summary>
    private static readonly MessagePackSerializerOptions sOptions = MessagePackSerializerOptions.Standard.WithResolver(ContractlessStandardResolver.Instance);

    /// <summary>
    /// Keys are built as category + "/" + type in Deserialize(Category, string, byte[]), so a new
    /// entry must match that exact text.
    /// </summary>
    private readonly Dictionary<string, Type> mTypes = new Dictionary<string, Type>()
    {
      { "APPLICATION/inventory", typeof(Dictionary<string, Extension.Inventory.ItemTuning>) }
    };

    public byte[] Serialize(Category cat, string type, object data)
    {
      return Serialize<object>(data);
    }

    /// <summary>
    /// MsgPack values are packed by their own library, and a bare dictionary is first wrapped in a
    /// MessagePackObject. Anything else is serialized by its runtime type, so a value passed as
    /// object still writes the fields of its actual class.
    /// </summary>
    public byte[] Serialize<T>(T data)
    {
      if (data == null)
        return null;
      if (data is MessagePackObject)
        return ((MessagePackObject)(object)data).Pack();
      if (data is MessagePackObjectDictionary)
        return new MessagePackObject(data as MessagePackObjectDictionary).Pack();
      return MessagePackSerializer.Serialize(data.GetType(), data, sOptions);
    }

    public T Deserialize<T>(Stream stream) where T : class
    {
      return Deserialize<T>(ReadAll(stream));
    }

    public T Deserialize<T>(byte[] data) where T : class
    {
      // Null or empty input yields null rather than throwing, for every T.
      if (data == null || data.Length == 0)
        return null;
      // These two checks route the MsgPack types to MsgPack's unpacker. Any other T goes to
      // MessagePack-CSharp, which would not produce these types.
      if (typeof(T) == typeof(MessagePackObjectDictionary))
        return MessagePackObject.Unpack(data).AsDictionary() as T;
      if (typeof(T) == typeof(object))
        return MessagePackObject.Unpack(data) as T;
      return MessagePackSerializer.Deserialize<T>(data, sOptions);
    }

    public T Deserialize<T>(Category cat, string type, Stream stream) where T : class
    {
      return Deserialize<T>(stream);
    }

    public T Deserialize<T>(Category cat, string type, byte[] data) where T : class
    {
      return Deserialize<T>(data);
    }

    public object Deserialize(Stream stream)
    {
      return Deserialize(ReadAll(stream));
    }

    public object Deserialize(byte[] data)
    {
      if (data == null || data.Length == 0)
        return null;
      return MessagePackObject.Unpack(data);
    }

    public object Deserialize(Category cat, string type, Stream stream)
    {
      return Deserialize(cat, type, ReadAll(stream));
    }

    public object Deserialize(Category cat, string type, byte[] data)
    {
      Type t;
      // Worked case: category APPLICATION with type "inventory" decodes to Dictionary<string,
      // ItemTuning>. Any other pair, or empty data, falls through to a MessagePackObject or null.
      if (data != null && data.Length > 0 && mTypes.TryGetValue(cat + "/" + type, out t))
        return MessagePackSerializer.Deserialize(t, data, sOptions);
      return Deserialize(data);
    }

    /// <summary>
    /// Copies from the stream's current position to its end. A null stream gives null, which the
    /// Deserialize overloads then turn into a null result.
    /// </summary>
    private static byte[] ReadAll(Stream stream)
    {
      if (stream == null)
        return null;
      MemoryStream data = new MemoryStream();
      stream.CopyTo(data);
      return data.ToArray();
    }
  }
}

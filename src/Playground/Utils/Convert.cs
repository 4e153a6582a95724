using System.Collections;
using System.Collections.Specialized;
using MessagePack;

namespace Playground.Utils
{
  public static class Convert
  {
    /// <summary>
    /// Props travel as a MsgPack map; nested maps stay maps.
    /// </summary>
    public static IDictionary ToProps(byte[] data)
    {
      return MessagePackSerializer.Deserialize<object>(data) as IDictionary;
    }

    /// <summary>
    /// Merges update into current: nested maps are merged level by level, a nil value removes the
    /// key, and any other value replaces it.
    /// </summary>
    public static HybridDictionary ProcessPropsMap(HybridDictionary current, IDictionary update)
    {
      if (current == null)
        current = new HybridDictionary();
      if (update == null)
        return current;
      foreach (DictionaryEntry entry in update)
      {
        string key = entry.Key.ToString();
        if (entry.Value == null)
          current.Remove(key);
        else if (entry.Value is IDictionary)
          current[key] = ProcessPropsMap(current[key] as HybridDictionary, (IDictionary)entry.Value);
        else
          current[key] = entry.Value;
      }
      return current;
    }

    /// <summary>
    /// Platform packages are published as "&lt;platform&gt;_&lt;package&gt;".
    /// </summary>
    public static string GetPlatformString()
    {
      if (System.OperatingSystem.IsAndroid())
        return "android";
      if (System.OperatingSystem.IsIOS())
        return "ios";
      return "standalone";
    }
  }
}

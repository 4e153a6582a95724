using System.IO;

namespace Playground
{
  /// <summary>
  /// A location or bounds on the wire: a tag byte (1 = Point2i, 2 = Point3i, 3 = Point4i) followed
  /// by big-endian int32 coordinates.
  /// </summary>
  public abstract class Point
  {
    public abstract byte[] Serialize();

    /// <summary>
    /// Returns null for data that is not a tagged point, so callers can fall back to another format.
    /// </summary>
    public static Point Deserialize(byte[] data)
    {
      if (data == null || data.Length == 0)
        return null;
      MemoryStream stream = new MemoryStream(data, 1, data.Length - 1);
      switch (data[0])
      {
        case 1:
          return data.Length == 9 ? new Point2i(stream) : null;
        case 2:
          return data.Length == 13 ? new Point3i(stream) : null;
        case 3:
          return data.Length == 17 ? new Point4i(stream) : null;
      }
      return null;
    }
  }
}

/*
 * Byte-array equality by element, where a null on either side or different lengths give false,
 * even for two nulls.
 */
namespace Playground.Utils
{
  public static class Compare
  {
    public static bool Binary(byte[] a, byte[] b)
    {
      if (a == null || b == null || a.Length != b.Length)
        return false;
      for (int i = 0; i < a.Length; ++i)
      {
        if (a[i] != b[i])
          return false;
      }
      return true;
    }
  }
}

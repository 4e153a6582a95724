// Stand-in for Unity's AssetBundle: a bundle made from the bytes it is given; it holds no assets.
namespace UnityEngine
{
  public class AssetBundle
  {
    public static AssetBundle LoadFromMemory(byte[] binary)
    {
      return binary == null ? null : new AssetBundle();
    }
  }
}

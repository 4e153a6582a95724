// Stand-in for Unity's WWW: reads a local file (streaming assets); bytes is null when it cannot be read. Yielding it waits one frame.
using System.IO;

namespace UnityEngine
{
  public class WWW
  {
    public WWW(string url)
    {
      bytes = File.Exists(url) ? File.ReadAllBytes(url) : null;
    }

    public byte[] bytes { get; private set; }
  }
}

// Stand-in for the old synchronous Apache Thrift C# library: the set type of Thrift.Collections.
using System.Collections.Generic;

namespace Thrift.Collections
{
  public class THashSet<T> : HashSet<T>
  {
  }
}

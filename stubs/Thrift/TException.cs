// Stand-in for the old synchronous Apache Thrift C# library (no registry serves it): base exception.
using System;

namespace Thrift
{
  public class TException : Exception
  {
    public TException() { }

    public TException(string message) : base(message) { }
  }
}

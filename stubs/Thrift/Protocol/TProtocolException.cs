// Stand-in for the old synchronous Apache Thrift C# library: protocol errors.
namespace Thrift.Protocol
{
  public class TProtocolException : TException
  {
    public const int UNKNOWN = 0;
    public const int INVALID_DATA = 1;
    public const int NEGATIVE_SIZE = 2;
    public const int SIZE_LIMIT = 3;
    public const int BAD_VERSION = 4;
    public const int NOT_IMPLEMENTED = 5;
    public const int DEPTH_LIMIT = 6;

    protected int type_ = UNKNOWN;

    public TProtocolException(int type) : base("Protocol error " + type)
    {
      type_ = type;
    }

    public TProtocolException(int type, string message) : base(message)
    {
      type_ = type;
    }

    public int getType()
    {
      return type_;
    }
  }
}

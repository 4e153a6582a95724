using Thrift.Protocol;

namespace Thrift {
  /// <summary>
  /// Thrift Processor Interface
  /// </summary>
  public interface TProcessor {
    /// <summary>
    /// Reads a call from iprot and writes the reply to oprot. A return of false stops the
    /// processing loop.
    /// </summary>
    bool Process(TProtocol iprot, TProtocol oprot);
  }
}

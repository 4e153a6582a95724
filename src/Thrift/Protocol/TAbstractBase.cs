/*
 * A serializable Thrift object that can only write itself to a protocol.
 */
namespace Thrift.Protocol {
  public interface TAbstractBase {
    void Write(TProtocol tProtocol);
  }
}

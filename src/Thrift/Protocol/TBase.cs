/*
 * Adds reading to TAbstractBase, so implementers can both serialize and deserialize.
 */
namespace Thrift.Protocol {
  public interface TBase : TAbstractBase {
    void Read(TProtocol tProtocol);
  }
}

namespace Thrift.Protocol {
  /// <summary>
  /// The values start at 1 because they are sent on the wire. Zero is not a valid message type.
  /// </summary>
  public enum TMessageType {
    /// <summary>
    /// A RPC Request - Client->Server
    /// </summary>
    Call = 1,

    /// <summary>
    /// Response
    /// </summary>
    Reply = 2,

    /// <summary>
    /// RPC Exception
    /// </summary>
    Exception = 3,

    /// <summary>
    /// Ought to be
    /// </summary>
    Oneway = 4
  }
}

namespace WebSocketSharp
{
  /// <summary>
  /// Indicates the method used to compress a message.
  /// </summary>
  /// <remarks>
  /// The values of this enumeration are defined in
  /// <see href="http://tools.ietf.org/html/draft-ietf-hybi-permessage-compression-15#section-5.1">
  /// Compression Extensions for WebSocket</see>.
  /// </remarks>
  public enum CompressionMethod : byte
  {
    /// <summary>
    /// Indicates non compression.
    /// </summary>
    None,
    /// <summary>
    /// Indicates using DEFLATE.
    /// </summary>
    Deflate
  }
}

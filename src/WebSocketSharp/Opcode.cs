namespace WebSocketSharp
{
  /// <summary>
  /// These are the 4-bit frame opcodes, where 0x8 and above are control frames. A continuation
  /// frame (Cont) carries on a fragmented text or binary message.
  /// </summary>
  internal enum Opcode : byte
  {
    Cont  = 0x0,
    Text  = 0x1,
    Binary = 0x2
    //
    // 0x3 to 0x7 are reserved for further non-control frames
    //
    ,
    Close = 0x8,
    Ping  = 0x9,
    Pong  = 0xa
    //
    // 0xb to 0xf are reserved for further control frames
    //
  }
}

// Stand-in for MsgPack-Cli's MessagePackObjectDictionary: a MsgPack map.
using System.Collections.Generic;

namespace MsgPack
{
  public class MessagePackObjectDictionary : Dictionary<MessagePackObject, MessagePackObject>
  {
  }
}

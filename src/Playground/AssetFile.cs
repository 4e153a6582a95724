/*
 * Holds one asset file entry identified by a required hash string, read and written as a
 * single-field Thrift struct. Manifest reads one of these for each value in its files map.
 */
using System;
using Thrift.Protocol;

namespace Playground
{
  [Serializable]
  public class AssetFile : TBase, TAbstractBase
  {
    public string Hash { get; set; }

    public AssetFile() {
    }

    public AssetFile(string hash) : this() {
      this.Hash = hash;
    }

    public void Read(TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_hash = false;
        iprot.ReadStructBegin();
        while (true)
        {
          TField field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop)
            break;
          // Only a string in field 1 counts as the hash; anything else is skipped.
          if (field.ID == 1 && field.Type == TType.String) {
            Hash = iprot.ReadString();
            isset_hash = true;
          } else {
            TProtocolUtil.Skip(iprot, field.Type);
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        // A struct that ends without a hash is rejected, so every AssetFile read from the wire has
        // Hash set.
        if (!isset_hash)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
      }
      finally
      {
        // Lowered in finally so that the recursion counter, which nested reads from Manifest also
        // raise, stays balanced when parsing fails.
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot)
    {
      oprot.IncrementRecursionDepth();
      try
      {
        oprot.WriteStructBegin(new TStruct("AssetFile"));
        oprot.WriteFieldBegin(new TField("hash", TType.String, 1));
        // Hash is written unconditionally as field 1, matching the reader's requirement for it.
        oprot.WriteString(Hash);
        oprot.WriteFieldEnd();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      return "AssetFile(Hash: " + Hash + ")";
    }
  }
}
